<%@ Page Language="C#" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Security example</title></head>
<body>
  <form id="form1" runat="server">
    <asp:LoginView ID="View" runat="server">
      <AnonymousTemplate>
        <h2>Sign in</h2>
        <asp:Login ID="SignIn" runat="server" />
        <h2>Create a user</h2>
        <asp:CreateUserWizard ID="NewUser" runat="server" LoginCreatedUser="false" ContinueDestinationPageUrl="~/Default.aspx" />
      </AnonymousTemplate>
      <LoggedInTemplate>
        <p>Signed in as <asp:LoginName ID="Name" runat="server" />. <asp:LoginStatus ID="SignOut" runat="server" /></p>
      </LoggedInTemplate>
    </asp:LoginView>
  </form>
</body>
</html>
