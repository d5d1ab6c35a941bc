<%@ Page Title="Time-use comparison" Language="C#" MasterPageFile="~/MasterPage.master" AutoEventWireup="true" CodeBehind="CarUseTimeComparePage.aspx.cs" Inherits="EllaBex.CarUseTimeComparePage" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Time-use comparison</h1>
    <asp:HiddenField ID="hdReportTyp" runat="server" />
    <asp:HiddenField ID="hfdTempBrnList" runat="server" />
    <asp:HiddenField ID="checkedBranchItemsLogs" runat="server" />
    <asp:HiddenField ID="hdUseAllBranch" runat="server" />
    <asp:HiddenField ID="hdBranchList" runat="server" />
    <asp:HiddenField ID="hdDateBegin" runat="server" />
    <asp:HiddenField ID="hdDateEnd" runat="server" />
    <p>From <span data-date-field="hdDateBegin"></span> to <span data-date-field="hdDateEnd"></span></p>
    <fieldset><legend>Branches</legend><div data-list="hfdTempBrnList" data-target="checkedBranchItemsLogs" data-all="hdUseAllBranch"></div></fieldset>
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
