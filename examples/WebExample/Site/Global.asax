<%@ Application Language="C#" %>
<script runat="server">
  // The first start on an empty stand-in database creates the sample tables (and two categories).
  void Application_Start(object sender, EventArgs e)
  {
    try { new Sample.Business.CustomerPersistence().Count(); }
    catch (Exception) { new Sample.Business.SampleDatabase().Create(); }
  }
</script>
