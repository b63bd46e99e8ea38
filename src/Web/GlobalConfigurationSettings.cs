/*
 * Each property reads its key from appSettings on every access, with no caching or default value,
 * so a key that is absent reaches the caller as null.
 */
using System.Configuration;

namespace CandidateApp.Web
{
    /// <summary>
    /// Settings read from the appSettings of web.config.
    /// </summary>
    public static class GlobalConfigurationSettings
    {
        public static string LiveUrl
        {
            get { return ConfigurationManager.AppSettings["LiveUrl"]; }
        }

        public static string ResumeFileDirectory
        {
            get { return ConfigurationManager.AppSettings["ResumeFileDirectory"]; }
        }

        public static string VisaFileDirectory
        {
            get { return ConfigurationManager.AppSettings["VisaFileDirectory"]; }
        }
    }
}
