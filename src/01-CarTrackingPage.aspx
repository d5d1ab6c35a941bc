<%@ Page Title="Car tracking" Language="C#" MasterPageFile="~/MasterPage.master" AutoEventWireup="true" CodeBehind="01-CarTrackingPage.aspx.cs" Inherits="EllaBex.CarTrackingPage" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Car tracking</h1>
    <asp:HiddenField ID="hdReportTyp" runat="server" />
    <asp:HiddenField ID="hfdTempList" runat="server" />
    <asp:HiddenField ID="hfdTempBrnList" runat="server" />
    <asp:HiddenField ID="checkedItemsLogs" runat="server" />
    <asp:HiddenField ID="checkedBranchItemsLogs" runat="server" />
    <asp:HiddenField ID="hdUseAllCar" runat="server" />
    <asp:HiddenField ID="hdUseAllCarTyp" runat="server" />
    <asp:HiddenField ID="hdUseAllAgent" runat="server" />
    <asp:HiddenField ID="hdUseAllBranch" runat="server" />
    <asp:HiddenField ID="hdCarDigitList" runat="server" />
    <asp:HiddenField ID="hdCarTypList" runat="server" />
    <asp:HiddenField ID="hdAgentList" runat="server" />
    <asp:HiddenField ID="hdBranchList" runat="server" />
    <asp:HiddenField ID="hdDotUseDat" runat="server" />
    <asp:HiddenField ID="hdDateBegin" runat="server" />
    <asp:HiddenField ID="hdDateEnd" runat="server" />
    <p>
        <label><input type="radio" name="reportType" data-report-type="0" /> Car</label>
        <label><input type="radio" name="reportType" data-report-type="1" /> Car type</label>
        <label><input type="radio" name="reportType" data-report-type="2" /> Agent</label>
    </p>
    <p>From <span data-date-field="hdDateBegin"></span> to <span data-date-field="hdDateEnd"></span>
        <label><input type="checkbox" data-flag="hdDotUseDat" /> Don't use dates</label></p>
    <fieldset><legend>Cars, car types or agents</legend><div data-list="hfdTempList" data-target="checkedItemsLogs" data-all="hdUseAllCar,hdUseAllCarTyp,hdUseAllAgent"></div></fieldset>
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
