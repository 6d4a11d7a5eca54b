<%@ Page Language="C#" %>
<html>
<head><title>Search customers</title></head>
<body>
<form id="form1" runat="server">
  <h2>Search customers</h2>
  Name starts with <asp:TextBox ID="txtName" runat="server" />
  <asp:Button ID="btnSearch" runat="server" Text="Search" />
  <a href="Default.aspx">Home</a>

  <td:SearchFormManager ID="CustomerFinder" runat="server"
      DomainObject="Sample.Business.Customer" PersistenceObject="Sample.Business.CustomerPersistence">
    <FieldDescriptors>
      <td:FieldDescriptor Field="Name" ControlName="txtName" />
    </FieldDescriptors>
    <CommandDescriptors>
      <td:SearchCommandDescriptor ControlName="btnSearch" TargetType="ListControl"
          PrimaryMethodDefinition="TDBindingList<Customer> Search(String)">
        <ParameterDescriptors>
          <td:ParameterDescriptor Type="eFromControl" ControlName="txtName" DataType="String" />
        </ParameterDescriptors>
        <ListControlItem DomainObject="Sample.Business.Customer"
            PersistenceObject="Sample.Business.CustomerPersistence" FormListControlID="SearchResults" />
      </td:SearchCommandDescriptor>
    </CommandDescriptors>
  </td:SearchFormManager>

  <asp:GridView ID="resultGrid" runat="server">
    <Columns>
      <asp:BoundField DataField="CustomerId" HeaderText="Id" />
      <asp:BoundField DataField="Name" HeaderText="Name" />
      <asp:BoundField DataField="Email" HeaderText="Email" />
    </Columns>
  </asp:GridView>
  <td:ListFormManager ID="SearchResults" runat="server" TargetGrid="resultGrid"
      DomainObject="Sample.Business.Customer" PersistenceObject="Sample.Business.CustomerPersistence" />
</form>
</body>
</html>
