<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Pager.ascx.cs" Inherits="Pager" %>
<asp:Repeater ID="rptPages" runat="server" OnItemCommand="rptPages_ItemCommand">
    <ItemTemplate>
        <asp:LinkButton ID="lbPage" runat="server" CommandArgument='<%# Container.DataItem %>' Text='<%# Container.DataItem %>' Enabled='<%# (int)Container.DataItem != PageIndex %>' />
    </ItemTemplate>
</asp:Repeater>
Page size
<asp:DropDownList ID="ddlPageSize" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlPageSize_SelectedIndexChanged">
    <asp:ListItem>10</asp:ListItem>
    <asp:ListItem>25</asp:ListItem>
    <asp:ListItem>50</asp:ListItem>
</asp:DropDownList>
