<%@ Page Language="C#" AutoEventWireup="true" CodeBehind="candidateList.aspx.cs" Inherits="candidateList" %>
<%@ Register Src="~/Pager.ascx" TagPrefix="uc" TagName="Pager" %>
<%@ Register Src="~/Message.ascx" TagPrefix="uc" TagName="Message" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>Candidates</title>
    <style>.Success { color: green; } .Error { color: red; }</style>
</head>
<body>
<form id="form1" runat="server">
    <uc:Message ID="uclMessage" runat="server" Visible="false" EnableViewState="false" />
    <p>
        First name <asp:TextBox ID="txtSearch" runat="server" />
        Last name <asp:TextBox ID="txtLastName" runat="server" />
        Location <asp:TextBox ID="txtLocation" runat="server" />
        Email <asp:TextBox ID="txtEmail" runat="server" />
        Skills <asp:TextBox ID="txtSkills" runat="server" />
        Visa status
        <asp:DropDownList ID="ddlVisaStatus" runat="server">
            <asp:ListItem Value="">All</asp:ListItem>
            <asp:ListItem Value="OPT">OPT</asp:ListItem>
            <asp:ListItem Value="USC">US Citizen</asp:ListItem>
            <asp:ListItem Value="GC">Green Card</asp:ListItem>
            <asp:ListItem Value="GCEAD">GC EAD</asp:ListItem>
            <asp:ListItem Value="H1B">H1B</asp:ListItem>
            <asp:ListItem Value="H4">H4</asp:ListItem>
            <asp:ListItem Value="L1">L1</asp:ListItem>
            <asp:ListItem Value="L2EAD">L2 EAD</asp:ListItem>
            <asp:ListItem Value="Other">Other</asp:ListItem>
        </asp:DropDownList>
        <asp:CheckBox ID="chkIsHotList" runat="server" Text="Hot list" />
        <asp:CheckBox ID="chkIsNew" runat="server" Text="New" />
        <asp:CheckBox ID="chkIsActive" runat="server" Text="Active" Checked="true" />
        <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
    </p>
    <p>
        <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
        <asp:Button ID="btnAddByResume" runat="server" Text="Add by resume" OnClick="btnAddByResume_Click" />
        <asp:Button ID="btnImportCandidate" runat="server" Text="Import" OnClick="btnImportCandidate_Click" />
        <asp:Button ID="btnEmail" runat="server" Text="Email" OnClick="btnEmail_Click" />
    </p>
    <table>
        <asp:Repeater ID="rptCandidateList" runat="server" OnItemCommand="rptCandidateList_ItemCommand" OnItemDataBound="rptCandidateList_ItemDataBound">
            <HeaderTemplate>
                <tr>
                    <th></th>
                    <th><asp:LinkButton ID="lbSortName" runat="server" CommandName="Sort" CommandArgument="FirstName" Text="Name" />
                        <asp:Image ID="imgNameUp" runat="server" ImageUrl="~/images/up.gif" AlternateText="up" Visible="false" />
                        <asp:Image ID="imgNameDown" runat="server" ImageUrl="~/images/down.gif" AlternateText="down" Visible="false" /></th>
                    <th><asp:LinkButton ID="lbSortEmail" runat="server" CommandName="Sort" CommandArgument="Email" Text="Email" />
                        <asp:Image ID="imgEmailUp" runat="server" ImageUrl="~/images/up.gif" AlternateText="up" Visible="false" />
                        <asp:Image ID="imgEmailDown" runat="server" ImageUrl="~/images/down.gif" AlternateText="down" Visible="false" /></th>
                    <th><asp:LinkButton ID="lbSortVisaStatus" runat="server" CommandName="Sort" CommandArgument="VisaStatus" Text="Visa status" />
                        <asp:Image ID="imgVisaStatusUp" runat="server" ImageUrl="~/images/up.gif" AlternateText="up" Visible="false" />
                        <asp:Image ID="imgVisaStatusDown" runat="server" ImageUrl="~/images/down.gif" AlternateText="down" Visible="false" /></th>
                    <th><asp:LinkButton ID="lbSortLocation" runat="server" CommandName="Sort" CommandArgument="Location" Text="Location" />
                        <asp:Image ID="imgLocationUp" runat="server" ImageUrl="~/images/up.gif" AlternateText="up" Visible="false" />
                        <asp:Image ID="imgLocationDown" runat="server" ImageUrl="~/images/down.gif" AlternateText="down" Visible="false" /></th>
                    <th><asp:LinkButton ID="lbSortModifiedDate" runat="server" CommandName="Sort" CommandArgument="ModifiedDate" Text="Modified" />
                        <asp:Image ID="imgModifiedDateUp" runat="server" ImageUrl="~/images/up.gif" AlternateText="up" Visible="false" />
                        <asp:Image ID="imgModifiedDateDown" runat="server" ImageUrl="~/images/down.gif" AlternateText="down" Visible="false" /></th>
                    <th>Resume</th>
                    <th></th>
                </tr>
            </HeaderTemplate>
            <ItemTemplate>
                <tr>
                    <td><asp:CheckBox ID="chkListItem" runat="server" /><asp:HiddenField ID="hdAppId" runat="server" Value='<%# Eval("appId") %>' /></td>
                    <td><%# HttpUtility.HtmlEncode(Eval("firstName")) %> <%# HttpUtility.HtmlEncode(Eval("lastName")) %></td>
                    <td><%# HttpUtility.HtmlEncode(Eval("email")) %></td>
                    <td><asp:LinkButton ID="lbVisaStatus" runat="server" CommandName="Open" CommandArgument='<%# Eval("visaFilename") + "~" + Eval("firstName") + " " + Eval("lastName") %>' /></td>
                    <td><%# HttpUtility.HtmlEncode(Eval("location")) %></td>
                    <td><%# Eval("modifiedDate", "{0:yyyy-MM-dd HH:mm}") %></td>
                    <td><asp:HyperLink ID="lbResume" runat="server" Text="Resume" Target="_blank" /></td>
                    <td>
                        <asp:LinkButton ID="lbEdit" runat="server" CommandName="Edit" CommandArgument='<%# Eval("appId") %>' Text="Edit" />
                        <asp:LinkButton ID="lbView" runat="server" CommandName="View" CommandArgument='<%# Eval("appId") %>' Text="View" />
                        <asp:LinkButton ID="lbEmail" runat="server" CommandName="Email" CommandArgument='<%# Eval("appId") %>' Text="Email" />
                        <asp:LinkButton ID="lbDisable" runat="server" CommandName="Disable" CommandArgument='<%# Eval("appId") %>' Text="Disable" />
                        <asp:LinkButton ID="lbDelete" runat="server" CommandName="Delete" CommandArgument='<%# Eval("appId") %>' Text="Delete" OnClientClick="return confirm('Delete this candidate?');" />
                    </td>
                </tr>
            </ItemTemplate>
        </asp:Repeater>
        <tr id="trNoRecordFound" runat="server" visible="false"><td>No record found</td></tr>
    </table>
    <div id="divPager" runat="server">
        <uc:Pager ID="pgrCandidateList" runat="server" OnPageIndexChanged="pgrCandidateList_PageIndexChanged" OnPageSizeChanged="pgrCandidateList_PageSizeChanged" />
    </div>
</form>
</body>
</html>
