// Stand-in for the program's sign-in, which is not part of this code. It signs no one in: it only
// puts an AdminSessionInfo with the admin id that the "StubAdminID" setting names into the session
// when there is none, so that AdminSessionInfo.AdminID has a value.
using System.Configuration;
using System.Web;
using CandidateApp.Web;

namespace CandidateApp.Stubs
{
    public class AdminSignInStub : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.PostAcquireRequestState += delegate
            {
                HttpContext context = application.Context;
                if (context.Session != null && context.Session[AdminSessionInfo.SessionKey] == null)
                {
                    context.Session[AdminSessionInfo.SessionKey] = new AdminSessionInfo { AdminID = int.Parse(ConfigurationManager.AppSettings["StubAdminID"]) };
                }
            };
        }

        public void Dispose()
        {
        }
    }
}
