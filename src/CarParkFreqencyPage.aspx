<%@ Page Title="Parking frequency" Language="C#" MasterPageFile="~/MasterPage.master" AutoEventWireup="true" CodeBehind="CarParkFreqencyPage.aspx.cs" Inherits="EllaBex.CarParkFreqencyPage" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h1>Parking frequency</h1>
    <asp:HiddenField ID="hdTempAgentList" runat="server" />
    <asp:HiddenField ID="hdTempCarTyp" runat="server" />
    <asp:HiddenField ID="hfdTempBrnList" runat="server" />
    <asp:HiddenField ID="hdDateBegin" runat="server" />
    <asp:HiddenField ID="hdDateEnd" runat="server" />
    <asp:HiddenField ID="hdSelectAgents" runat="server" />
    <asp:HiddenField ID="hdUseAllAgent" runat="server" />
    <asp:HiddenField ID="hdCarTypList" runat="server" />
    <asp:HiddenField ID="hdUseAllCarTyp" runat="server" />
    <asp:HiddenField ID="hdBranchList" runat="server" />
    <asp:HiddenField ID="hdUseAllBranch" runat="server" />
    <p>From <span data-date-field="hdDateBegin"></span> to <span data-date-field="hdDateEnd"></span></p>
    <asp:RadioButtonList ID="RadioButtonList1" runat="server" RepeatDirection="Horizontal">
        <asp:ListItem Value="0" Text="Table" />
        <asp:ListItem Value="1" Text="Chart" />
    </asp:RadioButtonList>
    <fieldset><legend>Car types</legend><div data-list="hdTempCarTyp" data-target="hdCarTypList" data-all="hdUseAllCarTyp"></div></fieldset>
    <fieldset><legend>Agents</legend><div data-list="hdTempAgentList" data-target="hdSelectAgents" data-all="hdUseAllAgent"></div></fieldset>
    <fieldset><legend>Branches</legend><div data-list="hfdTempBrnList" data-target="hdBranchList" data-all="hdUseAllBranch"></div></fieldset>
    <asp:UpdatePanel ID="UpdatePanel5" runat="server">
        <ContentTemplate>
            <asp:Button ID="btn_CreateReport" runat="server" Text="Create report" OnClick="btn_CreateReport_Click" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
