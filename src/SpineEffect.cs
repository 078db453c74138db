using UnityEngine;

/// <summary>
/// Spine effects (smoke, steam, cooking, skill, gacha ...). Each factory builds a new object,
/// loads the effect's skeleton from Prefab/Effect/SpineEffect/&lt;name&gt; and plays it.
/// An effect plays once, then fades out and destroys itself; a loop count of -1 keeps it
/// playing until the owner destroys it.
/// </summary>
public class SpineEffect : SpineObject
{
    // Every effect skeleton holds its animation under this name.
    private const string ANIMATION_NAME = "animation";
    // Length of one play at speed 1, in seconds.
    private const float PLAY_TIME = 1.0f;
    private const float FADE_TIME = 0.2f;

    /// <summary>
    /// スキル発動演出
    /// </summary>
    public static SpineEffect CreateUseSkill(Vector3 position, float scale)
    {
        return Create("UseSkill", position, scale, false);
    }

    /// <summary>
    /// スキル発動中の演出(DestroySelfで消す)
    /// </summary>
    public static SpineEffect CreateDuringSkill(Vector3 position)
    {
        return Create("DuringSkill", position, 1.0f, true);
    }

    public static SpineEffect CreateWarmEffect(Vector3 position, float scale, int loop)
    {
        return Create("Warm", position, scale, loop < 0);
    }

    public static SpineEffect CreateSteamEffect(Vector3 position, float scale, int loop)
    {
        return Create("Steam", position, scale, loop < 0);
    }

    public static SpineEffect CreateColdEffect(Vector3 position, float scale, int loop)
    {
        return Create("Cold", position, scale, loop < 0);
    }

    /// <summary>
    /// 料理完成演出
    /// </summary>
    public static SpineEffect CreateCompleteEffect(Vector3 position, float scale)
    {
        return Create("Complete", position, scale, false);
    }

    /// <summary>
    /// 煙演出. speed is the play speed, so 2 ends in half the time and 0.5 takes twice as long.
    /// </summary>
    public static SpineEffect CreateSmokeEffect(Vector3 position, float scale, float speed)
    {
        return Create("Smoke", position, scale, false, speed);
    }

    public static SpineEffect CreateStarSmoke(Vector3 position, float scale)
    {
        return Create("StarSmoke", position, scale, false);
    }

    /// <summary>
    /// ガチャ結果の演出. It keeps playing; the egg menu destroys it.
    /// </summary>
    public static SpineEffect CreateGachaEffect(Vector3 position)
    {
        return Create("Gacha", position, 1.0f, true);
    }

    private static SpineEffect Create(string effectName, Vector3 position, float scale, bool loop, float speed = 1.0f)
    {
        GameObject go = new GameObject("SpineEffect" + effectName);
        SpineEffect effect = go.AddComponent<SpineEffect>();
        effect.Initiate("Prefab/Effect/SpineEffect/" + effectName);
        go.transform.position = position;
        go.transform.localScale = new Vector3(scale, scale, scale);
        effect.StartAnimation(ANIMATION_NAME, loop, speed);
        if (!loop)
        {
            effect.Invoke("FadeOut", PLAY_TIME / speed);
        }

        return effect;
    }

    /// <summary>
    /// Moves the effect under the parent, at localPos.
    /// </summary>
    public void SetParent(GameObject parent, Vector3 localPos)
    {
        transform.SetParent(parent.transform);
        transform.localPosition = localPos;
    }

    private void FadeOut()
    {
        DOTweenFade(0f, FADE_TIME, DestroySelf);
    }
}
