/*
 * Lists candidate records for an admin in a paged, sortable, filterable repeater and handles the
 * actions on each row. First load, search, sort, paging, disable and delete all go through
 * BindCandidateList. It reads the search controls, the pager position and the sort state kept in
 * ViewState, and the caller then gives the pager its total when rows exist. ItemDataBound marks
 * the active sort column in the header and fills each row's visa label and resume link. Row
 * commands either redirect, change data and rebind, or stream a zip of visa files straight into
 * the response.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Profile;
using System.IO;
using CandidateApp.Web;
using CandidateApp.Data;
using CandidateApp.DataAccess;
using System.Linq;
using System.IO.Compression;
using ICSharpCode.SharpZipLib.Zip;
using NLog;

public partial class candidateList : AdminPageBase
{
    /// <summary>
    /// One NLog logger for the class; the catch blocks below log only ex.Message, tagged with the
    /// class and handler name, and do not rethrow.
    /// </summary>
    private Logger logger = LogManager.GetCurrentClassLogger();
    
    #region Event Handlers

    #region Page Event Handlers

    protected DefaultProfile Profile
    {
        get
        {
            // Direct cast, so an InvalidCastException is thrown if the configured profile is not a
            // DefaultProfile.
            return (DefaultProfile)Context.Profile;
        }
    }

    protected HttpApplication ApplicationInstance
    {
        get
        {
            return Context.ApplicationInstance;
        }

    }

    /// <summary>
    /// Sort column
    /// </summary>
    public string SortColumn
    {
        get
        {
            // A missing or empty value falls back to modifiedDate, so the list is sorted by
            // modification date until a header is clicked. Values set by the sort command are
            // upper-cased, which is why comparisons elsewhere use ToUpper.
            if ((ViewState["SortColumn"] != null) && (ViewState["SortColumn"].ToString() != ""))
            {
                return ViewState["SortColumn"].ToString();
            }
            else
            {
                return "modifiedDate";
            }
        }
        set
        {
            ViewState["SortColumn"] = value;
        }
    }

    /// <summary>
    /// Sort direction
    /// </summary>
    public bool SortDirection
    {
        get
        {
            // The stored value is a boxed bool, so the string check only guards against null.
            // False is the default, and it is also what a newly chosen sort column starts with.
            if ((ViewState["SortDirection"] != null) && (ViewState["SortDirection"].ToString() != ""))
            {
                return (bool)ViewState["SortDirection"];
            }
            else
            {
                return false;
            }
        }
        set
        {
            ViewState["SortDirection"] = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // Binding happens only on the first request; on postbacks the event handlers rebind as
        // needed.
        if (!IsPostBack)
        {
            try
            {
                long totalRecords = 0;
                BindCandidateList(out totalRecords);

                // With no rows BindCandidateList has already hidden the pager, so it is given a
                // total only when there is something to page.
                if (totalRecords > 0)
                {
                    pgrCandidateList.TotalRecords = totalRecords;
                    pgrCandidateList.DataBind();
                }
            }
            catch (Exception ex)
            {
                logger.Error("{0}({1}) - {2}", "candidateList", "Page_Load", ex.Message);
            }
        }
    }

    protected void btnAdd_Click(object sender, EventArgs e)
    {
        Response.Redirect("candidateAdd.aspx?" + AdminURLConstants.APPID + "=0");
    }
    
    protected void btnAddByResume_Click(object sender, EventArgs e)
    {
        Response.Redirect("candidateAddByResume.aspx?" + AdminURLConstants.APPID + "=0");
    }

    #endregion

    #region Control Event Handlers

    #region Repeater Event Handlers

    protected void rptCandidateList_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        try
        {
            // Header  
            if (e.Item.ItemType == ListItemType.Header)
            {
                // Only the active column gets its arrows set: SortDirection true shows the up
                // image and false the down image. A sort column outside this chain gets no arrow
                // at all.
                if (this.SortColumn.ToUpper() == "FIRSTNAME")
                {
                    Image imgUp = (Image)e.Item.FindControl("imgNameUp");
                    Image imgDown = (Image)e.Item.FindControl("imgNameDown");

                    imgUp.Visible = this.SortDirection;
                    imgDown.Visible = !this.SortDirection;
                }
                else if (this.SortColumn.ToUpper() == "EMAIL")
                {
                    Image imgUp = (Image)e.Item.FindControl("imgEmailUp");
                    Image imgDown = (Image)e.Item.FindControl("imgEmailDown");

                    imgUp.Visible = this.SortDirection;
                    imgDown.Visible = !this.SortDirection;
                }
                else if (this.SortColumn.ToUpper() == "VISASTATUS")
                {
                    Image imgUp = (Image)e.Item.FindControl("imgVisaStatusUp");
                    Image imgDown = (Image)e.Item.FindControl("imgVisaStatusDown");

                    imgUp.Visible = this.SortDirection;
                    imgDown.Visible = !this.SortDirection;
                }
                else if (this.SortColumn.ToUpper() == "LOCATION")
                {
                    Image imgUp = (Image)e.Item.FindControl("imgLocationUp");
                    Image imgDown = (Image)e.Item.FindControl("imgLocationDown");

                    imgUp.Visible = this.SortDirection;
                    imgDown.Visible = !this.SortDirection;
                }
                else if (this.SortColumn.ToUpper() == "MODIFIEDDATE")
                {
                    Image imgUp = (Image)e.Item.FindControl("imgModifiedDateUp");
                    Image imgDown = (Image)e.Item.FindControl("imgModifiedDateDown");

                    imgUp.Visible = this.SortDirection;
                    imgDown.Visible = !this.SortDirection;
                }
            }
            else if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                // Rows come from a DataSet, so each item is a DataRowView and columns are read by
                // name.
                DataRowView data = (DataRowView)e.Item.DataItem;

                LinkButton lbVisaStatus = (LinkButton)e.Item.FindControl("lbVisaStatus");
                lbVisaStatus.Text = GetVisaStatus(data["visaStatus"].ToString());

                HyperLink lbResume = (HyperLink)e.Item.FindControl("lbResume");
                bool isCvUploaded = false;
                // A null, empty or unparsable flag leaves isCvUploaded false, which hides the
                // link.
                bool.TryParse(data["isCvUploaded"].ToString(), out isCvUploaded);
                string dirPath = Server.MapPath("~/" + GlobalConfigurationSettings.ResumeFileDirectory);
                // The link shows only when the flag is true and the file is on disk under the
                // resume directory. The public URL is built from LiveUrl plus the same directory
                // setting, so that setting serves both as the disk folder and as the URL path.
                if (isCvUploaded && File.Exists(dirPath + "\\" + data["cvUploadedFilename"].ToString()))
                {
                    lbResume.NavigateUrl = GlobalConfigurationSettings.LiveUrl + GlobalConfigurationSettings.ResumeFileDirectory + "/" + data["cvUploadedFilename"].ToString();
                    lbResume.Visible = true;
                }
                else
                {
                    lbResume.NavigateUrl = "";
                    lbResume.Visible = false;
                }
            }
        }
        catch (Exception ex)
        {
            logger.Error("{0}({1}) - {2}", "candidateList", "rptCandidateList_ItemDataBound", ex.Message);
        }
    }

    protected void rptCandidateList_ItemCommand(object sender, RepeaterCommandEventArgs e)
    {
        try
        {
            // Command names are compared upper-cased, so the case used in the markup does not
            // matter.
            if (e.CommandName.ToUpper() == "SORT")
            {
                // Change direction if field is same
                if (this.SortColumn.ToUpper() == e.CommandArgument.ToString().ToUpper())
                {
                    this.SortDirection = !this.SortDirection;
                }
                else
                {
                    this.SortColumn = e.CommandArgument.ToString().ToUpper();
                    SortDirection = false;
                }

                long totalRecords = 0;
                BindCandidateList(out totalRecords);

                if (totalRecords > 0)
                {
                    pgrCandidateList.TotalRecords = totalRecords;
                    pgrCandidateList.DataBind();
                }
            }
            else if (e.CommandName.ToUpper() == "EDIT")
            {
                // Response.Redirect ends the response by throwing ThreadAbortException, which the
                // empty catch below absorbs so it is not logged as an error.
                Response.Redirect("candidateAdd.aspx?" + AdminURLConstants.APPID + "=" + e.CommandArgument.ToString());
            }
            else if (e.CommandName.ToUpper() == "DISABLE")
            {
                // The id must parse as int; a non-numeric argument throws FormatException and is
                // only logged. The data layer signals failure by returning the string Error.
                string result = new CandidateDetails().CandidateDetailsDisable(int.Parse(e.CommandArgument.ToString()), false, AdminSessionInfo.AdminID);

                if (result != "Error")
                {
                    uclMessage.Type = Message.MessageType.Success;
                    uclMessage.Text = "Resource has been disabled successfully";
                    uclMessage.Visible = true;

                    long totalRecords = 0;
                    BindCandidateList(out totalRecords);

                    if (totalRecords > 0)
                    {
                        pgrCandidateList.TotalRecords = totalRecords;
                        pgrCandidateList.DataBind();
                    }
                }
                else
                {
                    uclMessage.Text = "Unable to disabled record.";
                    uclMessage.Visible = true;
                    uclMessage.Type = Message.MessageType.Error;
                }
            }
            else if (e.CommandName.ToUpper() == "DELETE")
            {
                // The record is read before the delete call, so the stored resume and visa file
                // names are still at hand for cleanup afterwards.
                DataSet ds = new CandidateDetails().GetCandidateDetailsGetByID(long.Parse(e.CommandArgument.ToString()));

                string result = new CandidateDetails().CandidateDetailsDelete(int.Parse(e.CommandArgument.ToString()));

                if (result != "Error")
                {
                    //Delete resume
                    bool isCvUploaded = false;
                    // Reading Rows[0] needs the lookup to have returned a row. With none,
                    // IndexOutOfRangeException goes to the general catch, after the delete call
                    // has already run.
                    bool.TryParse(ds.Tables[0].Rows[0]["isCvUploaded"].ToString(), out isCvUploaded);
                    string resumePath = Server.MapPath("~/" + GlobalConfigurationSettings.ResumeFileDirectory);
                    if (isCvUploaded && File.Exists(resumePath + "\\" + ds.Tables[0].Rows[0]["cvUploadedFilename"].ToString()))
                    {
                        File.Delete(resumePath + "\\" + ds.Tables[0].Rows[0]["cvUploadedFilename"].ToString());
                    }

                    //Delete visa
                    string visaPath = Server.MapPath("~/" + GlobalConfigurationSettings.VisaFileDirectory);
                    // Unlike the resume, no uploaded flag is consulted; the existence check alone
                    // decides whether the visa file is removed.
                    if (File.Exists(visaPath + "\\" + ds.Tables[0].Rows[0]["visaFilename"].ToString()))
                    {
                        File.Delete(visaPath + "\\" + ds.Tables[0].Rows[0]["visaFilename"].ToString());
                    }

                    uclMessage.Type = Message.MessageType.Success;
                    uclMessage.Text = "Resource has been deleted successfully";
                    uclMessage.Visible = true;

                    long totalRecords = 0;
                    BindCandidateList(out totalRecords);

                    if (totalRecords > 0)
                    {
                        pgrCandidateList.TotalRecords = totalRecords;
                        pgrCandidateList.DataBind();
                    }
                }
                else
                {
                    uclMessage.Text = "Unable to delete record. It might be referenced else where";
                    uclMessage.Visible = true;
                    uclMessage.Type = Message.MessageType.Error;
                }
            }
            else if (e.CommandName.ToUpper() == "VIEW")
            {
                Response.Redirect("candidateView.aspx?" + AdminURLConstants.APPID + "=" + e.CommandArgument.ToString());
            }
            else if (e.CommandName.ToUpper() == "EMAIL")
            {
                // A single row uses the same APPIDS parameter as the bulk email button, with one
                // id instead of a comma list.
                Response.Redirect("sendEmails.aspx?" + AdminURLConstants.APPIDS + "=" + e.CommandArgument.ToString());
            }
            else if (e.CommandName.ToUpper() == "OPEN")
            {
                string visaPath = Server.MapPath("~/" + GlobalConfigurationSettings.VisaFileDirectory);
                // The argument has the form names~label. The part before ~ is a |-separated list
                // of visa file names, and the part after names the download. For example
                // a.pdf|b.jpg~Some Name gives two entries in Some_Name-visa.zip, and the
                // underscore comes from the space replacement below.
                string[] files = e.CommandArgument.ToString().Split('~');
                string[] fileNames = files[0].Split('|');
                string[] filePaths = new string[fileNames.Length];
                for (int i = 0; i < fileNames.Length; i++)
                {
                    // Every path is resolved and checked before any header or byte is written, so
                    // a rejected name ends in the catch before a partial zip is sent.
                    filePaths[i] = GetPathInDirectory(visaPath, fileNames[i]);
                }
                Response.AddHeader("Content-Disposition", "attachment; filename=" + files[1].Replace(" ", "_") + "-visa.zip");
                Response.ContentType = "application/zip";
                using (ZipOutputStream zipOutputStream = new ZipOutputStream(Response.OutputStream))
                {
                    for (int i = 0; i < fileNames.Length; i++)
                    {
                        byte[] fileBytes = File.ReadAllBytes(filePaths[i]);
                        // Entries carry only the file name, so the archive is flat, and Size is
                        // set from the bytes read.
                        var zipEntry = new ZipEntry(Path.GetFileName(filePaths[i])) { Size = fileBytes.Length };
                        zipOutputStream.PutNextEntry(zipEntry);
                        zipOutputStream.Write(fileBytes, 0, fileBytes.Length);
                    }
                    zipOutputStream.Flush();
                    zipOutputStream.Close();
                }
                Response.Flush();
                // Response.End throws ThreadAbortException to stop the rest of the page from
                // rendering into the zip; the empty catch below keeps that from being logged as an
                // error.
                Response.End();
            }
        }
        catch (System.Threading.ThreadAbortException)
        {
        }
        catch (Exception ex)
        {
            logger.Error("{0}({1}) - {2}", "candidateList", "rptCandidateList_ItemCommand", ex.Message);
        }
    }

    #endregion

    #region Pager Event Handlers

    /// <summary>
    /// Only the list is rebound here; the pager is not re-bound and keeps the total it already
    /// holds.
    /// </summary>
    protected void pgrCandidateList_PageIndexChanged(object sender, EventArgs e)
    {
        try
        {
            long totalRecords = 0;
            BindCandidateList(out totalRecords);
        }
        catch (Exception ex)
        {
            logger.Error("{0}({1}) - {2}", "candidateList", "pgrCandidateList_PageIndexChanged", ex.Message);
        }
    }

    /// <summary>
    /// The new size is applied before rebinding, so the data call fetches pages of the new size.
    /// The list goes back to the first page, as the old index could point past the new last page.
    /// </summary>
    protected void pgrCandidateList_PageSizeChanged(object sender, EventArgs e)
    {
        try
        {
            Pager pager = (Pager)sender;
            pgrCandidateList.PageSize = pager.PageSize;
            pgrCandidateList.PageIndex = 1;

            long totalRecords = 0;
            BindCandidateList(out totalRecords);

            if (totalRecords > 0)
            {
                pager.TotalRecords = totalRecords;
                pager.DataBind();
            }
        }
        catch (Exception ex)
        {
            logger.Error("{0}({1}) - {2}", "candidateList", "pgrCandidateList_PageSizeChanged", ex.Message);
        }
    }

    #endregion
    
    #region Buttons Event Handlers

    protected void btnSearch_Click(object sender, EventArgs e)
    {
        try
        {
            long totalRecords = 0;
            // Goes back to the first page before binding, since the new filters may yield fewer
            // pages than the current index.
            pgrCandidateList.PageIndex = 1;
            BindCandidateList(out totalRecords);

            if (totalRecords > 0)
            {
                pgrCandidateList.TotalRecords = totalRecords;
                pgrCandidateList.DataBind();
            }
        }
        catch (Exception ex)
        {
            logger.Error("{0}({1}) - {2}", "candidateList", "btnSearch_Click", ex.Message);
        }
    }

    protected void btnEmail_Click(object sender, EventArgs e)
    {
        // Collects the hidden app id of every checked row on the current page and joins them with
        // commas. For example, checked rows with ids 3 and 7 give 3,7, and with none checked the
        // parameter is empty.
        string appIds = string.Join(",", rptCandidateList.Items.Cast<RepeaterItem>().Where(item => ((CheckBox)item.FindControl("chkListItem")).Checked)
                                   .Select(item => ((HiddenField)item.FindControl("hdAppId")).Value).ToArray());
        Response.Redirect("sendEmails.aspx?" + AdminURLConstants.APPIDS + "=" + appIds);
    }

    protected void btnImportCandidate_Click(object sender, EventArgs e)
    {
        Response.Redirect("candidateImport.aspx");
    }

    #endregion

    #endregion

    #endregion

    #region Custom Methods

    /// <summary>
    /// PageIndex is 1-based on the pager and 0-based for the data call, hence the -1. Filters come
    /// straight from the search controls on every call. On any exception totalRecords is 0, the
    /// list and pager are hidden and an error message is shown.
    /// </summary>
    private void BindCandidateList(out long totalRecords)
    {
        try
        {
            DataSet dsCandidateList = new CandidateDetails().GetCandidateDetailsDisplayList(txtSearch.Text.Trim(), txtLastName.Text.Trim(), txtLocation.Text.Trim(), txtEmail.Text.Trim(), txtSkills.Text.Trim(), ddlVisaStatus.SelectedValue, chkIsHotList.Checked, chkIsNew.Checked, chkIsActive.Checked, 
                                                                                    pgrCandidateList.PageIndex - 1, pgrCandidateList.PageSize, SortColumn, SortDirection, out totalRecords);

            // Only the first table is inspected for rows; the total used by the pager comes back
            // through the out parameter, not from this row count.
            if (dsCandidateList.Tables[0].Rows.Count > 0)
            {
                rptCandidateList.Visible = true;
                trNoRecordFound.Visible = false;
                pgrCandidateList.Visible = true;
                divPager.Visible = true;

                rptCandidateList.DataSource = dsCandidateList;
                rptCandidateList.DataBind();
            }
            else
            {
                rptCandidateList.Visible = false;
                trNoRecordFound.Visible = true;
                pgrCandidateList.Visible = false;
                divPager.Visible = false;
            }
        }
        catch (Exception ex)
        {
            logger.Error("{0}({1}) - {2}", "candidateList", "BindCandidateList", ex.Message);
            totalRecords = 0;
            rptCandidateList.Visible = false;
            divPager.Visible = false;
            uclMessage.Text = "Unable to load records.";
            uclMessage.Visible = true;
            uclMessage.Type = Message.MessageType.Error;
        }
    }

    private static string GetPathInDirectory(string directory, string fileName)
    {
        // Both paths go through GetFullPath, so .. segments are resolved, and basePath ends in
        // exactly one separator so a sibling folder such as visa2 does not count as inside visa.
        // For example, directory C:\site\visa with name ..\web.config resolves to
        // C:\site\web.config, fails the prefix test and throws.
        string basePath = Path.GetFullPath(directory).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(basePath + fileName);
        if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
        {
            throw new UnauthorizedAccessException("File is outside of the directory: " + fileName);
        }
        return fullPath;
    }

    private string GetVisaStatus(string visaStatus)
    {
        string result = "";
        // Matching is exact and case-sensitive, so any other code, including an empty or
        // lower-case one, shows N/A.
        switch (visaStatus)
        {
            case "OPT":
                result = "OPT"; break;
            case "USC":
                result = "US Citizen"; break;
            case "GC":
                result = "Green Card"; break;
            case "GCEAD":
                result = "GC EAD"; break;
            case "H1B":
                result = "H1B"; break;
            case "H4":
                result = "H4"; break;
            case "L1":
                result = "L1"; break;
            case "L2EAD":
                result = "L2 EAD"; break;
            case "Other":
                result = "Other"; break;
            default:
                result = "N/A"; break;
        }

        return result;
    }

    #endregion

}
