/*
 * Spawns a chef from a prefab and scales its height marker by a table value for the chef index. It
 * then loads a Spine skeleton whose prefab path is built from that index. Each animation method
 * picks a name from ChefAniName by indexing a two-entry array with the facing. Passing CURRENT
 * keeps the last facing, and any other value replaces it. Looping methods go through
 * StartAnimation. The one-shot methods reset the skeleton, clear track 0 and queue a chain that
 * ends in a final clip.
 */
using UnityEngine;
using YATAI;

/// <summary>
/// Every array is indexed with (int)enChefDir, so its two entries must follow that enum's order.
/// COOKUP uses a different name prefix from the other arrays.
/// </summary>
public class ChefAniName
{
    public static string[]  IDLE    = new string[2] { "fr_idle",    "fl_idle" };
    public static string[]  WALK    = new string[2] { "fr_walk",    "fl_walk" };
    public static string[]  EAT     = new string[2] { "fr_eat",     "fl_eat" };
    public static string[]  SIT     = new string[2] { "fr_sit",     "fl_sit" };
    public static string[]  CRY     = new string[2] { "fr_cry",     "fl_cry" };
    public static string[]  JOY     = new string[2] { "fr_joy",     "fl_joy" };
    public static string[]  JOYSMALL = new string[2] { "fr_joysmall",     "fl_joysmall" };
    public static string[]  COOK    = new string[2] { "fr_cook",    "fl_cook" };
    public static string[]  COOKUP = new string[2] { "rr_cook",    "rl_cook" };
};


public class Chef : SpineObject
{
	public GameObject			heightTop;
	
    private int chefIndex;
    /// <summary>
    /// Each method checks for CURRENT before writing this field, so CURRENT itself is never stored
    /// here.
    /// </summary>
    private enChefDir curDir = enChefDir.LEFT;

    /// <summary>
    /// The private constructor leaves Create, which instantiates the prefab, as the way to obtain a
    /// chef.
    /// </summary>
    private Chef() {}
    
    public int GetIndex()
    {
        return chefIndex;
    }

    public Spine.Unity.SkeletonAnimation GetSA()
    {
        return skelAni;
    }
	
	public static Chef Create(int _chefIndex)
	{
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/CoreGame/Chef"));
		
		Chef chef = obj.GetComponent<Chef>();
				
		chef.Initiate(_chefIndex);				
				
		return chef;
	}

	public void Initiate(int _chefIndex)
	{
		chefIndex = _chefIndex;
		
		// 높이를 설정한다.
		Vector3 localPos = heightTop.transform.localPosition;		
		// Only y is scaled; for example, localPos.y 2 with height 1.5 gives 3. The two-argument
		// Vector3 constructor sets z to 0.
		heightTop.transform.localPosition = new Vector3(localPos.x, localPos.y * GET.TABLE().GetChefTableData(chefIndex).GetHeight());

		// 스파인 애니메이션 초기화.
		string path = string.Format("Prefab/CoreGame/SkeletonAnimation/ChefSA{0:000}", chefIndex);
		
        // This is the string overload that takes the skeleton path, not the int overload it is
        // called from.
        this.Initiate(path);

        DoIdleActionLooping();
	}

    public void DoIdleActionLooping(enChefDir dir = enChefDir.CURRENT)
    {
        if (dir != enChefDir.CURRENT) curDir = dir;

        StartAnimation(ChefAniName.IDLE[(int)curDir], true, 1.0f, true);
    }

    public void DoCookActionLooping(enChefDir dir = enChefDir.CURRENT)
    {
        if (dir != enChefDir.CURRENT) curDir = dir;
        StartAnimation(ChefAniName.COOKUP[(int)curDir], true, 1.0f, true);
    }

    public void DoCryActionLooping(enChefDir dir = enChefDir.CURRENT)
    {
        if (dir != enChefDir.CURRENT) curDir = dir;

        StartAnimation(ChefAniName.CRY[(int)curDir], true, 1.0f, true);
    }

    public void DoJoyActionLooping(enChefDir dir = enChefDir.CURRENT)
    {
        if (dir != enChefDir.CURRENT) curDir = dir;

        StartAnimation(ChefAniName.JOY[(int)curDir], true, 1.0f, true);
    }

	/// <summary>
	/// Queues joy twice, then joy-small once, then idle looping; each AddAnimation with delay 0
	/// follows the entry before it.
	/// </summary>
	public void DoGreetingAction(enChefDir dir = enChefDir.CURRENT)
    {
        if (dir != enChefDir.CURRENT) curDir = dir;
		
        // The skeleton is reset and track 0 cleared before SetAnimation, so the chain starts from
        // a fresh state.
        skelAni.Initialize(true);
        skelAni.state.ClearTrack(0);
        skelAni.state.SetAnimation(0, ChefAniName.JOY[(int)curDir], false);
        skelAni.state.AddAnimation(0, ChefAniName.JOY[(int)curDir], false, 0f);
        skelAni.state.AddAnimation(0, ChefAniName.JOYSMALL[(int)curDir], false, 0f);
        skelAni.state.AddAnimation(0, ChefAniName.IDLE[(int)curDir], true, 0f);
	}

    /// <summary>
    /// Same chain as the greeting, except that idle plays once and the chain ends in a looping
    /// walk.
    /// </summary>
    public void DOAllClearAction(enChefDir dir = enChefDir.CURRENT) 
    {
        if (dir != enChefDir.CURRENT) curDir = dir;
        skelAni.Initialize(true);
        skelAni.state.ClearTrack(0);
        skelAni.state.SetAnimation(0, ChefAniName.JOY[(int)curDir], false);
        skelAni.state.AddAnimation(0, ChefAniName.JOY[(int)curDir], false, 0f);
        skelAni.state.AddAnimation(0, ChefAniName.JOYSMALL[(int)curDir], false, 0f);
        skelAni.state.AddAnimation(0, ChefAniName.IDLE[(int)curDir], false, 0f);
        skelAni.state.AddAnimation(0, ChefAniName.WALK[(int)curDir], true, 0f);
    }

    /// <summary>
    /// Plays joy three times, then settles into a looping idle.
    /// </summary>
    public void DoJoyAction(enChefDir dir = enChefDir.CURRENT)
    {
        if (dir != enChefDir.CURRENT) curDir = dir;
        skelAni.Initialize(true);
        skelAni.state.ClearTrack(0);
        skelAni.state.SetAnimation(0, ChefAniName.JOY[(int)curDir], false);
        skelAni.state.AddAnimation(0, ChefAniName.JOY[(int)curDir], false, 0f);
        skelAni.state.AddAnimation(0, ChefAniName.JOY[(int)curDir], false, 0f);
        skelAni.state.AddAnimation(0, ChefAniName.IDLE[(int)curDir], true, 0f);
    }

    public void DoCryAction(enChefDir dir = enChefDir.CURRENT)
    {
        if (dir != enChefDir.CURRENT) curDir = dir;
        skelAni.Initialize(true);
        skelAni.state.ClearTrack(0);
        skelAni.state.SetAnimation(0, ChefAniName.CRY[(int)curDir], false);
        // Cry plays once and is then queued again as a loop, so the chef stays crying until
        // another action is started.
        skelAni.state.AddAnimation(0, ChefAniName.CRY[(int)curDir], true, 0f);
    }
}
