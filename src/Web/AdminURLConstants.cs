namespace CandidateApp.Web
{
    /// <summary>
    /// Query-string names shared by the admin pages.
    /// </summary>
    public static class AdminURLConstants
    {
        public const string APPID = "appId";
        public const string APPIDS = "appIds";
    }
}
