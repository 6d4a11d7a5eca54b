<%@ Page Language="C#" %>
<html>
<head><title>Customer</title></head>
<body>
<form id="form1" runat="server">
  <h2>Customer <asp:Label ID="lblId" runat="server" /></h2>
  <table>
    <tr><td>Name</td><td><asp:TextBox ID="txtName" runat="server" /></td></tr>
    <tr><td>Email</td><td><asp:TextBox ID="txtEmail" runat="server" /></td></tr>
    <tr><td>Category</td><td><asp:DropDownList ID="ddlCategory" runat="server" />
      <td:ListValidator ID="lvCategory" runat="server" ControlToValidate="ddlCategory"
          DomainObject="Sample.Business.Category" PersistenceObject="Sample.Business.CategoryPersistence"
          Method="GetAll" DisplayMember="Name" Value="CategoryId" /></td></tr>
    <tr><td>Balance</td><td><asp:TextBox ID="txtBalance" runat="server" /></td></tr>
    <tr><td>Active</td><td><asp:CheckBox ID="chkActive" runat="server" /></td></tr>
    <tr><td>Photo</td><td><td:TDPictureBox ID="picPhoto" runat="server" ImageType="Gif" /></td></tr>
    <tr><td>Born</td><td style="position:relative;height:40px"><td:TDDateTimePicker ID="dtpBirthDate" runat="server" DisplayLongDate="false" /></td></tr>
  </table>
  <asp:Button ID="btnSave" runat="server" Text="Save" />
  <asp:Button ID="btnDelete" runat="server" Text="Delete" EditPermission="DeleteCustomer" />
  <asp:Button ID="btnNew" runat="server" Text="New" />
  <a href="CustomerList.aspx">List</a> <a href="Default.aspx">Home</a>

  <td:EditFormManager ID="CustomerEditor" runat="server"
      DomainObject="Sample.Business.Customer" PersistenceObject="Sample.Business.CustomerPersistence">
    <FieldDescriptors>
      <td:FieldDescriptor Field="CustomerId" ControlName="lblId" />
      <td:FieldDescriptor Field="Name" ControlName="txtName" />
      <td:FieldDescriptor Field="Email" ControlName="txtEmail" />
      <td:FieldDescriptor Field="CategoryId" ControlName="ddlCategory" ValidatorName="lvCategory" />
      <td:FieldDescriptor Field="Balance" ControlName="txtBalance" />
      <td:FieldDescriptor Field="Active" ControlName="chkActive" />
      <td:FieldDescriptor Field="Photo" ControlName="picPhoto" />
      <td:FieldDescriptor Field="BirthDate" ControlName="dtpBirthDate" />
    </FieldDescriptors>
    <CommandDescriptors>
      <td:EditCommandDescriptor ControlName="btnSave" OperationType="Save" TargetType="PersistenceMethod"
          PrimaryMethodDefinition="void Insert(Customer)" SecondaryMethodDefinition="void Update(Customer)">
        <ParameterDescriptors>
          <td:ParameterDescriptor Type="eDomainObject" DataType="Customer" />
        </ParameterDescriptors>
      </td:EditCommandDescriptor>
      <td:EditCommandDescriptor ControlName="btnDelete" OperationType="Delete" TargetType="PersistenceMethod"
          PrimaryMethodDefinition="void Delete(Customer)">
        <ParameterDescriptors>
          <td:ParameterDescriptor Type="eDomainObject" DataType="Customer" />
        </ParameterDescriptors>
      </td:EditCommandDescriptor>
      <td:EditCommandDescriptor ControlName="btnNew" TargetType="ClearForm" />
    </CommandDescriptors>
  </td:EditFormManager>
</form>
</body>
</html>
