public partial class Pager
{
    protected global::System.Web.UI.WebControls.Repeater rptPages;
    protected global::System.Web.UI.WebControls.DropDownList ddlPageSize;
}
