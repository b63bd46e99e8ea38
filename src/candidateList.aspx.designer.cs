public partial class candidateList
{
    protected global::Message uclMessage;
    protected global::System.Web.UI.WebControls.TextBox txtSearch;
    protected global::System.Web.UI.WebControls.TextBox txtLastName;
    protected global::System.Web.UI.WebControls.TextBox txtLocation;
    protected global::System.Web.UI.WebControls.TextBox txtEmail;
    protected global::System.Web.UI.WebControls.TextBox txtSkills;
    protected global::System.Web.UI.WebControls.DropDownList ddlVisaStatus;
    protected global::System.Web.UI.WebControls.CheckBox chkIsHotList;
    protected global::System.Web.UI.WebControls.CheckBox chkIsNew;
    protected global::System.Web.UI.WebControls.CheckBox chkIsActive;
    protected global::System.Web.UI.WebControls.Repeater rptCandidateList;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow trNoRecordFound;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divPager;
    protected global::Pager pgrCandidateList;
}
