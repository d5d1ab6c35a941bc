<%@ Page Title="Sign-in report" Language="C#" MasterPageFile="~/MasterPage.master" AutoEventWireup="true" CodeBehind="UserLogInReport.aspx.cs" Inherits="EllaBex.UserLogInReportPage" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <p>From <span data-date-field="hdDateBegin"></span> to <span data-date-field="hdDateEnd"></span></p>
    <asp:HiddenField ID="hdDateBegin" runat="server" />
    <asp:HiddenField ID="hdDateEnd" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel5" runat="server">
        <ContentTemplate>
            <asp:Button ID="btn_CreateReport" runat="server" Text="Create report" OnClick="btn_CreateReport_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <CR:CrystalReportViewer ID="CrystalReportViewer1" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
