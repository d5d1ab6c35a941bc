<%@ Page Title="User list" Language="C#" MasterPageFile="~/MasterPage.master" AutoEventWireup="true" CodeBehind="AgentInfoPage.aspx.cs" Inherits="EllaBex.UserInfoPage" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:UpdatePanel ID="UpdatePanel1" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <CR:CrystalReportViewer ID="CrystalReportViewer1" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
