<%@ Control Language="C#" AutoEventWireup="true" CodeBehind="Message.ascx.cs" Inherits="Message" %>
<asp:Label ID="lblMessage" runat="server" CssClass="Success" />
