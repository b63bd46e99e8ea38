using System.Web.UI;

namespace CandidateApp.Web
{
    /// <summary>
    /// Base class of the admin pages: gives the signed-in admin kept in the session.
    /// </summary>
    public class AdminPageBase : Page
    {
        public AdminSessionInfo AdminSessionInfo
        {
            get
            {
                return (AdminSessionInfo)Session[AdminSessionInfo.SessionKey];
            }
        }
    }
}
