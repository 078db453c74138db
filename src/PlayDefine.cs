/*
 * Holds game-wide tuning constants and per-index bonus tables for core play. The const values are
 * fixed at compile time. The arrays are static fields that are not readonly, so any code can
 * replace them or change their entries at run time.
 */
using UnityEngine;

public class PlayDefine
{
    /// <summary>
    /// Each array's meaning per index is set by its callers. This one has four entries, and only
    /// indexes 0 and 1 are non-zero.
    /// </summary>
    public static float[] TIP_PERCENT	= new float[] { 20.0f, 10.0f, 0f, 0f };
	public static float[] RANK_BONUS	= new float[] { 0f, 0f, 25f, 50f };
	/// <summary>
	/// Has five entries, one more than the arrays above.
	/// </summary>
	public static float[] MULTICOOK_BONUS	= new float[] { 0f, 0f, 50f, 100f, 200f };

	public const int GUEST_COUNTER_NUM	= 4;
	public const int BASE_COOKINGPLATE_NUM	= 1;
	
	public const int SCOREMODE_START_MENU		= 1;
	public const float SCOREMODE_BASE_PLAYTIME	= 60f;
    public const int SCOREMODE_BASE_COOKINGPLATE_NUM = 1;

    public const int DISHMENU_MAX_NUM		= 4;
	public const int DRINKMENU_MAX_NUM		= 4;

	public const float INGREDIENT_SLOW_SCALE	= 0.1f;
    /// <summary>
    /// BonusCoin assigns this value to its inherited timeScale when it is initialized.
    /// </summary>
    public const float BONUSCOIN_SLOW_SCALE		= 0.1f;

	public const float	GUEST_SPAWN_TIME = 3f;
	public const int CURRENT_MISSION_NUM	= 3;

	public const int BASE_WAVECLEARBONUS_TIME      = 20;
    public const int BASE_WAVECLEARBONUS_SCORE     = 500;

	public const float POSTPROCESSING_TRICK_TIME 	= 0.25f;

	public const float BASE_TOUCH_GUAGE = 2.5f;
}
