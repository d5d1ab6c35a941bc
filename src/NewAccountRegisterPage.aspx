<%@ Page Title="Register a user" Language="C#" MasterPageFile="~/MasterPage.master" AutoEventWireup="true" CodeBehind="NewAccountRegisterPage.aspx.cs" Inherits="EllaBex.NewAccountRegisterPage" %>
<asp:Content ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:HiddenField ID="hdaccountLevelSelection" runat="server" />
    <asp:HiddenField ID="hfdTempList" runat="server" />
    <asp:Label ID="InvalidUserNameOrPasswordMessage" runat="server" CssClass="error" ForeColor="Red" Visible="false" />
    <asp:CreateUserWizard ID="CreateUserWizard1" runat="server" LoginCreatedUser="false" RequireEmail="true"
        OnCreatedUser="CreateUserWizard1_CreatedUser" OnFinishButtonClick="CreateUserWizard1_FinishButtonClick"
        OnCreatingUser="CreateUserWizard1_CreatingUser" OnCancelButtonClick="CreateUserWizard1_CancelButtonClick"
        OnNextButtonClick="CreateUserWizard1_NextButtonClick">
        <WizardSteps>
            <asp:CreateUserWizardStep ID="CreateUserWizardStep1" runat="server" Title="Register a user">
                <ContentTemplate>
                    <table>
                        <tr><td>User name:</td><td><asp:TextBox ID="UserName" runat="server" /></td></tr>
                        <tr><td>Password:</td><td><asp:TextBox ID="Password" runat="server" TextMode="Password" /></td></tr>
                        <tr><td>Confirm password:</td><td><asp:TextBox ID="ConfirmPassword" runat="server" TextMode="Password" /></td></tr>
                        <tr><td>E-mail:</td><td><asp:TextBox ID="Email" runat="server" /></td></tr>
                        <tr><td>Code:</td><td><asp:TextBox ID="UserCode" runat="server" /></td></tr>
                        <tr><td>Name:</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
                        <tr><td>Last name:</td><td><asp:TextBox ID="txtLastName" runat="server" /></td></tr>
                        <tr><td>Level:</td><td>
                            <asp:DropDownList ID="drpLevel" runat="server">
                                <asp:ListItem Value="1" Text="Administrator" />
                                <asp:ListItem Value="2" Text="User" Selected="True" />
                            </asp:DropDownList></td></tr>
                        <tr><td colspan="2"><asp:Literal ID="ErrorMessage" runat="server" EnableViewState="false" /></td></tr>
                        <tr><td colspan="2"><asp:CustomValidator ID="UserValidator" runat="server" ValidationGroup="CreateUserWizard1" Display="None" OnServerValidate="UserValidator_ServerValidate" /></td></tr>
                    </table>
                </ContentTemplate>
            </asp:CreateUserWizardStep>
            <asp:CompleteWizardStep ID="CompleteWizardStep1" runat="server" />
        </WizardSteps>
    </asp:CreateUserWizard>
</asp:Content>
