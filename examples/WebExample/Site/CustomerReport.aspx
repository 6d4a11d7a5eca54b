<%@ Page Language="C#" %>
<html>
<head><title>Customer report</title></head>
<body>
<form id="form1" runat="server">
  <%-- ?Method=GetAll()&PersistenceObject=Sample.Business.CustomerPersistence runs the method and shows its rows. --%>
  <h2>Customer report</h2>
  <cr:CrystalReportSource ID="reportSource" runat="server" />
  <td:ReportFormManager ID="report" runat="server" ReportSourceID="reportSource" />
  <a href="Default.aspx">Home</a>
</form>
</body>
</html>
