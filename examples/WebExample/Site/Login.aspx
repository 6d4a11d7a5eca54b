<%@ Page Language="C#" %>
<script runat="server">
  // Demo sign-in for the authorization rules of Web.config: ?user=name signs in, no user signs out.
  void Page_Load(object sender, EventArgs e)
  {
    if (string.IsNullOrEmpty(Request["user"]))
      FormsAuthentication.SignOut();
    else
      FormsAuthentication.SetAuthCookie(Request["user"], false);
    Response.Redirect("Default.aspx", false);
  }
</script>
