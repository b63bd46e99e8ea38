public partial class Message
{
    protected global::System.Web.UI.WebControls.Label lblMessage;
}
