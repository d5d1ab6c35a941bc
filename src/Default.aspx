<%@ Page Title="EllaBex" Language="C#" MasterPageFile="~/MasterPage.master" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="EllaBex.Default" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>EllaBex car park reports</h1>
    <p>Entry and exit logs, parking frequency, time used and tracking of the transport agents' cars in every branch.</p>
    <asp:Image ID="Image1" runat="server" AlternateText="EllaBex" Visible="false" />
</asp:Content>
