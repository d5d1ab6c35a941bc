<%@ Page Title="Contact us" Language="C#" MasterPageFile="~/MasterPage.master" AutoEventWireup="true" CodeBehind="ContractUsPage.aspx.cs" Inherits="EllaBex.ContractUsPage" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Contact us</h1>
    <p>EllaBex car park reporting. For help with the site, ask your administrator.</p>
</asp:Content>
