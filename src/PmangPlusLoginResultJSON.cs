/// <summary>
/// The success message of PPPlugController.LoginByGamePlayIdGuest, read with JsonUtility:
/// {"value":{"member":{"member_id":"..","reg_nation":".."},"access_token":"..","is_guest_login":true,"conflict_member_id":""}}
/// </summary>
[System.Serializable]
public class PmangPlusLoginResultJSON
{
    /// <summary>
    /// The string fields start empty rather than null before any JSON is read.
    /// </summary>
    [System.Serializable]
    public class Member
    {
        public string member_id = string.Empty;
        public string reg_nation = string.Empty;
    }

    [System.Serializable]
    public class LoginValue
    {
        public Member member = new Member();
        public string access_token = string.Empty;
        /// <summary>
        /// This field has no initialiser, so it is false until set.
        /// </summary>
        public bool is_guest_login;
        public string conflict_member_id = string.Empty;
    }

    /// <summary>
    /// Starts as an empty LoginValue holding an empty Member, so value.member.member_id is non-null
    /// on a fresh object.
    /// </summary>
    public LoginValue value = new LoginValue();
}
