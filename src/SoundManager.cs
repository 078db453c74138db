/*
 * Central audio player built as a scene-persistent singleton. It owns one AudioSource for BGM, one
 * for looping SE, one for UI SE and four game SE channels, each fed from a matching clip list
 * indexed by an enum. Each Play call stops its own source before assigning the new clip, so a
 * channel plays one sound at a time and a new request cuts off the previous one. Start applies the
 * saved BGM and SE volumes.
 */
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour {

    // SEを津メルときに使うAudioSourceの配列（順不同）
    public AudioSource[] seAudioSources;

    // BGMを鳴らす時に使うAudioSource
    public AudioSource bgmAudioSource;

    // ループSEを鳴らす時に使うAudioSource
    public AudioSource loopSEAudioSource;

    // 操作時のSEを鳴らす時に使うAudioSource
    public AudioSource uiSEAudioSource;

    // ゲーム画面でのSEを鳴らす時に使うAudioSource
    public AudioSource gameSE1AudioSource;
    public AudioSource gameSE2AudioSource;
    public AudioSource gameSE3AudioSource;
    public AudioSource gameSE4AudioSource;

    // BGMを格納するリスト
    public List<AudioClip> bgmList = new List<AudioClip>();
    private int currentIndex = -1;

    // ループSEを格納するリスト
    public List<AudioClip> loopSEList = new List<AudioClip>();

    // 操作時のSEを格納するリスト
    public List<AudioClip> uiSEList = new List<AudioClip>();

    // ゲーム画面でのSEを格納するリスト
    public List<AudioClip> gameSE1List = new List<AudioClip>();
    public List<AudioClip> gameSE2List = new List<AudioClip>();
    public List<AudioClip> gameSE3List = new List<AudioClip>();
    public List<AudioClip> gameSE4List = new List<AudioClip>();


    //インスタンスを返すメソッド(起動時に動的に生成)
    private static SoundManager __instance = null;
    public static SoundManager GetInstance() {
        // An instance already in the scene is reused as it is. Only a prefab created here is
        // marked DontDestroyOnLoad.
        if( __instance == null ) {

            //SoundManager存在チェック
            __instance = FindObjectOfType( typeof( SoundManager ) ) as SoundManager;

            //それでも見つからなかったら生成
            if( __instance == null ) {
                GameObject obj = Instantiate( Resources.Load( "Prefab/Sound/SoundManager" ) as GameObject );
                DontDestroyOnLoad( obj );
                __instance = obj.GetComponent<SoundManager>();
            }
        }

        return __instance;
    }

    private void Start(){
        SetBGMVolume( YATAI.GET.DATA().GetCurBGMVolume() );
        SetSEVolume( YATAI.GET.DATA().GetCurSEVolume() );
    }

    // BGM音量を調整
    public void SetBGMVolume( float value ){
        bgmAudioSource.volume = value;
    }

    // SE音量を調整
    public void SetSEVolume( float value ){
        // Only sources listed in seAudioSources change volume. A named source missing from that
        // array keeps its own volume.
        foreach( AudioSource se in seAudioSources)
            se.volume = value;
    }

    #region BGM関連

    public void PlayBGM( BGMIndex index ){
        // Requesting the track already playing does nothing, so it is not restarted, and since
        // currentIndex starts at -1 the first call always plays. StopBGM leaves currentIndex set,
        // so calling PlayBGM with the same index afterwards stays silent, while RestartBGM resumes
        // the track.
        if( currentIndex != (int)index ){
            currentIndex = (int)index;
            bgmAudioSource.Stop();
            // The enum value is used directly as the list index, so the enum order must match the
            // order of bgmList.
            bgmAudioSource.clip = bgmList[(int)index];
            bgmAudioSource.Play();
        }
    }

    public void StopBGM(){
        bgmAudioSource.Stop();
    }

    public void RestartBGM(){
        bgmAudioSource.Play();
    }

    #endregion

    #region ループSE関連

    public void PlayLoopSE( LoopSEIndex index ){
        StopLoopSE();
        loopSEAudioSource.clip = loopSEList[(int)index];
        loopSEAudioSource.Play();
    }

    public void StopLoopSE() {
        loopSEAudioSource.Stop();
    }

    #endregion

    #region 操作SE関連

    public void PlaySE( UISEIndex index, BGMMode bgmMode = BGMMode.KeepPlaying ){
        uiSEAudioSource.Stop();
        uiSEAudioSource.clip = uiSEList[(int)index];
        switch ( bgmMode ) {
            case BGMMode.PauseThenRestart:
                bgmAudioSource.Pause();
                // RestartBGM is invoked by name once the clip's length has passed, so renaming it
                // breaks this resume. KeepPlaying leaves the BGM untouched.
                Invoke( "RestartBGM", uiSEAudioSource.clip.length );
                break;
            case BGMMode.Stop:
                bgmAudioSource.Stop();
            break;
        }
        uiSEAudioSource.Play();
    }

    #endregion

    #region ゲーム画面関連

    public void PlaySE( GameSE1Index index ){
        gameSE1AudioSource.Stop();
        gameSE1AudioSource.clip = gameSE1List[(int)index];
        gameSE1AudioSource.Play();
    }

    public void PlaySE( GameSE2Index index ){
        gameSE2AudioSource.Stop();
        gameSE2AudioSource.clip = gameSE2List[(int)index];
        gameSE2AudioSource.Play();
    }

    public void PlaySE( GameSE3Index index ){
        gameSE3AudioSource.Stop();
        gameSE3AudioSource.clip = gameSE3List[(int)index];
        gameSE3AudioSource.Play();
    }

    public void PlaySE( GameSE4Index index ){
        gameSE4AudioSource.Stop();
        gameSE4AudioSource.clip = gameSE4List[(int)index];
        gameSE4AudioSource.Play();
    }

    #endregion
}
