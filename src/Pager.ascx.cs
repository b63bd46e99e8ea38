using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;

/// <summary>
/// Page links for a list. PageIndex is 1-based; PageIndex, PageSize and TotalRecords are kept in
/// ViewState. A page link redraws the links and raises PageIndexChanged; the size list raises
/// PageSizeChanged.
/// </summary>
public partial class Pager : UserControl
{
    public event EventHandler PageIndexChanged;
    public event EventHandler PageSizeChanged;

    public int PageIndex
    {
        get { return ViewState["PageIndex"] == null ? 1 : (int)ViewState["PageIndex"]; }
        set { ViewState["PageIndex"] = value; }
    }

    public int PageSize
    {
        get { return ViewState["PageSize"] == null ? 10 : (int)ViewState["PageSize"]; }
        set { ViewState["PageSize"] = value; }
    }

    public long TotalRecords
    {
        get { return ViewState["TotalRecords"] == null ? 0 : (long)ViewState["TotalRecords"]; }
        set { ViewState["TotalRecords"] = value; }
    }

    /// <summary>
    /// Draws a link for each page of TotalRecords; the current page's is disabled.
    /// </summary>
    public override void DataBind()
    {
        ddlPageSize.SelectedValue = PageSize.ToString();
        rptPages.DataSource = Enumerable.Range(1, (int)((TotalRecords + PageSize - 1) / PageSize));
        rptPages.DataBind();
    }

    protected void rptPages_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        PageIndex = int.Parse(e.CommandArgument.ToString());
        DataBind();
        if (PageIndexChanged != null)
        {
            PageIndexChanged(this, EventArgs.Empty);
        }
    }

    protected void ddlPageSize_SelectedIndexChanged(object sender, EventArgs e)
    {
        PageSize = int.Parse(ddlPageSize.SelectedValue);
        if (PageSizeChanged != null)
        {
            PageSizeChanged(this, EventArgs.Empty);
        }
    }
}
