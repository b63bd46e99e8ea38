using System;

namespace CandidateApp.Web
{
    /// <summary>
    /// The signed-in admin, kept in the session under SessionKey.
    /// </summary>
    [Serializable]
    public class AdminSessionInfo
    {
        public const string SessionKey = "AdminSessionInfo";

        public int AdminID { get; set; }
    }
}
