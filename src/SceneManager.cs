/*
 * Base MonoBehaviour for each scene. On Awake it registers itself with AndroidBackKeyChecker as
 * the Back key target and logs the screen to Google Analytics. It also provides a fade-in from
 * black and a scene change that empties the Back key's popup list before loading.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

/// <summary>
/// 各シーンのベースになるスクリプト
/// "SceneManager" という名前のオブジェクトに付ける（BasePopup.ChangeScene がこの名前で探す）
/// </summary>
public class SceneManager : MonoBehaviour
{
    // ローディング表示（使うシーンだけインスペクターで設定）
    public LoadingIndicator loadingIndicator;

    // フェードイン用の全画面イメージ
    public Image fadeImage;
    /// <summary>
    /// Seconds the fade image takes to go from opaque black to transparent.
    /// </summary>
    public float fadeInTime = 0.5f;

    // GAに送るスクリーン名
    public string sceneName;

    // シーン開始時にGAがまだ準備できていなかった場合 true。派生シーンが後で送り直す
    protected bool sendError = false;

    protected virtual void Awake()
    {
        // Backキーはポップアップが無い時にこのシーンへ届く
        AndroidBackKeyChecker.GetInstance().sceneManager = this;

        if (GoogleAnalyticsV4.instance != null)
        {
            GoogleAnalyticsV4.instance.LogScreen(sceneName);
        }
        else
        {
            sendError = true;
        }
    }

    /// <summary>
    /// フェードイン開始。終わったらコールバックを呼ぶ
    /// </summary>
    /// <param name="onFadeInEnd">フェードイン終了時の処理</param>
    public void StartFadeIn(Action onFadeInEnd = null)
    {
        fadeImage.gameObject.SetActive(true);
        // Forced to opaque black whatever colour it had, so each call fades from full black.
        fadeImage.color = new Color(0f, 0f, 0f, 1f);
        fadeImage.DOFade(0f, fadeInTime).OnComplete(() => {
            // The image is hidden once transparent so it stops covering the screen and its input.
            fadeImage.gameObject.SetActive(false);
            if (onFadeInEnd != null)
            {
                onFadeInEnd();
            }
        });
    }

    /// <summary>
    /// シーン変更
    /// </summary>
    /// <param name="nextSceneName">シーン名</param>
    public void ChangeScene(string nextSceneName)
    {
        // 今のシーンのポップアップはシーンと一緒に消えるので、Backキーの対象から外しておく
        AndroidBackKeyChecker.GetInstance().popupList.Clear();

        UnityEngine.SceneManagement.SceneManager.LoadScene(nextSceneName);
    }

    /// <summary>
    /// ポップアップが無い時にAndroidのBackキーが押された
    /// 基本は何もしない。必要なシーンがオーバーライドする
    /// </summary>
    public virtual void OnAndroidBackKeyDown()
    {
    }
}
