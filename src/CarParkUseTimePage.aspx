<%@ Page Title="Time used" Language="C#" MasterPageFile="~/MasterPage.master" AutoEventWireup="true" CodeBehind="CarParkUseTimePage.aspx.cs" Inherits="EllaBex.CarParkUseTimePage" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Time used</h1>
    <asp:HiddenField ID="hdReportTyp" runat="server" />
    <asp:HiddenField ID="hdTempAgentList" runat="server" />
    <asp:HiddenField ID="hdTempCarTyp" runat="server" />
    <asp:HiddenField ID="hfdTempBrnList" runat="server" />
    <asp:HiddenField ID="hdDateBegin" runat="server" />
    <asp:HiddenField ID="hdSelectAgents" runat="server" />
    <asp:HiddenField ID="hdUseAllAgent" runat="server" />
    <asp:HiddenField ID="hdCarTypList" runat="server" />
    <asp:HiddenField ID="hdUseAllCarTyp" runat="server" />
    <asp:HiddenField ID="hdBranchList" runat="server" />
    <asp:HiddenField ID="hdUseAllBranch" runat="server" />
    <p>Day <span data-date-field="hdDateBegin"></span> Rows <asp:TextBox ID="TextBox1" runat="server" /></p>
    <fieldset><legend>Car types</legend><div data-list="hdTempCarTyp" data-target="hdCarTypList" data-all="hdUseAllCarTyp"></div></fieldset>
    <fieldset><legend>Agents</legend><div data-list="hdTempAgentList" data-target="hdSelectAgents" data-all="hdUseAllAgent"></div></fieldset>
    <fieldset><legend>Branches</legend><div data-list="hfdTempBrnList" data-target="hdBranchList" data-all="hdUseAllBranch"></div></fieldset>
    <asp:UpdatePanel ID="UpdatePanel5" runat="server">
        <ContentTemplate>
            <asp:Button ID="btn_CreateReport" runat="server" Text="Create report" OnClick="btn_CreateReport_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
