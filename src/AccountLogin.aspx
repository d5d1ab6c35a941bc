<%@ Page Title="Sign in" Language="C#" MasterPageFile="~/MasterPage.master" AutoEventWireup="true" CodeBehind="AccountLogin.aspx.cs" Inherits="EllaBex.AccountLogin" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Login ID="Login1" runat="server" OnAuthenticate="Login1_Authenticate" OnLoggedIn="Login1_LoggedIn"
        OnLoggingIn="Login1_LoggingIn" DestinationPageUrl="~/Default.aspx" />
</asp:Content>
