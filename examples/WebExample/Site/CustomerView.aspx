<%@ Page Language="C#" %>
<html>
<head><title>Customer (read only)</title></head>
<body>
<form id="form1" runat="server">
  <h2>Customer <asp:Label ID="lblId" runat="server" /></h2>
  <p>Name: <asp:Label ID="lblName" runat="server" /></p>
  <p>Email: <asp:Label ID="lblEmail" runat="server" /></p>
  <p>Balance: <asp:Label ID="lblBalance" runat="server" /></p>
  <asp:Button ID="btnLoad" runat="server" Text="Reload" />
  <asp:Button ID="btnEdit" runat="server" Text="Edit" />
  <a href="CustomerList.aspx">List</a> <a href="Default.aspx">Home</a>

  <%-- ?prm0=Id fills lblId and runs btnLoad (InitializationDescriptor); ?Method=Get(Int32)&prm0=Id calls Get. --%>
  <td:ReadOnlyFormManager ID="CustomerViewer" runat="server"
      DomainObject="Sample.Business.Customer" PersistenceObject="Sample.Business.CustomerPersistence">
    <FieldDescriptors>
      <td:FieldDescriptor Field="CustomerId" ControlName="lblId" />
      <td:FieldDescriptor Field="Name" ControlName="lblName" />
      <td:FieldDescriptor Field="Email" ControlName="lblEmail" />
      <td:FieldDescriptor Field="Balance" ControlName="lblBalance" />
    </FieldDescriptors>
    <CommandDescriptors>
      <td:ReadOnlyCommandDescriptor ControlName="btnLoad" TargetType="PersistenceMethod"
          PrimaryMethodDefinition="void Load(Customer)">
        <ParameterDescriptors>
          <td:ParameterDescriptor Type="eCurrentObject" DataType="Customer" />
        </ParameterDescriptors>
      </td:ReadOnlyCommandDescriptor>
      <td:ReadOnlyCommandDescriptor ControlName="btnEdit" TargetType="Url" PrimaryTarget="CustomerEdit"
          AutoPopulate="True" PrimaryMethodDefinition="Customer Get(Int32)">
        <ParameterDescriptors>
          <td:ParameterDescriptor Type="eFromControl" ControlName="lblId" DataType="Int32" />
        </ParameterDescriptors>
      </td:ReadOnlyCommandDescriptor>
    </CommandDescriptors>
    <InitializationDescriptor CommandName="btnLoad">
      <ParameterDescriptors>
        <td:ParameterDescriptor ControlName="lblId" />
      </ParameterDescriptors>
    </InitializationDescriptor>
  </td:ReadOnlyFormManager>
</form>
</body>
</html>
