/// <summary>
/// The PmangPlus login result kept for the whole app run: TitleScene stores it when the login
/// answers, and the server requests, logs and option menu read it.
/// </summary>
public static class PPLoginMemberInfo
{
    static bool isLogin = false;
    static string memberId = string.Empty;
    static string accessToken = string.Empty;
    static string regNation = string.Empty;
    static bool isGuestLogin = false;
    static string conflictMemberId = string.Empty;

    public static bool GetPPIsLogin() { return isLogin; }
    public static void SetPPIsLogin(bool value) { isLogin = value; }

    public static string GetPPMemberId() { return memberId; }
    public static void SetPPMembarId(string value) { memberId = value; }

    //! ゲームサーバへの通信時にX-PMANG-TOKENとして送る
    public static string GetPPAccessToken() { return accessToken; }
    public static void SetPPAccessToken(string value) { accessToken = value; }

    //! 統一登録国家
    public static void SetPPRegNation(string value) { regNation = value; }

    public static bool GetPPIsGuestLogin() { return isGuestLogin; }
    public static void SetIsGuestLogin(bool value) { isGuestLogin = value; }

    //! 同じ端末で別の会員とぶつかった場合のその会員ID(なければ空文字)
    public static string GetPPConflictMemberID() { return conflictMemberId; }
    public static void SetPPConflictMemberID(string value) { conflictMemberId = value; }
}
