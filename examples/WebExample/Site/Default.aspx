<%@ Page Language="C#" %>
<html>
<head><title>TierDeveloper Web controls</title></head>
<body>
  <p>User: <%= User.Identity.IsAuthenticated ? User.Identity.Name : "(anonymous)" %>
    &middot; <a href="Login.aspx?user=alice">log in as alice</a> (may delete)
    &middot; <a href="Login.aspx?user=bob">log in as bob</a>
    &middot; <a href="Login.aspx">log out</a></p>
  <ul>
    <li><a href="CustomerList.aspx">List</a> (ListFormManager: select, sort, page, Edit / View the selected row)</li>
    <li><a href="CustomerEdit.aspx">New customer</a> (EditFormManager: Save, Delete; TDDateTimePicker, TDPictureBox, ListValidator)</li>
    <li><a href="CustomerSearch.aspx">Search</a> (SearchFormManager feeding a ListFormManager)</li>
    <li><a href="CustomerReport.aspx?Method=GetAll()&amp;PersistenceObject=Sample.Business.CustomerPersistence">Report</a> (ReportFormManager)</li>
  </ul>
</body>
</html>
