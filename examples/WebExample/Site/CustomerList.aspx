<%@ Page Language="C#" %>
<html>
<head><title>Customers</title></head>
<body>
<form id="form1" runat="server">
  <h2>Customers</h2>
  <asp:GridView ID="grid" runat="server" AllowSorting="true" AllowPaging="true" PageSize="3">
    <Columns>
      <asp:CommandField ShowSelectButton="true" />
      <asp:BoundField DataField="CustomerId" HeaderText="Id" SortExpression="CustomerId" />
      <asp:BoundField DataField="Name" HeaderText="Name" SortExpression="Name" />
      <asp:BoundField DataField="Email" HeaderText="Email" SortExpression="Email" />
      <asp:BoundField DataField="Balance" HeaderText="Balance" SortExpression="Balance" />
    </Columns>
  </asp:GridView>
  <asp:Button ID="btnRefresh" runat="server" Text="Refresh" />
  <asp:Button ID="btnEdit" runat="server" Text="Edit" />
  <asp:Button ID="btnView" runat="server" Text="View" />
  <asp:Button ID="btnMine" runat="server" Text="Mine" />
  <a href="CustomerEdit.aspx">New</a> <a href="Default.aspx">Home</a>

  <td:ListFormManager ID="CustomerList" runat="server" TargetGrid="grid"
      DomainObject="Sample.Business.Customer" PersistenceObject="Sample.Business.CustomerPersistence">
    <FieldDescriptors>
      <td:FieldDescriptor Field="CustomerId" ControlName="CustomerId" />
      <td:FieldDescriptor Field="Name" ControlName="Name" />
      <td:FieldDescriptor Field="Email" ControlName="Email" />
      <td:FieldDescriptor Field="Balance" ControlName="Balance" />
    </FieldDescriptors>
    <CommandDescriptors>
      <td:ListCommandDescriptor ControlName="btnRefresh" TargetType="PersistenceMethod"
          PrimaryMethodDefinition="TDBindingList<Customer> GetAll()" />
      <td:ListCommandDescriptor ControlName="btnEdit" TargetType="Url" PrimaryTarget="CustomerEdit"
          AutoPopulate="True" PrimaryMethodDefinition="Customer Get(Int32)">
        <ParameterDescriptors>
          <td:ParameterDescriptor Type="eListControl" ControlName="CustomerId" DataType="Int32" />
        </ParameterDescriptors>
      </td:ListCommandDescriptor>
      <td:ListCommandDescriptor ControlName="btnView" TargetType="Url" PrimaryTarget="CustomerView">
        <ParameterDescriptors>
          <td:ParameterDescriptor Type="eListControl" ControlName="CustomerId" DataType="Int32" />
        </ParameterDescriptors>
      </td:ListCommandDescriptor>
      <%-- Customers whose name starts with the signed-in user's name. --%>
      <td:ListCommandDescriptor ControlName="btnMine" TargetType="PersistenceMethod"
          PrimaryMethodDefinition="TDBindingList<Customer> Search(String)">
        <ParameterDescriptors>
          <td:ParameterDescriptor Type="eHardCoded" Value="$user" DataType="String" />
        </ParameterDescriptors>
      </td:ListCommandDescriptor>
    </CommandDescriptors>
    <InitializationDescriptor CommandName="btnRefresh" />
  </td:ListFormManager>
</form>
</body>
</html>
