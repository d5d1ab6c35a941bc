<%@ Page Title="Entry/exit log 3.5" Language="C#" MasterPageFile="~/MasterPage.master" AutoEventWireup="true" CodeBehind="Report_3_5.aspx.cs" Inherits="EllaBex.Report_3_5" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Entry/exit log 3.5</h1>
    <asp:HiddenField ID="hdTempAgentList" runat="server" />
    <asp:HiddenField ID="hdTempCarTyp" runat="server" />
    <asp:HiddenField ID="hfdTempBrnList" runat="server" />
    <asp:HiddenField ID="hfdTempList" runat="server" />
    <asp:HiddenField ID="hdDateBegin" runat="server" />
    <asp:HiddenField ID="hdDateEnd" runat="server" />
    <asp:HiddenField ID="hdSelectAgents" runat="server" />
    <asp:HiddenField ID="hdUseAllAgent" runat="server" />
    <asp:HiddenField ID="hdCarTypList" runat="server" />
    <asp:HiddenField ID="hdUseAllCarTyp" runat="server" />
    <asp:HiddenField ID="hdBranchList" runat="server" />
    <asp:HiddenField ID="hdUseAllBranch" runat="server" />
    <asp:HiddenField ID="hdReportStatus" runat="server" />
    <asp:HiddenField ID="hdUseAllStatus" runat="server" />
    <p>From <span data-date-field="hdDateBegin"></span> to <span data-date-field="hdDateEnd"></span></p>
    <p>Licence digits: <asp:TextBox ID="txtCarLicenseDigit" runat="server" /></p>
    <fieldset><legend>Car types</legend><div data-list="hdTempCarTyp" data-target="hdCarTypList" data-all="hdUseAllCarTyp"></div></fieldset>
    <fieldset><legend>Agents</legend><div data-list="hdTempAgentList" data-target="hdSelectAgents" data-all="hdUseAllAgent"></div></fieldset>
    <fieldset><legend>Branches</legend><div data-list="hfdTempBrnList" data-target="hdBranchList" data-all="hdUseAllBranch"></div></fieldset>
    <fieldset><legend>Status</legend><div data-list="[{&quot;Value&quot;:&quot;0&quot;,&quot;Label&quot;:&quot;In&quot;},{&quot;Value&quot;:&quot;1&quot;,&quot;Label&quot;:&quot;Out&quot;},{&quot;Value&quot;:&quot;2&quot;,&quot;Label&quot;:&quot;Other&quot;}]" data-target="hdReportStatus" data-all="hdUseAllStatus"></div></fieldset>
    <asp:UpdatePanel ID="UpdatePanel5" runat="server">
        <ContentTemplate>
            <asp:Button ID="btn_CreateReport" runat="server" Text="Create report" OnClick="btn_CreateReport_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
