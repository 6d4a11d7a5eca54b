/*
 * Builds the modal designer dialog that maps a domain type's properties onto columns of a
 * DataGridView on the host form, and maps command buttons or link labels onto targets. The
 * constructor loads the ListFormManager into two editing grids. In dgFields each row holds one
 * FieldDescriptor and is found again by its property name; in dgCommands each row is found by its
 * row index in CommandDescriptors. Most edits only set MarkAdded or MarkDeleted flags or reorder
 * the descriptor lists. Apply and OK then run GetTargetGrid, ValidateGrid, CreateCommands and,
 * when _controlChanged is set, UpdateControls, in that order, creating or destroying components
 * through the IDesignerHost obtained from FieldDesigner. The bLoading flag is raised around
 * programmatic row additions so the CellValueChanged handlers ignore them.
 */
using EnvDTE;

using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using System.ComponentModel;
using System.ComponentModel.Design;
using System.Reflection;

using TierDeveloper.Windows.Forms.Validators;
using TierDeveloper.Windows.Forms.Designer;
using TierDeveloper.Windows.Forms.Dialogs;
using TierDeveloper.Windows.Forms.Utility;

namespace TierDeveloper.Windows.Forms.ListForms
{
	/// <summary>
	/// BindingManager and FieldDesigner must both be set before any helper runs, because nearly
	/// every method reads them without a null check.
	/// </summary>
	public class ListFormConfiguration : BaseForm
	{
		private IContainer components;
		private Button btnCancel;
		private Button btnOk;
		private TabControl tabBinding;
		private TabPage tabFields;
		private Panel panel1;
		private TabPage tabCommands;
		private Panel panel2;
		private DataGridView dgCommands;
		private Label lblPersistenceObject;
		private Label lblDomainObject;
		private TextBox txtPersistObject;
		private TextBox txtDomainObject;
		private Button btnCmdRemove;
		private Button btnCmdAdd;
		private Button btnDomainBrowse;
		private Button btnPersistBrowse;
		private Button btnFldNConvention;
		private Button btnFldDown;
		private Button btnFldUp;
		private Button btnFldRemove;
		private Button btnFldAdd;
		private DataGridView dgFields;

		/// <summary>
		/// True if row index has changed in the grid
		/// If the row index changes, the draw order of the targetgrid columns needs to
		/// be changed
		/// </summary>
		private bool _rowIndexChanged = false;

		#region Class Members
		/// <summary>
		/// Starting name for the grid lookup in GetTargetGrid or for a new grid;
		/// PopulateTargetGridBox and cmbTargetGrid_SelectedIndexChanged overwrite it.
		/// </summary>
		private string grdName = "datagridview1";
		private ListFormManagerDesigner _fbMgrDesigner;
		private ListFormManager _fbMgr;
		/// <summary>
		/// Grid resolved by the latest GetTargetGrid call; when no grid is created or found it
		/// keeps its previous value, null at first.
		/// </summary>
		private DataGridView _grdvControl;
		/// <summary>
		/// Set by command label edits, field moves and ValidateGrid removals. Nothing in this class
		/// clears it again, so once set, UpdateControls runs on every later Apply or OK.
		/// </summary>
		private bool _controlChanged = false;
		#endregion

		/// <summary>
		/// True while the constructor fills the grids and around each programmatic Rows.Add, so the
		/// CellValueChanged handlers return early. FillExistingBinding clears it, and if that
		/// method throws it stays true.
		/// </summary>
		bool bLoading = true;

		/// <summary>
		/// Set by Apply; Cancel then reports OK because applied changes are already on the designed
		/// form.
		/// </summary>
		private bool _applied = false;
		private SplitContainer splitContainer1;
		private SplitContainer splitContainer7;
		private Label label2;
		private SplitContainer splitContainer2;
		private MWTreeView tvFields;
		private Panel panel7;
		private System.Windows.Forms.CheckBox chkShowAll;
		private ImageList images;
		private SplitContainer splitContainer8;
		private Label label1;
		private SplitContainer splitContainer3;
		private Panel panel6;
		private SplitContainer splitContainer4;
		private Panel panel8;
		private SplitContainer splitContainer9;
		private Label label3;
		private Label lblTargetGrid;
		private System.Windows.Forms.ComboBox cmbTargetGrid;
		private Panel panel3;
		private SplitContainer splitContainer5;
		private SplitContainer splitContainer6;
		private Label lblDmNamespace;
		private Label lblDomainNamespace;
		private Label lblPrNamespace;
		private Label lblPersistenceNamespace;
		private Panel panel9;
		private Panel panel4;
		private Button btnApply;
		private Panel panel5;
		private DataGridViewTextBoxColumn colProperty;
		private DataGridViewTextBoxColumn colType;
		private DataGridViewComboBoxColumn colControl;
		private DataGridViewTextBoxColumn colName1;
		private DataGridViewButtonColumn DataSource;
		private DataGridViewTextBoxColumn colName;
		private DataGridViewComboBoxColumn colCmdName;
		private DataGridViewTextBoxColumn colCmdLabel;
		private DataGridViewComboBoxColumn colCmdType;
		private DataGridViewComboBoxColumn colCmdTarget;
		private DataGridViewButtonColumn colCmdTargetProp;
		private DataGridViewButtonColumn colCmdDependent;

        public ListFormConfiguration(ListFormManager pMgr, ListFormManagerDesigner pMgrDesigner)
            : base("FormManager\\ListFormConfiguration")
        {
			// Build errors are shown in a message box instead of thrown, so the dialog still opens
			// and the calls after this block run even after a failure.
			try
			{
				InitializeComponent();
				FieldDesigner = pMgrDesigner;
				BindingManager = pMgr;
				// Returns at once when no target grid is set, leaving only the 'Create New' item
				// added in InitializeComponent.
				PopulateTargetGridBox();
				FillControls(pMgr);
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
			// Adds rows for descriptors already saved on the manager; entries whose column or
			// control is no longer on the form are dropped from the manager here.
			FillExistingBinding();
			// Runs after PopulateTargetGridBox: the combo is reset to its first item only when it
			// is still enabled, that is when no bound grid was found.
			InitializeControlComboBox();
			CenterToParent();
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// Adds bit 0x200 to the dialog's window class style, keeping every style the base
				// class set.
				cp.ClassStyle = cp.ClassStyle | 0x00000200;
				return cp;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// The container holds only the ImageList created in InitializeComponent.
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Populate target grid combo control
		/// </summary>
		private void PopulateTargetGridBox()
		{
			// Without a target grid the combo keeps just 'Create New' and stays enabled.
			if (BindingManager.TargetGrid == null)
				return;

			// Each DataGridView on the parent form is listed once by name; the one whose name
			// equals TargetGrid's name is selected and remembered in grdName.
			List<Component> lstComponents = Common.GetFormControls(BindingManager.ParentControl);
			IEnumerator ie = lstComponents.GetEnumerator();
			bool bEnable = true;
			while (ie.MoveNext())
			{
				Control c = (Control)ie.Current;
				if (c is DataGridView)
				{
					if (!cmbTargetGrid.Items.Contains(c.Name))
						cmbTargetGrid.Items.Add(c.Name);
					if (BindingManager.TargetGrid.Name == c.Name)
					{
						grdName = c.Name;
						cmbTargetGrid.SelectedIndex = cmbTargetGrid.Items.IndexOf(c.Name);
						// Once the bound grid is found the combo is disabled, so an existing
						// binding cannot be moved to another grid.
						bEnable = false;
					}
				}
			}
			cmbTargetGrid.Enabled = bEnable;
		}


		/// <summary>
		/// Fills existing fields
		/// </summary>
		private void FillExistingBinding()
		{
			try
			{
				// Iterates a copy because descriptors whose column has gone are removed from the
				// live collection inside the loop.
				ArrayList arrFields = new ArrayList(BindingManager.FieldDescriptors);
				foreach (FieldDescriptor tempFDs in arrFields)
				{
					// A descriptor survives only while TargetGrid still has a column with the name
					// of its GridCellControl.
					if (Common.GetGridControl(BindingManager.TargetGrid, tempFDs.GridCellControl.Name) == null)
						BindingManager.FieldDescriptors.Remove(tempFDs);
					else
						AddField(tempFDs);
				}
				// Same copy-then-remove pattern as for fields.
				ArrayList arrCmds = new ArrayList(BindingManager.CommandDescriptors);
				foreach (CommandDescriptor tmpCDs in arrCmds)
				{
					// A command descriptor is kept only while a control with the same name still
					// sits on the parent form.
					if (Common.GetFormControl(BindingManager.ParentControl, ((Control)tmpCDs.Control).Name) == null)
						BindingManager.CommandDescriptors.Remove(tmpCDs);
					else
						AddCommand(tmpCDs, 2);// taking two for default params of ok and apply.
				}
				// Rows are in place, so from here on user edits reach the CellValueChanged
				// handlers.
				bLoading = false;
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		///  Intializes nodes.
		/// </summary>
		private void InitializeNode()
		{
			try
			{
				// The tree is rebuilt from scratch on each call, so toggling Show All never
				// duplicates nodes.
				tvFields.Nodes.Clear();
				System.Type type = BindingManager.DomainObject;
				// Only public properties of the domain type are listed.
				PropertyInfo[] properties = type.GetProperties();

				foreach (PropertyInfo property in properties)
				{
					System.Windows.Forms.TreeNode node = new System.Windows.Forms.TreeNode(property.Name);

					Type actType;
					// Nullable<T> is unwrapped first, so a DateTime? property gets the same icon
					// as DateTime.
					if (property.PropertyType.IsGenericType && property.PropertyType.GetGenericTypeDefinition() == typeof(System.Nullable<>))
						actType = Nullable.GetUnderlyingType(property.PropertyType);
					else
						actType = property.PropertyType;

					// Icon indices follow the ImageList keys set in InitializeComponent: 0 text, 1
					// checkbox, 2 date time, 3 photo, 4 detail source, 5 list source.
					if (actType == typeof(System.Boolean))
					{
						node.ImageIndex = 1;
						node.SelectedImageIndex = 1;
					}
					else if (actType == typeof(System.Byte[]))
					{
						node.ImageIndex = 3;
						node.SelectedImageIndex = 3;
					}
					else if (actType == typeof(System.DateTime))
					{
						node.ImageIndex = 2;
						node.SelectedImageIndex = 2;
					}
					else if (Common.IsGenericBindingList(actType))
					{
						node.ImageIndex = 5;
						node.SelectedImageIndex = 5;
					}
					else if (BindingManager.DomainObject.Assembly.GetType(actType.ToString()) != null)
					{
						node.ImageIndex = 4;
						node.SelectedImageIndex = 4;
					}
					else
					{
						node.ImageIndex = 0;
						node.SelectedImageIndex = 0;
					}

					if (chkShowAll.Checked)
						tvFields.Nodes.Add(node);
					else
						if (!Common.IsGenericBindingList(actType) && property.Name != "IsNew" && property.Name != "Dirty" && property.Name != "Item" && property.Name != "Fields")
						tvFields.Nodes.Add(node);
				}
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		///  Creates DataGridView control.
		/// </summary>
		/// <param name="pHost">IDesignerHost.</param>
		/// <param name="strGridViewName">String</param>
		/// <returns>DataGridView</returns>
		private DataGridView GetGridView(IDesignerHost pHost, string strGridViewName)
		{
			DataGridView dgv = (DataGridView)pHost.CreateComponent(typeof(DataGridView), "dataGridView1");
			return dgv;
		}

		private object CreateDataGridView(IDesignerHost host, System.Type typ, string gridName)
		{
			try
			{
				// Used for both grids and grid columns; typ decides which component is created and
				// gridName is only the first name tried.
				return host.CreateComponent(typ, gridName);
			}
			catch (ArgumentException)
			{
				try
				{
					// On a name clash, increments the last character as a digit. For example,
					// "grid3" is retried as "grid4". A non-digit ending appends "1" instead. The
					// method recurses until CreateComponent accepts a name.
					string str = gridName.Substring(gridName.Length - 1, 1);
					int number = Convert.ToInt32(str);
					number++;
					// Only the last character counts, so on repeated clashes 'grid9' becomes
					// 'grid10' and then 'grid11', because the final 0 is incremented.
					gridName = gridName.Substring(0, gridName.Length - 1) + number.ToString();
				}
				catch (FormatException)
				{
					gridName = gridName + "1";
				}
				return CreateDataGridView(host, typ, gridName);
			}
		}
		/// <summary>
		///  Gets already existing DataGridView control or creates a new one (DataGridView)
		///  If the DataGridView control had to be created, all the previously defined fields
		///  get added to it.
		/// </summary>
		/// <returns>DataGridView</returns>
		private DataGridView GetTargetGrid()
		{
			// Every column created or destroyed below goes through this designer host.
			IDesignerHost host = (IDesignerHost)FieldDesigner.GetService(typeof(IDesignerHost));

			// 'Create New' makes a grid only when at least one field is not marked deleted;
			// otherwise _grdvControl keeps its earlier value.
			if (cmbTargetGrid.SelectedItem.ToString() == "Create New")
			{
				if (HasVisibleFieldDescriptors())
				{
					// The grid may be created under an incremented name when grdName is taken.
					_grdvControl = (DataGridView)CreateDataGridView(host, typeof(DataGridView), grdName);
					_grdvControl.AllowUserToOrderColumns = true;
					BindingManager.ParentControl.Controls.Add(_grdvControl);
				}
			}
			else
			{
				// Reuses the form grid whose name equals grdName, which follows the combo
				// selection.
				List<Component> lstComponents = Common.GetFormControls(BindingManager.ParentControl);
				IEnumerator ie = (IEnumerator)lstComponents.GetEnumerator();
				{
					while (ie.MoveNext())
					{
						Control c = (Control)ie.Current;
						if (c is DataGridView && (c.Name == grdName))
						{
							_grdvControl = (DataGridView)c;
							break;
						}
					}
				}
			}
			try
			{
				// New, undeleted descriptors become sited columns; AddGridViewColumn clears
				// MarkAdded so a second Apply does not add them again.
				using (IEnumerator<FieldDescriptor> ie = (IEnumerator<FieldDescriptor>)BindingManager.FieldDescriptors.GetEnumerator())
				{
					while (ie.MoveNext())
					{
						FieldDescriptor tempFDs = (FieldDescriptor)ie.Current;
						if (tempFDs.MarkAdded && !tempFDs.MarkDeleted)
							AddGridViewColumn(tempFDs, _grdvControl, host);
					}
				}

				// Deleted descriptors are removed only after the additions, walking backwards
				// because RemoveFieldDescriptor shrinks the list being indexed.
				for (int i = BindingManager.FieldDescriptors.Count - 1; i >= 0; i--)
				{
					FieldDescriptor tempFDs = BindingManager.FieldDescriptors[i];
					if (tempFDs.MarkDeleted)
						RemoveFieldDescriptor(tempFDs);
				}

				//Sets the DataGridView to draw the collumn in the same order in which FieldDescriptors has been sorted
				for (int i = BindingManager.FieldDescriptors.Count - 1; i >= 0; i--)
				{
					FieldDescriptor tempFDs = BindingManager.FieldDescriptors[i];
					// Compares each column's Index with its descriptor's position and moves it
					// when they differ. With descriptors [A, B] and columns [B, A], i = 1 finds B
					// at 0, so B is removed and inserted at 1, giving [A, B]. Any exception in
					// this block is shown and the grid is still stored below.
					int DisPlayIndex = _grdvControl.Columns[tempFDs.GridCellControl.Name].Index;
					if (DisPlayIndex != i)
					{
						DataGridViewColumn dgvColumn = _grdvControl.Columns[tempFDs.GridCellControl.Name];
						_grdvControl.Columns.Remove(dgvColumn);
						dgvColumn.DisplayIndex = i;
						_grdvControl.Columns.Insert(i, dgvColumn);
					}
				}
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}

			// Stores the resolved grid and refreshes the combo. PopulateTargetGridBox adds only
			// grids that are not listed yet.
			BindingManager.TargetGrid = _grdvControl;
			PopulateTargetGridBox();
			return _grdvControl;
		}

		/// <summary>
		/// An empty list, or one where every descriptor is marked deleted, gives false, so no new
		/// grid is created for an empty mapping.
		/// </summary>
		private bool HasVisibleFieldDescriptors()
		{
			for (int i = 0; i < BindingManager.FieldDescriptors.Count; i++)
			{
				if (!BindingManager.FieldDescriptors[i].MarkDeleted)
					return true;
			}
			return false;
		}

		/// <summary>
		///  Creates Commands that are defined in the binding manager.
		/// </summary>
		private void CreateCommands()
		{
            IDesignerHost host = (IDesignerHost)FieldDesigner.GetService(typeof(IDesignerHost));
			try
			{
                // Only commands added in this session and not deleted get a new control; commands
                // bound to an existing control have MarkAdded false and are skipped.
                IEnumerator ie = (IEnumerator)BindingManager.CommandDescriptors.GetEnumerator();
				while (ie.MoveNext())
				{
					CommandDescriptor tmpCDs = (CommandDescriptor)ie.Current;
					if (tmpCDs.MarkAdded && !tmpCDs.MarkDeleted)
						AddCommandControl(tmpCDs, host);
				}

				// Deleted commands leave the manager list only here, walking backwards since items
				// are removed by index; this method does not remove their controls from the form.
				for (int i = BindingManager.CommandDescriptors.Count - 1; i >= 0; i--)
				{
					CommandDescriptor tmpCDs = BindingManager.CommandDescriptors[i];
					if (tmpCDs.MarkDeleted)
						BindingManager.CommandDescriptors.Remove(tmpCDs);
				}
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		/// Creates a DataGridColumn Based on the Type of the column
		/// </summary>
		/// <param name="typCtrl">Type of the DataGrid control</param>
		/// <returns></returns>
		private DataGridViewColumn GetDataGridViewColumn(System.Type typCtrl)
		{
			DataGridViewColumn dgvColumn;
			// Matches on the full type name; any unlisted type falls back to a text box column.
			switch (typCtrl.FullName)
			{
				case "System.Windows.Forms.DataGridViewTextBoxColumn":
					dgvColumn = new DataGridViewTextBoxColumn();
					break;

				case "System.Windows.Forms.DataGridViewComboBoxColumn":
					dgvColumn = new DataGridViewComboBoxColumn();
					break;

				default:
					dgvColumn = new DataGridViewTextBoxColumn();
					break;
			}
			return dgvColumn;
		}
		/// <summary>
		///  Creates Column style and adds it to a datagridviewcontrol
		/// </summary>
		/// <param name="fDesc">FieldDescriptor</param>
		/// <param name="dgv">DatagridControl</param>
		/// <param name="host">IDesignerHost</param>
		private void AddGridViewColumn(FieldDescriptor fDesc, DataGridView dgv, IDesignerHost host)
		{
			// The name from Common.NameOfControl is stored on the descriptor before creation;
			// CreateDataGridView may still give the column an incremented name when that one is
			// taken.
			fDesc.ControlName = Common.NameOfControl(fDesc.Field, fDesc.ControlType, BindingManager);
			DataGridViewColumn dgvColumn = (DataGridViewColumn)CreateDataGridView(host, fDesc.ControlType, fDesc.ControlName);
			fDesc.GridCellControl = dgvColumn;
			// DataPropertyName ties the column to the domain property, and HeaderText comes from
			// DisplayName, which the Header Text cell edits.
			dgvColumn.DataPropertyName = fDesc.Field;
			dgvColumn.HeaderText = fDesc.DisplayName;
			dgv.Columns.Add(dgvColumn);
			// Clearing MarkAdded keeps GetTargetGrid from adding this column again on a later
			// Apply.
			fDesc.MarkAdded = false;
		}

		/// <summary>
		/// Adds a Grid View column into the existing ListGridView Control
		/// </summary>
		/// <param name="fDesc">FieldDescriptor</param>
		/// <param name="displayIndex">Display Index</param>
		/// <param name="dgv">Target ListGridView</param>
		/// <param name="host">Designer Host</param>
		private void AddGridViewColumn(FieldDescriptor fDesc, int displayIndex, DataGridView dgv, IDesignerHost host)
		{
			// Unlike the overload above, this calls CreateComponent directly with no renaming
			// retry, and the header uses the field name rather than DisplayName.
			fDesc.ControlName = Common.NameOfControl(fDesc.Field, fDesc.ControlType, BindingManager);
			DataGridViewColumn dgvColumn = (DataGridViewColumn)host.CreateComponent(fDesc.ControlType, fDesc.ControlName);
			fDesc.GridCellControl = dgvColumn;
			dgvColumn.DataPropertyName = fDesc.Field;
			dgvColumn.DisplayIndex = displayIndex;
			dgvColumn.HeaderText = fDesc.Field;
			dgv.Columns.Add(dgvColumn);
			fDesc.MarkAdded = false;
		}

		/// <summary>
		///  Adds the commands defined in Binding manager to the Form.
		/// </summary>
		/// <param name="pCDs">CommandDescriptor</param>
		/// <param name="pHost">IDesignerHost</param>
		private void AddCommandControl(CommandDescriptor pCDs, IDesignerHost pHost)
		{
			try
			{
				// The control name is derived from the command label and control type and saved on
				// the descriptor.
				string szControlName = Common.NameOfControl(pCDs.DisplayName, pCDs.ControlType, BindingManager);
				pCDs.ControlName = szControlName;
				System.Windows.Forms.Control newControl = (System.Windows.Forms.Control)pHost.CreateComponent(pCDs.ControlType, pCDs.ControlName);
				System.Drawing.Point cmdPoint;
				// GetCommandPosition supplies the location through its out parameter before the
				// control is added to the parent form.
				Common.GetCommandPosition(BindingManager.ParentControl, out cmdPoint);
				newControl.Location = cmdPoint;
				newControl.BringToFront();
				pCDs.Control = newControl;
				pCDs.MarkAdded = false;
				// The control's text is the label from the Control Label column.
				newControl.Text = pCDs.DisplayName;

				BindingManager.ParentControl.Controls.Add(newControl);
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		///  Initializes all the combo controls with proper collections.
		/// </summary>
		private void InitializeControlComboBox()
		{
			try
			{
				// An enabled combo means no bound grid was found, so index 0, the 'Create New'
				// item, is selected; this raises SelectedIndexChanged, which resets grdName.
				if (cmbTargetGrid.Enabled)
					cmbTargetGrid.SelectedIndex = 0;

				colCmdName.Items.Clear();
				// 'CreateNew' is the first Control Name choice and means a control will be
				// generated; the other items are form control names filled in by
				// Common.ComboBoxFillControls.
				colCmdName.Items.Add("CreateNew");
				Common.ComboBoxFillControls(colCmdName, BindingManager.ParentControl, true);

				colCmdTarget.Items.Clear();
				// Replaces the Target items set in InitializeComponent: the persistence type's
				// short name when one is set, then the two fixed texts that AddCommand and
				// dgCommands_CellValueChanged compare against.
				if (BindingManager.PersistenceObject != null)
					colCmdTarget.Items.Add(BindingManager.PersistenceObject.Name);

				colCmdTarget.Items.Add("Form");
				colCmdTarget.Items.Add("Clear Form Command");
			}
			catch (Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		///  Fills all the control showing proper values of class & dll and namespaces.
		/// </summary>
		/// <param name="pMgr"></param>
		private void FillControls(ListFormManager pMgr)
		{
			// The text boxes and labels stay empty when the domain or persistence type is not set.
			string szDmObject = "";
			string szDmNamespace = "";
			string szPrObject = "";
			string szPrNamespace = "";

			if (pMgr.DomainObject != null)
			{
				// ToString gives the full type name, which is split at its last dot; the field
				// tree is rebuilt only when a domain type exists.
				ObjectNamespaceSepration(pMgr.DomainObject.ToString(), out szDmObject, out szDmNamespace);
				InitializeNode();
			}
			if (pMgr.PersistenceObject != null)
				ObjectNamespaceSepration(pMgr.PersistenceObject.ToString(), out szPrObject, out szPrNamespace);

			txtDomainObject.Text = szDmObject;
			txtPersistObject.Text = szPrObject;
			lblDmNamespace.Text = szDmNamespace;
			lblPrNamespace.Text = szPrNamespace;
		}

		/// <summary>
		///  Returns PropertyDescriptor
		/// </summary>
		/// <param name="sName"></param>
		/// <returns></returns>
		private PropertyDescriptor GetPropertyDescriptor(string sName)
		{
			try
			{
				System.Type typLc = BindingManager.DomainObject;
				// Uses TypeDescriptor and an exact-case Find; a missing property returns null, and
				// a failing lookup, such as with no domain type, shows the message and also
				// returns null.
				PropertyDescriptorCollection colDescriptor = TypeDescriptor.GetProperties(typLc);
				return colDescriptor.Find(sName, false);
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
			return null;
		}

		/// <summary>
		///  Adds field to the list.
		/// </summary>
		/// <param name="szName"></param>
		private void AddField(string szName)
		{
			PropertyDescriptor pdsLc = GetPropertyDescriptor(szName);
			// If the domain type has no such property, nothing is added.
			if (pdsLc == null)
				return;

			// An existing live descriptor is rejected as a duplicate, a deleted one is revived and
			// reused, and otherwise a new descriptor is created and flagged as added.
			FieldDescriptor fdsLc = Common.GetFieldDescriptorByFieldName(BindingManager.FieldDescriptors, szName);
			if (fdsLc != null)
			{
				if (!fdsLc.MarkDeleted)
				{
					MessageBox.Show("ListFormManager cannot have duplicate fields. You are adding field : \" " + szName + " \" which is already present.");
					return;
				}
				else
					fdsLc.MarkDeleted = false;
			}
			else
			{
				fdsLc = new FieldDescriptor();
				fdsLc.MarkAdded = true;
				BindingManager.FieldDescriptors.Add(fdsLc);
			}

			// Cells follow the dgFields columns: property, short type name, column type, header
			// text, and the Data Source button caption.
			string[] szParams = new string[] { pdsLc.Name, pdsLc.PropertyType.Name, "TextBoxColumn", pdsLc.Name, "..." };
			// Mono raises CellValueChanged while Rows.Add fills the new row; the handlers skip it.
			bool loading = bLoading;
			bLoading = true;
			dgFields.Rows.Add(szParams);
			bLoading = loading;
			// Scrolls to and selects the new last row; its Tag points at the descriptor.
			dgFields.FirstDisplayedScrollingRowIndex = dgFields.RowCount - 1;
			dgFields.Rows[dgFields.RowCount - 1].Selected = true;
			dgFields.Rows[dgFields.RowCount - 1].Tag = fdsLc;

			// The Data Source button stays read-only until the column type becomes ComboBoxColumn.
			dgFields.Rows[dgFields.RowCount - 1].Cells[4].ReadOnly = true;
			try
			{
				// Even a revived descriptor gets its DisplayName and Field reset to the property
				// name and its column type set back to text box.
				fdsLc.DisplayName = szName;
				fdsLc.Field = szName;
				fdsLc.ControlType = typeof(DataGridViewTextBoxColumn);
				// After Rows.Add there is at least one row, so Remove is enabled; Up and Down need
				// two rows.
				if (dgFields.Rows.Count > 0)
					btnFldRemove.Enabled = true;
				else
					btnFldRemove.Enabled = false;

				if (dgFields.Rows.Count > 1)
					btnFldUp.Enabled = btnFldDown.Enabled = true;
				else
					btnFldUp.Enabled = btnFldDown.Enabled = false;
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		///  Adds field into the list.
		/// </summary>
		/// <param name="pFDs"></param>
		private void AddField(FieldDescriptor pFDs)
		{
			string szType, szHText;
			// Used for descriptors loaded from the manager; the field must still exist on the
			// domain type, because pdsLc is used directly below.
			PropertyDescriptor pdsLc = GetPropertyDescriptor(pFDs.Field);

			// An empty header on the existing column falls back to the property name.
			if (pFDs.GridCellControl.HeaderText == "")
				szHText = pdsLc.Name;
			else
				szHText = pFDs.GridCellControl.HeaderText;

			if (pFDs.GridCellControl.GetType().Name != null)
			{
				// Maps the column's class name to the Column Type item text, so
				// DataGridViewComboBoxColumn shows as ComboBoxColumn.
				szType = GetStringValue(pFDs.GridCellControl.GetType().Name.ToString());
			}
			else
			{
				szType = "TextBoxColumn";
				pFDs.ControlType = typeof(DataGridViewTextBoxColumn);
			}

			// Loaded descriptors already have a column, so they are not flagged for creation.
			pFDs.MarkAdded = false;
			// The Data Type cell shows the full type name here, such as System.Int32, whereas
			// fields added from the tree show Int32.
			string[] szParams = new string[] { pdsLc.Name, pdsLc.PropertyType.ToString(), szType, szHText, "..." }; // five columns: Mono refuses values beyond them
			bool loading = bLoading;
			bLoading = true;
			dgFields.Rows.Add(szParams);
			bLoading = loading;
			// Column Type is locked for loaded fields, so an existing column cannot switch type
			// from this grid.
			dgFields.Rows[dgFields.Rows.Count - 1].Cells[2].ReadOnly = true;
			dgFields.Rows[dgFields.Rows.Count - 1].Tag = pFDs;
		}

		/// <summary>
		///  Adds command.
		/// </summary>
		/// <param name="pCDs"></param>
		/// <param name="szNoOfParam"></param>
		private void AddCommand(CommandDescriptor pCDs, int szNoOfParam)
		{
			string szTarget;

			// Anything that is neither Form nor ClearForm is shown as the persistence object's
			// name, or with no target when PersistenceObject is not set.
			if (pCDs.TargetType == eTargetType.Form)
				szTarget = "Form";
			else if (pCDs.TargetType == eTargetType.ClearForm)
				szTarget = "Clear Form Command";
			else if (BindingManager.PersistenceObject != null)
				szTarget = BindingManager.PersistenceObject.Name;
			else
				szTarget = null;

			// Label and control type are read back from the live control so the row matches what
			// the form shows.
			pCDs.DisplayName = ((Control)pCDs.Control).Text;
			pCDs.ControlType = pCDs.Control.GetType();

			string[] szParams = new string[] { ((Control)pCDs.Control).Name.ToString(),  // First column for button name
																						((Control)pCDs.Control).Text.ToString(),  //SecondCoulmn for Text displayed on the button
																						pCDs.Control.GetType().Name.ToString(), // CommnadType
																						szTarget
			};
			bool loading = bLoading;
			bLoading = true;
			dgCommands.Rows.Add(szParams);
			bLoading = loading;

			// Adding Tool tip for button "Property Editor" and "Dependand Commands"
			if (dgCommands.Rows.Count > 0)
			{
				dgCommands.Rows[dgCommands.Rows.Count - 1].Cells[4].ToolTipText = "Property Editor";
				dgCommands.Rows[dgCommands.Rows.Count - 1].Cells[5].ToolTipText = "Dependent Commands";
			}

			// Control Type is locked because the row is bound to an existing control.
			dgCommands.Rows[dgCommands.Rows.Count - 1].Cells[2].ReadOnly = true;
		}

		/// <summary>
		///  Adds command.
		/// </summary>
		private void AddCommand()
		{
			try
			{
				// The default label is 'command' plus the current descriptor count, so with three
				// descriptors the row is labelled command3; descriptors marked deleted but not yet
				// flushed still count.
				string szBaseName = "command";
				int iNoOfControl = BindingManager.CommandDescriptors.Count;
				string szControlName = szBaseName + iNoOfControl.ToString();
				string szTarget = "Form";
				// The target defaults to the persistence type when one exists, else to Form, and
				// TargetType below follows the same choice.
				if (BindingManager.PersistenceObject != null)
					szTarget = BindingManager.PersistenceObject.Name;

				string[] szParams = new string[] {	"CreateNew", 
																						szControlName, 
																						"Button", 
																						szTarget, 
																						"", // Not Required Third Paranmeter
                                                                                        "",// Blank This column id for the dependent param
			};
				bool loading = bLoading;
				bLoading = true;
				dgCommands.Rows.Add(szParams);
				bLoading = loading;

				// Adding Tool tip for button "Property Editor" and "Dependand Commands"
				if (dgCommands.Rows.Count > 0)
				{
					dgCommands.Rows[dgCommands.Rows.Count - 1].Cells[4].ToolTipText = "Property Editor";
					dgCommands.Rows[dgCommands.Rows.Count - 1].Cells[5].ToolTipText = "Dependent Commands";
				}

				// The descriptor is appended just as the row was, keeping grid and list in the
				// same order; command lookups elsewhere pass a row index to
				// GetComandDescriptorAtIndex.
				CommandDescriptor cmdtmpDesc = new ListCommandDescriptor(BindingManager);
				// ControlName 'CreateNew' plus MarkAdded makes CreateCommands generate a control
				// for this command.
				cmdtmpDesc.ControlName = "CreateNew";
				cmdtmpDesc.DisplayName = szControlName;
				if (szTarget == "Form")
					cmdtmpDesc.TargetType = eTargetType.Form;
				else
					cmdtmpDesc.TargetType = eTargetType.PersistenceMethod;
				cmdtmpDesc.ControlType = typeof(Button);
				// PrimaryTarget stays empty until the property editor fills it.
				cmdtmpDesc.PrimaryTarget = "";
				cmdtmpDesc.MarkAdded = true;
				BindingManager.CommandDescriptors.Add(cmdtmpDesc);
				dgCommands.FirstDisplayedScrollingRowIndex = dgCommands.RowCount - 1;
				dgCommands.Rows[dgCommands.RowCount - 1].Selected = true;
				if (dgCommands.Rows.Count > 0)
					btnCmdRemove.Enabled = true;
				else
					btnCmdRemove.Enabled = false;
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		///  Removes command.
		/// </summary>
		private void RemoveCommand()
		{
			try
			{
				// The descriptor is looked up by the current row before the row is removed; unlike
				// btnCmdRemove_Click, it then leaves the list at once instead of being marked.
				CommandDescriptor cDesc = Common.GetComandDescriptorAtIndex(dgCommands.CurrentCell.RowIndex, BindingManager.CommandDescriptors);
				dgCommands.Rows.Remove(dgCommands.SelectedRows[0]);
				BindingManager.CommandDescriptors.Remove(cDesc);
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		/// CommandDescriptor
		/// </summary>
		/// <returns></returns>
		private CommandDescriptor GetCommandDescriptor()
		{
			return Common.GetComandDescriptorAtIndex(dgCommands.CurrentCell.RowIndex, BindingManager.CommandDescriptors);
		}

		/// <summary>
		///  Removes the field from the Target grid and Desginer .
		/// </summary>
		/// <param name="sName"></param>
		private void RemoveFieldDescriptor(string sName)
		{
			// Finds the descriptor by name and removes it from both the grid and the manager.
			FieldDescriptor fDesc = BindingManager.FieldDescriptors.Get(sName);
			RemoveFieldDescriptor(fDesc);
		}

		private void RemoveFieldDescriptor(FieldDescriptor fDesc)
		{
			// Without a target grid only the descriptor is dropped; otherwise its column is taken
			// off the grid and destroyed through the designer host so it also leaves the designed
			// form.
			if (BindingManager.TargetGrid != null)
			{
                IDesignerHost host = (IDesignerHost)FieldDesigner.GetService(typeof(IDesignerHost));
				if (fDesc.GridCellControl != null)
				{
					BindingManager.TargetGrid.Columns.Remove(fDesc.GridCellControl);
					host.DestroyComponent(fDesc.GridCellControl);
				}
			}
			BindingManager.FieldDescriptors.Remove(fDesc);
		}
		#region Attribute converters

		private string GetStringValue(string szName)
		{
			// Maps a column class name to the Column Type item text; any unlisted name gives
			// TextBoxColumn.
			switch (szName)
			{
				case "DataGridViewTextBoxColumn":
					return "TextBoxColumn";

				case "DataGridViewButtonColumn":
					return "ButtonCell";

				case "DataGridViewCheckBoxCell":
					return "CheckBoxCell";

				case "DataGridViewComboBoxColumn":
					return "ComboBoxColumn";

				case "DataGridViewImageColumn":
					return "ImageCell";

				case "DataGridViewLinkColumn":
					return "LinkCell";

				default:
					return "TextBoxColumn";
			}
		}

		private System.Type GetCellType(string szName)
		{
			// Accepts either the item text or the class name; unknown text returns null.
			switch (szName)
			{
				case "TextBoxColumn":
				case "DataGridViewTextBoxColumn":
					return typeof(DataGridViewTextBoxColumn);

				case "ButtonCell":
				case "DataGridViewButtonColumn":
					return typeof(DataGridViewButtonColumn);

				case "CheckBoxCell":
				case "DataGridViewCheckBoxCell":
					return typeof(DataGridViewCheckBoxCell);

				case "ComboBoxColumn":
				case "DataGridViewComboBoxColumn":
					return typeof(DataGridViewComboBoxColumn);

				case "ImageCell":
				case "DataGridViewImageColumn":
					return typeof(DataGridViewImageColumn);

				case "LinkCell":
				case "DataGridViewLinkColumn":
					return typeof(DataGridViewLinkColumn);

				default:
					return null;
			}
		}

		/// <summary>
		/// Converts from string to the respective Type
		/// </summary>
		/// <param name="szName">Name of the type</param>
		/// <returns>Type</returns>
		private System.Type GetControlType(string szName)
		{
			// Maps the Control Type combo text to a control type; any other text gives null.
			switch (szName)
			{
				case "TextBox":
					return typeof(TextBox);
				case "ComboBox":
					return typeof(System.Windows.Forms.ComboBox);
				case "Label":
					return typeof(Label);
				case "LinkLabel":
					return typeof(LinkLabel);
				case "Button":
					return typeof(Button);
				default:
					return null;
			}
		}


		#endregion

		/// <summary>
		/// Separates Object name from its namespaces
		/// </summary>
		/// <param name="szFullName">Name which will be separated.</param>
		/// <param name="szObjectName">Object name will be returned.</param>
		/// <param name="szNamespace">Namespace name will be returned.</param>
		private void ObjectNamespaceSepration(string szFullName, out string szObjectName, out string szNamespace)
		{
			// Splits at the last dot, so 'A.B.Customer' gives object 'Customer' and namespace
			// 'A.B'. The name must contain a dot: with none, LastIndexOf returns -1 and
			// Substring(0, -1) throws.
			szObjectName = szFullName.Substring(szFullName.LastIndexOf('.') + 1);
			szNamespace = szFullName.Substring(0, szFullName.LastIndexOf('.'));
		}

		#region UI Events

		/// <summary>
		///  Sets the validator for the current row selected in the field grid
		/// </summary>
		private void SetValidator(FieldDescriptor fDs)
		{
            // A ListValidator is created through the designer host once per descriptor and reused
            // on later type changes; it is bound to the descriptor's Control when one is set.
            IDesignerHost host = (IDesignerHost)FieldDesigner.GetService(typeof(IDesignerHost));
			string szConvention = dgFields.SelectedRows[0].Cells[4].Value.ToString();
			if (fDs.Validator == null)
			{
				Component comp = (System.ComponentModel.Component)host.CreateComponent(typeof(ListValidator));
				fDs.Validator = (BaseValidator)comp;
				fDs.Validator.ErrorMessage = "Invalide list.";
			}
			if (fDs.Control != null)
			{
				fDs.Validator.ControlToValidate = fDs.Control;
			}
		}

		/// <summary>
		///  Moves row from upper to lower position.
		/// </summary>
		/// <param name="pIndex"></param>
		private void MoveRow(int pIndex)
		{
			// The same row object is removed and reinserted at pIndex; the caller moves the
			// matching descriptor.
			DataGridViewRow dcRow = new DataGridViewRow();
			dcRow = dgFields.SelectedRows[0];
			dgFields.Rows.Remove(dcRow);
			dgFields.Rows.Insert(pIndex, dcRow);
			// Clears the old selection so only the moved row stays selected, with its first cell
			// current.
			dgFields.CurrentCell.Selected = false;
			dcRow.Selected = false;
			dgFields.Rows[pIndex].Selected = true;
			dgFields.Rows[pIndex].Cells[0].Selected = true;
		}
		#endregion

		#region Load Dialogs (Set Target , Params & Dependent)
		/// <summary>
		///  Sets the target for the commands.
		/// </summary>
		/// <param name="pCDs"></param>
		private void SetTargetProperties(CommandDescriptor pCDs)
		{
			try
			{
				// Form targets edit a FormTargetItem whose values are copied back only on OK;
				// Cancel leaves the descriptor unchanged.
				if (pCDs.TargetType == eTargetType.Form)
				{
					FormTargetItem oTItem = new FormTargetItem();
					oTItem.FormControl = BindingManager;
					oTItem.CommandDescriptor = pCDs;
					oTItem.ParameterDescriptors = pCDs.ParameterDescriptors;
					oTItem.TargetMethod = pCDs.PrimaryMethodDefinition;
					oTItem.AutoPopulate = pCDs.AutoPopulate;
					oTItem.TargetName = pCDs.PrimaryTarget;
					Targets.TargetList = DTEManager.GetForms(); // Populates forms which are currently opened in visual studio environment
					if (pCDs.TargetFormPersistence != null)
						oTItem.PersistenceObjectType = pCDs.TargetFormPersistence;

					using (PropertyEditor oDialog = new PropertyEditor(oTItem))
					{
						DialogResult dr = oDialog.ShowDialog(this);
						if (dr == DialogResult.OK)
						{
							pCDs.ParameterDescriptors = oTItem.ParameterDescriptors;
							pCDs.AutoPopulate = oTItem.AutoPopulate;
							pCDs.PrimaryMethodDefinition = oTItem.TargetMethod;
                            pCDs.TargetFormPersistence = oTItem.PersistenceObjectType;
                            pCDs.PrimaryTarget = oTItem.TargetName;
						}
					}
				}
				// If the command is a persistance object command. Meaning its gonna call a method on 
				// BindingSource.
				else if (pCDs.TargetType == eTargetType.PersistenceMethod)
				{
					// Persistence targets list methods of the persistence type from
					// Common.GetGenericCollectionMethods; only OK with a non-null method replaces
					// PrimaryMethodDefinition.
					TargetItemForListControl oTItem = new TargetItemForListControl();
					oTItem.FormControl = BindingManager;
					oTItem.CommandDescriptor = pCDs;
					oTItem.PrimaryMethodParameters = pCDs.ParameterDescriptors;
					Targets.TargetList = Common.GetGenericCollectionMethods(BindingManager.PersistenceObject, true);
					oTItem.PrimaryMethod = pCDs.PrimaryMethodDefinition;
					using (PropertyEditor oDialog = new PropertyEditor(oTItem))
					{
						DialogResult dr = oDialog.ShowDialog(this);
						if ((dr == DialogResult.OK) && (oTItem.PrimaryMethod != null))
						{
							if (pCDs.PrimaryMethodDefinition != oTItem.PrimaryMethod)
							{
								pCDs.PrimaryMethodDefinition = oTItem.PrimaryMethod;
							}
						}
					}
				}
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		/// Sets parameter.
		/// </summary>
		/// <param name="pCDs"></param>
		private void SetParametersConfiguration(CommandDescriptor pCDs)
		{
			try
			{
                using (ParameterConfiguration frmCfg = new ParameterConfiguration(BindingManager.ParentControl))
				{
					frmCfg.SelectedObject = BindingManager.DomainObject;
					// The selected command row's Target and Control Name cells must hold values,
					// since ToString is called on both.
					frmCfg.SelectedTarget = dgCommands.SelectedRows[0].Cells[3].Value.ToString();
					frmCfg.SelectedCommand = dgCommands.SelectedRows[0].Cells[0].Value.ToString();
					frmCfg._parameterDescriptors = pCDs.ParameterDescriptors;
					// For persistence methods the text from the first space on is passed, keeping
					// the space, so 'void Save(x)' becomes ' Save(x)'; a definition with no space
					// makes IndexOf return -1 and Substring throw.
					if (pCDs.TargetType == eTargetType.PersistenceMethod)
						frmCfg.MethodDefinition = pCDs.PrimaryMethodDefinition.Substring((pCDs.PrimaryMethodDefinition.IndexOf(' ')));
					else
						frmCfg.MethodDefinition = pCDs.PrimaryTarget;
					DialogResult dr = frmCfg.ShowDialog(this);
					if (dr == DialogResult.OK)
					{
						// Parameters are copied back only on OK.
						pCDs.ParameterDescriptors = frmCfg._parameterDescriptors;
					}
				}
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}

		/// <summary>
		///  Sets the command's dependant commands.
		/// </summary>
		/// <param name="pCDs"></param>
		private void SetDependentConfiguration(CommandDescriptor pCDs)
		{
			try
			{
				using (DependentsConfiguration frmCfg = new DependentsConfiguration(BindingManager.ParentControl, typeof(ListCommandDescriptor), pCDs))
				{
					// Dependent commands are handed to the dialog and replaced only on OK.
					frmCfg._dependentCommandDescriptors = pCDs.DependentCommandDescriptors;
					DialogResult dr = frmCfg.ShowDialog(this);
					if (dr == DialogResult.OK)
					{
						pCDs.DependentCommandDescriptors = frmCfg._dependentCommandDescriptors;
					}
				}
			}
			catch (System.Exception e)
			{
				MessageBox.Show(e.Message);
			}
		}
		#endregion
		#region Code Buffer Event Handlers

		/// <summary>
		/// Updates the UI depending upon the modification in the commands
		/// Mostly Called from when clicking the Apply or Ok button of the config dialog
		/// </summary>
		private void UpdateControls()
		{
			// Change the text property of buttons and linklabels of the commands
			foreach (CommandDescriptor command in BindingManager.CommandDescriptors)
			{
				// Every command's control text is overwritten with its DisplayName; a LinkLabel is
				// chosen by ControlType, and any other control is cast to Button.
				if (command.ControlType == typeof(LinkLabel))
				{
					((LinkLabel)command.Control).Text = command.DisplayName;
				}
				else
				{
					((Button)command.Control).Text = command.DisplayName;
				}
			}

			FieldDescriptor fDesc;
			int index;

			// Descriptor order is rebuilt from the row order only after Up or Down moved rows.
			if (this._rowIndexChanged)
			{
				//Iterate thru all the grid rows, 
				//read the column 0 value (indicating the DataMemberName)
				int i = -1;
				// Each row's first cell names a property, and its descriptor is moved to the row's
				// position. With rows [B, A] and descriptors [A, B], row 0 finds B at 1, so B is
				// removed and inserted at 0, giving [B, A]; row 1 then finds A already at 1.
				foreach (DataGridViewRow row in dgFields.Rows)
				{
					fDesc = GetFieldDescriptor(row.Cells[0].Value.ToString());
					i++;
					if (fDesc != null)
					{
						index = BindingManager.FieldDescriptors.IndexOf(fDesc);
						//if the fieldDescriptor has changed its position in the grid,
						//remove and re-insert it to its grid location
						if (index != i)
						{
							BindingManager.FieldDescriptors.Remove(fDesc);
							BindingManager.FieldDescriptors.Insert(i, fDesc);
						}
					}
				}
			}
		}

		/// <summary>
		/// Gets the field descriptor from DataMemberName
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		private FieldDescriptor GetFieldDescriptor(string p)
		{
			PropertyDescriptor pdc;
			// Matches p against each descriptor's property name resolved through the domain type,
			// so every descriptor's field must exist on that type.
			foreach (FieldDescriptor fDsc in BindingManager.FieldDescriptors)
			{
				pdc = GetPropertyDescriptor(fDsc.Field);
				if (pdc.Name == p)
					return fDsc;
			}
			return null;
		}

		/// <summary>
		/// Validate if the Grid is added to an old target grid
		/// If yes, removes all the controls that dont match the field controls
		/// </summary>
		private void ValidateGrid()
		{
			if (BindingManager.TargetGrid != null)
			{
                
				// Walks backwards because columns are removed inside the loop. Any column not
				// backed by a descriptor is stripped from the grid and destroyed in the designer.
				IDesignerHost host = (IDesignerHost)FieldDesigner.GetService(typeof(IDesignerHost));
				for (int i = BindingManager.TargetGrid.Columns.Count - 1; i >= 0; i--)
				{
					DataGridViewColumn dataGridViewColumn = BindingManager.TargetGrid.Columns[i];
					
					if (!this.IsListControl(dataGridViewColumn))
					{
						BindingManager.TargetGrid.Columns.RemoveAt(i);
						// DestroyComponent is called only for columns that have a Site; unsited
						// columns are just dropped from the grid.
						if (dataGridViewColumn.Site != null)
							host.DestroyComponent(dataGridViewColumn);
						// A removal counts as a change and re-enables Apply.
						_controlChanged = true;
						btnApply.Enabled = true;
					}
				}
			}
		}

		/// <summary>
		/// Returns true if the column is a ListControl
		/// </summary>
		/// <param name="ctrl"></param>
		/// <returns></returns>
		private bool IsListControl(DataGridViewColumn ctrl)
		{
			foreach (FieldDescriptor fDsc in BindingManager.FieldDescriptors)
			{
				// Matches by name, then rebinds the descriptor to this grid's column instance so
				// later header edits and removals act on the column actually shown.
				if (fDsc.GridCellControl != null && fDsc.GridCellControl.Name == ctrl.Name)
				{
					fDsc.GridCellControl = ctrl;
					return true;
				}
			}
			return false;
		}
		#endregion

		/// <summary>
		///  Initialize all the controls. 
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ListFormConfiguration));
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.tabBinding = new System.Windows.Forms.TabControl();
            this.tabFields = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.splitContainer7 = new System.Windows.Forms.SplitContainer();
            this.label2 = new System.Windows.Forms.Label();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.tvFields = new TierDeveloper.Windows.Forms.MWTreeView();
            this.images = new System.Windows.Forms.ImageList(this.components);
            this.panel7 = new System.Windows.Forms.Panel();
            this.btnFldAdd = new System.Windows.Forms.Button();
            this.chkShowAll = new System.Windows.Forms.CheckBox();
            this.splitContainer8 = new System.Windows.Forms.SplitContainer();
            this.label1 = new System.Windows.Forms.Label();
            this.splitContainer3 = new System.Windows.Forms.SplitContainer();
            this.dgFields = new System.Windows.Forms.DataGridView();
            this.panel6 = new System.Windows.Forms.Panel();
            this.btnFldDown = new System.Windows.Forms.Button();
            this.btnFldRemove = new System.Windows.Forms.Button();
            this.btnFldUp = new System.Windows.Forms.Button();
            this.tabCommands = new System.Windows.Forms.TabPage();
            this.panel2 = new System.Windows.Forms.Panel();
            this.splitContainer9 = new System.Windows.Forms.SplitContainer();
            this.label3 = new System.Windows.Forms.Label();
            this.splitContainer4 = new System.Windows.Forms.SplitContainer();
            this.dgCommands = new System.Windows.Forms.DataGridView();
            this.panel8 = new System.Windows.Forms.Panel();
            this.btnCmdRemove = new System.Windows.Forms.Button();
            this.btnCmdAdd = new System.Windows.Forms.Button();
            this.btnFldNConvention = new System.Windows.Forms.Button();
            this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblPersistenceObject = new System.Windows.Forms.Label();
            this.lblDomainObject = new System.Windows.Forms.Label();
            this.txtPersistObject = new System.Windows.Forms.TextBox();
            this.txtDomainObject = new System.Windows.Forms.TextBox();
            this.btnDomainBrowse = new System.Windows.Forms.Button();
            this.btnPersistBrowse = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.splitContainer5 = new System.Windows.Forms.SplitContainer();
            this.splitContainer6 = new System.Windows.Forms.SplitContainer();
            this.panel9 = new System.Windows.Forms.Panel();
            this.lblPrNamespace = new System.Windows.Forms.Label();
            this.lblPersistenceNamespace = new System.Windows.Forms.Label();
            this.lblDmNamespace = new System.Windows.Forms.Label();
            this.lblDomainNamespace = new System.Windows.Forms.Label();
            this.panel4 = new System.Windows.Forms.Panel();
            this.btnApply = new System.Windows.Forms.Button();
            this.lblTargetGrid = new System.Windows.Forms.Label();
            this.cmbTargetGrid = new System.Windows.Forms.ComboBox();
            this.panel5 = new System.Windows.Forms.Panel();
            this.colCmdName = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colCmdLabel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCmdType = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colCmdTarget = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colCmdTargetProp = new System.Windows.Forms.DataGridViewButtonColumn();
            this.colCmdDependent = new System.Windows.Forms.DataGridViewButtonColumn();
            this.colProperty = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colControl = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colName1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DataSource = new System.Windows.Forms.DataGridViewButtonColumn();
            this.tabBinding.SuspendLayout();
            this.tabFields.SuspendLayout();
            this.panel1.SuspendLayout();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.splitContainer7.Panel1.SuspendLayout();
            this.splitContainer7.Panel2.SuspendLayout();
            this.splitContainer7.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this.panel7.SuspendLayout();
            this.splitContainer8.Panel1.SuspendLayout();
            this.splitContainer8.Panel2.SuspendLayout();
            this.splitContainer8.SuspendLayout();
            this.splitContainer3.Panel1.SuspendLayout();
            this.splitContainer3.Panel2.SuspendLayout();
            this.splitContainer3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgFields)).BeginInit();
            this.panel6.SuspendLayout();
            this.tabCommands.SuspendLayout();
            this.panel2.SuspendLayout();
            this.splitContainer9.Panel1.SuspendLayout();
            this.splitContainer9.Panel2.SuspendLayout();
            this.splitContainer9.SuspendLayout();
            this.splitContainer4.Panel1.SuspendLayout();
            this.splitContainer4.Panel2.SuspendLayout();
            this.splitContainer4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dgCommands)).BeginInit();
            this.panel8.SuspendLayout();
            this.panel3.SuspendLayout();
            this.splitContainer5.Panel1.SuspendLayout();
            this.splitContainer5.Panel2.SuspendLayout();
            this.splitContainer5.SuspendLayout();
            this.splitContainer6.Panel1.SuspendLayout();
            this.splitContainer6.Panel2.SuspendLayout();
            this.splitContainer6.SuspendLayout();
            this.panel9.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel5.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(416, 7);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 22);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.Location = new System.Drawing.Point(333, 7);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 22);
            this.btnOk.TabIndex = 10;
            this.btnOk.Text = "OK";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // tabBinding
            // 
            this.tabBinding.Controls.Add(this.tabFields);
            this.tabBinding.Controls.Add(this.tabCommands);
            this.tabBinding.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabBinding.Location = new System.Drawing.Point(0, 0);
            this.tabBinding.Margin = new System.Windows.Forms.Padding(10, 10, 10, 10);
            this.tabBinding.Name = "tabBinding";
            this.tabBinding.SelectedIndex = 0;
            this.tabBinding.Size = new System.Drawing.Size(842, 372);
            this.tabBinding.TabIndex = 8;
            // 
            // tabFields
            // 
            this.tabFields.Controls.Add(this.panel1);
            this.tabFields.Location = new System.Drawing.Point(4, 22);
            this.tabFields.Name = "tabFields";
            this.tabFields.Padding = new System.Windows.Forms.Padding(3);
            this.tabFields.Size = new System.Drawing.Size(834, 346);
            this.tabFields.TabIndex = 0;
            this.tabFields.Text = "Fields";
            this.tabFields.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.splitContainer1);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(3, 3);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(828, 340);
            this.panel1.TabIndex = 0;
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.splitContainer7);
            this.splitContainer1.Panel1MinSize = 157;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer8);
            this.splitContainer1.Size = new System.Drawing.Size(828, 340);
            this.splitContainer1.SplitterDistance = 175;
            this.splitContainer1.TabIndex = 0;
            // 
            // splitContainer7
            // 
            this.splitContainer7.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer7.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer7.IsSplitterFixed = true;
            this.splitContainer7.Location = new System.Drawing.Point(0, 0);
            this.splitContainer7.Name = "splitContainer7";
            this.splitContainer7.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer7.Panel1
            // 
            this.splitContainer7.Panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.splitContainer7.Panel1.Controls.Add(this.label2);
            this.splitContainer7.Panel1MinSize = 15;
            // 
            // splitContainer7.Panel2
            // 
            this.splitContainer7.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer7.Size = new System.Drawing.Size(175, 340);
            this.splitContainer7.SplitterDistance = 15;
            this.splitContainer7.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.ForeColor = System.Drawing.Color.White;
            this.label2.Location = new System.Drawing.Point(3, 1);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(111, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Available Fields";
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer2.IsSplitterFixed = true;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.tvFields);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.panel7);
            this.splitContainer2.Panel2.Controls.Add(this.chkShowAll);
            this.splitContainer2.Size = new System.Drawing.Size(175, 321);
            this.splitContainer2.SplitterDistance = 287;
            this.splitContainer2.TabIndex = 0;
            this.splitContainer2.TabStop = false;
            // 
            // tvFields
            // 
            this.tvFields.AllowOutOfFocusRubberbandSelection = true;
            this.tvFields.CheckedNodes = ((System.Collections.Hashtable)(resources.GetObject("tvFields.CheckedNodes")));
            this.tvFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tvFields.HideSelection = false;
            this.tvFields.ImageIndex = 0;
            this.tvFields.ImageList = this.images;
            this.tvFields.Location = new System.Drawing.Point(0, 0);
            this.tvFields.Name = "tvFields";
            this.tvFields.RubberbandGradientBlend = new TierDeveloper.Windows.Forms.MWRubberbandGradientBlend[0];
            this.tvFields.RubberbandGradientColorBlend = new TierDeveloper.Windows.Forms.MWRubberbandGradientColorBlend[0];
            this.tvFields.RubberbandSelection = TierDeveloper.Windows.Forms.RubberbandSelectionMode.RubberbandDashed;
            this.tvFields.SelectedImageIndex = 0;
            this.tvFields.SelNodes = ((System.Collections.Hashtable)(resources.GetObject("tvFields.SelNodes")));
            this.tvFields.Size = new System.Drawing.Size(175, 287);
            this.tvFields.TabIndex = 1;
            this.tvFields.DoubleClick += new System.EventHandler(this.tvFields_DoubleClick);
            this.tvFields.MouseDown += new System.Windows.Forms.MouseEventHandler(this.tvFields_MouseDown);
            this.tvFields.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvFields_ItemDrag);
            // 
            // images
            // 
            this.images.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("images.ImageStream")));
            this.images.TransparentColor = System.Drawing.Color.Transparent;
            this.images.Images.SetKeyName(0, "text.bmp");
            this.images.Images.SetKeyName(1, "checkbox.bmp");
            this.images.Images.SetKeyName(2, "datatime.bmp");
            this.images.Images.SetKeyName(3, "photo.bmp");
            this.images.Images.SetKeyName(4, "detailsource.bmp");
            this.images.Images.SetKeyName(5, "listsource.bmp");
            // 
            // panel7
            // 
            this.panel7.Controls.Add(this.btnFldAdd);
            this.panel7.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel7.Location = new System.Drawing.Point(97, 0);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(78, 30);
            this.panel7.TabIndex = 4;
            // 
            // btnFldAdd
            // 
            this.btnFldAdd.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFldAdd.Location = new System.Drawing.Point(1, 4);
            this.btnFldAdd.Name = "btnFldAdd";
            this.btnFldAdd.Size = new System.Drawing.Size(75, 22);
            this.btnFldAdd.TabIndex = 2;
            this.btnFldAdd.Text = "Add";
            this.btnFldAdd.UseVisualStyleBackColor = true;
            this.btnFldAdd.Click += new System.EventHandler(this.btnFldAdd_Click);
            // 
            // chkShowAll
            // 
            this.chkShowAll.AutoSize = true;
            this.chkShowAll.Location = new System.Drawing.Point(5, 9);
            this.chkShowAll.Name = "chkShowAll";
            this.chkShowAll.Size = new System.Drawing.Size(67, 17);
            this.chkShowAll.TabIndex = 3;
            this.chkShowAll.Text = "Show All";
            this.chkShowAll.UseVisualStyleBackColor = true;
            this.chkShowAll.CheckedChanged += new System.EventHandler(this.chkShowAll_CheckedChanged);
            // 
            // splitContainer8
            // 
            this.splitContainer8.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer8.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer8.IsSplitterFixed = true;
            this.splitContainer8.Location = new System.Drawing.Point(0, 0);
            this.splitContainer8.Name = "splitContainer8";
            this.splitContainer8.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer8.Panel1
            // 
            this.splitContainer8.Panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.splitContainer8.Panel1.Controls.Add(this.label1);
            this.splitContainer8.Panel1MinSize = 15;
            // 
            // splitContainer8.Panel2
            // 
            this.splitContainer8.Panel2.Controls.Add(this.splitContainer3);
            this.splitContainer8.Size = new System.Drawing.Size(649, 340);
            this.splitContainer8.SplitterDistance = 15;
            this.splitContainer8.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.White;
            this.label1.Location = new System.Drawing.Point(3, 1);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Mapped Fields";
            // 
            // splitContainer3
            // 
            this.splitContainer3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer3.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer3.IsSplitterFixed = true;
            this.splitContainer3.Location = new System.Drawing.Point(0, 0);
            this.splitContainer3.Name = "splitContainer3";
            this.splitContainer3.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer3.Panel1
            // 
            this.splitContainer3.Panel1.Controls.Add(this.dgFields);
            // 
            // splitContainer3.Panel2
            // 
            this.splitContainer3.Panel2.Controls.Add(this.panel6);
            this.splitContainer3.Size = new System.Drawing.Size(649, 321);
            this.splitContainer3.SplitterDistance = 287;
            this.splitContainer3.TabIndex = 0;
            this.splitContainer3.TabStop = false;
            // 
            // dgFields
            // 
            this.dgFields.AllowDrop = true;
            this.dgFields.AllowUserToAddRows = false;
            this.dgFields.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgFields.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colProperty,
            this.colType,
            this.colControl,
            this.colName1,
            this.DataSource});
            this.dgFields.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgFields.Location = new System.Drawing.Point(0, 0);
            this.dgFields.MultiSelect = false;
            this.dgFields.Name = "dgFields";
            this.dgFields.RowHeadersWidth = 25;
            this.dgFields.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgFields.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgFields.Size = new System.Drawing.Size(649, 287);
            this.dgFields.TabIndex = 0;
            this.dgFields.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dgFields_UserDeletingRow);
            this.dgFields.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgFields_CellClick);
            this.dgFields.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgFields_CellValueChanged);
            this.dgFields.DragEnter += new System.Windows.Forms.DragEventHandler(this.dgFields_DragEnter);
            this.dgFields.DragDrop += new System.Windows.Forms.DragEventHandler(this.dgFields_DragDrop);
            // 
            // panel6
            // 
            this.panel6.Controls.Add(this.btnFldDown);
            this.panel6.Controls.Add(this.btnFldRemove);
            this.panel6.Controls.Add(this.btnFldUp);
            this.panel6.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel6.Location = new System.Drawing.Point(0, 0);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(241, 30);
            this.panel6.TabIndex = 3;
            // 
            // btnFldDown
            // 
            this.btnFldDown.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnFldDown.BackgroundImage")));
            this.btnFldDown.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnFldDown.Location = new System.Drawing.Point(164, 4);
            this.btnFldDown.Name = "btnFldDown";
            this.btnFldDown.Size = new System.Drawing.Size(22, 22);
            this.btnFldDown.TabIndex = 2;
            this.btnFldDown.UseVisualStyleBackColor = true;
            this.btnFldDown.Click += new System.EventHandler(this.btnFldDown_Click);
            // 
            // btnFldRemove
            // 
            this.btnFldRemove.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnFldRemove.BackgroundImage")));
            this.btnFldRemove.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnFldRemove.Location = new System.Drawing.Point(1, 4);
            this.btnFldRemove.Name = "btnFldRemove";
            this.btnFldRemove.Size = new System.Drawing.Size(75, 22);
            this.btnFldRemove.TabIndex = 2;
            this.btnFldRemove.Text = "Remove";
            this.btnFldRemove.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnFldRemove.UseVisualStyleBackColor = true;
            this.btnFldRemove.Click += new System.EventHandler(this.btnFldRemove_Click);
            // 
            // btnFldUp
            // 
            this.btnFldUp.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnFldUp.BackgroundImage")));
            this.btnFldUp.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.btnFldUp.Location = new System.Drawing.Point(136, 4);
            this.btnFldUp.Name = "btnFldUp";
            this.btnFldUp.Size = new System.Drawing.Size(22, 22);
            this.btnFldUp.TabIndex = 2;
            this.btnFldUp.UseVisualStyleBackColor = true;
            this.btnFldUp.Click += new System.EventHandler(this.btnFldUp_Click);
            // 
            // tabCommands
            // 
            this.tabCommands.Controls.Add(this.panel2);
            this.tabCommands.Location = new System.Drawing.Point(4, 22);
            this.tabCommands.Name = "tabCommands";
            this.tabCommands.Padding = new System.Windows.Forms.Padding(3);
            this.tabCommands.Size = new System.Drawing.Size(834, 346);
            this.tabCommands.TabIndex = 1;
            this.tabCommands.Text = "Commands";
            this.tabCommands.UseVisualStyleBackColor = true;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.splitContainer9);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(828, 340);
            this.panel2.TabIndex = 1;
            // 
            // splitContainer9
            // 
            this.splitContainer9.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer9.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer9.IsSplitterFixed = true;
            this.splitContainer9.Location = new System.Drawing.Point(0, 0);
            this.splitContainer9.Name = "splitContainer9";
            this.splitContainer9.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer9.Panel1
            // 
            this.splitContainer9.Panel1.BackColor = System.Drawing.SystemColors.ControlDark;
            this.splitContainer9.Panel1.Controls.Add(this.label3);
            this.splitContainer9.Panel1MinSize = 15;
            // 
            // splitContainer9.Panel2
            // 
            this.splitContainer9.Panel2.Controls.Add(this.splitContainer4);
            this.splitContainer9.Size = new System.Drawing.Size(828, 340);
            this.splitContainer9.SplitterDistance = 15;
            this.splitContainer9.TabIndex = 0;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.ForeColor = System.Drawing.Color.White;
            this.label3.Location = new System.Drawing.Point(2, 1);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(132, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Mapped Commands";
            // 
            // splitContainer4
            // 
            this.splitContainer4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer4.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer4.IsSplitterFixed = true;
            this.splitContainer4.Location = new System.Drawing.Point(0, 0);
            this.splitContainer4.Name = "splitContainer4";
            this.splitContainer4.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer4.Panel1
            // 
            this.splitContainer4.Panel1.Controls.Add(this.dgCommands);
            // 
            // splitContainer4.Panel2
            // 
            this.splitContainer4.Panel2.Controls.Add(this.panel8);
            this.splitContainer4.Size = new System.Drawing.Size(828, 321);
            this.splitContainer4.SplitterDistance = 286;
            this.splitContainer4.TabIndex = 0;
            // 
            // dgCommands
            // 
            this.dgCommands.AllowUserToAddRows = false;
            this.dgCommands.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dgCommands.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCmdName,
            this.colCmdLabel,
            this.colCmdType,
            this.colCmdTarget,
            this.colCmdTargetProp,
            this.colCmdDependent});
            this.dgCommands.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dgCommands.Location = new System.Drawing.Point(0, 0);
            this.dgCommands.MultiSelect = false;
            this.dgCommands.Name = "dgCommands";
            this.dgCommands.RowHeadersWidth = 25;
            this.dgCommands.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            this.dgCommands.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dgCommands.Size = new System.Drawing.Size(828, 286);
            this.dgCommands.TabIndex = 0;
            this.dgCommands.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dgCommands_UserDeletingRow);
            this.dgCommands.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgCommands_CellClick);
            this.dgCommands.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgCommands_CellValueChanged);
            // 
            // panel8
            // 
            this.panel8.Controls.Add(this.btnCmdRemove);
            this.panel8.Controls.Add(this.btnCmdAdd);
            this.panel8.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel8.Location = new System.Drawing.Point(0, 0);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(161, 31);
            this.panel8.TabIndex = 5;
            // 
            // btnCmdRemove
            // 
            this.btnCmdRemove.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnCmdRemove.BackgroundImage")));
            this.btnCmdRemove.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnCmdRemove.Location = new System.Drawing.Point(85, 3);
            this.btnCmdRemove.Name = "btnCmdRemove";
            this.btnCmdRemove.Size = new System.Drawing.Size(75, 22);
            this.btnCmdRemove.TabIndex = 4;
            this.btnCmdRemove.Text = "Remove";
            this.btnCmdRemove.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.btnCmdRemove.UseVisualStyleBackColor = true;
            this.btnCmdRemove.Click += new System.EventHandler(this.btnCmdRemove_Click);
            // 
            // btnCmdAdd
            // 
            this.btnCmdAdd.Location = new System.Drawing.Point(6, 3);
            this.btnCmdAdd.Name = "btnCmdAdd";
            this.btnCmdAdd.Size = new System.Drawing.Size(75, 22);
            this.btnCmdAdd.TabIndex = 3;
            this.btnCmdAdd.Text = "Add";
            this.btnCmdAdd.UseVisualStyleBackColor = true;
            this.btnCmdAdd.Click += new System.EventHandler(this.btnCmdAdd_Click);
            // 
            // btnFldNConvention
            // 
            this.btnFldNConvention.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFldNConvention.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("btnFldNConvention.BackgroundImage")));
            this.btnFldNConvention.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.btnFldNConvention.Location = new System.Drawing.Point(3, 7);
            this.btnFldNConvention.Name = "btnFldNConvention";
            this.btnFldNConvention.Size = new System.Drawing.Size(141, 22);
            this.btnFldNConvention.TabIndex = 2;
            this.btnFldNConvention.Text = "Naming Convention...";
            this.btnFldNConvention.UseVisualStyleBackColor = true;
            this.btnFldNConvention.Click += new System.EventHandler(this.btnFldNConvention_Click);
            // 
            // colName
            // 
            this.colName.HeaderText = "Name";
            this.colName.Name = "colName";
            this.colName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // lblPersistenceObject
            // 
            this.lblPersistenceObject.AutoSize = true;
            this.lblPersistenceObject.Location = new System.Drawing.Point(42, 35);
            this.lblPersistenceObject.Name = "lblPersistenceObject";
            this.lblPersistenceObject.Size = new System.Drawing.Size(96, 13);
            this.lblPersistenceObject.TabIndex = 7;
            this.lblPersistenceObject.Text = "Persistence Object";
            // 
            // lblDomainObject
            // 
            this.lblDomainObject.AutoSize = true;
            this.lblDomainObject.Location = new System.Drawing.Point(41, 34);
            this.lblDomainObject.Name = "lblDomainObject";
            this.lblDomainObject.Size = new System.Drawing.Size(77, 13);
            this.lblDomainObject.TabIndex = 6;
            this.lblDomainObject.Text = "Domain Object";
            // 
            // txtPersistObject
            // 
            this.txtPersistObject.Location = new System.Drawing.Point(148, 32);
            this.txtPersistObject.Name = "txtPersistObject";
            this.txtPersistObject.ReadOnly = true;
            this.txtPersistObject.Size = new System.Drawing.Size(203, 20);
            this.txtPersistObject.TabIndex = 4;
            // 
            // txtDomainObject
            // 
            this.txtDomainObject.Location = new System.Drawing.Point(133, 31);
            this.txtDomainObject.Name = "txtDomainObject";
            this.txtDomainObject.ReadOnly = true;
            this.txtDomainObject.Size = new System.Drawing.Size(203, 20);
            this.txtDomainObject.TabIndex = 5;
            // 
            // btnDomainBrowse
            // 
            this.btnDomainBrowse.Location = new System.Drawing.Point(342, 31);
            this.btnDomainBrowse.Name = "btnDomainBrowse";
            this.btnDomainBrowse.Size = new System.Drawing.Size(24, 21);
            this.btnDomainBrowse.TabIndex = 11;
            this.btnDomainBrowse.Text = "...";
            this.btnDomainBrowse.UseVisualStyleBackColor = true;
            this.btnDomainBrowse.Click += new System.EventHandler(this.btnDomainBrowse_Click);
            // 
            // btnPersistBrowse
            // 
            this.btnPersistBrowse.Location = new System.Drawing.Point(357, 31);
            this.btnPersistBrowse.Name = "btnPersistBrowse";
            this.btnPersistBrowse.Size = new System.Drawing.Size(24, 21);
            this.btnPersistBrowse.TabIndex = 11;
            this.btnPersistBrowse.Text = "...";
            this.btnPersistBrowse.UseVisualStyleBackColor = true;
            this.btnPersistBrowse.Click += new System.EventHandler(this.btnPersistBrowse_Click);
            // 
            // panel3
            // 
            this.panel3.AutoSize = true;
            this.panel3.Controls.Add(this.splitContainer5);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel3.Location = new System.Drawing.Point(0, 0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(842, 473);
            this.panel3.TabIndex = 12;
            // 
            // splitContainer5
            // 
            this.splitContainer5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer5.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
            this.splitContainer5.IsSplitterFixed = true;
            this.splitContainer5.Location = new System.Drawing.Point(0, 0);
            this.splitContainer5.Name = "splitContainer5";
            this.splitContainer5.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer5.Panel1
            // 
            this.splitContainer5.Panel1.Controls.Add(this.splitContainer6);
            // 
            // splitContainer5.Panel2
            // 
            this.splitContainer5.Panel2.Controls.Add(this.panel4);
            this.splitContainer5.Panel2.Controls.Add(this.panel5);
            this.splitContainer5.Size = new System.Drawing.Size(842, 473);
            this.splitContainer5.SplitterDistance = 434;
            this.splitContainer5.TabIndex = 0;
            // 
            // splitContainer6
            // 
            this.splitContainer6.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer6.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer6.IsSplitterFixed = true;
            this.splitContainer6.Location = new System.Drawing.Point(0, 0);
            this.splitContainer6.Name = "splitContainer6";
            this.splitContainer6.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer6.Panel1
            // 
            this.splitContainer6.Panel1.Controls.Add(this.panel9);
            this.splitContainer6.Panel1.Controls.Add(this.lblDmNamespace);
            this.splitContainer6.Panel1.Controls.Add(this.lblDomainNamespace);
            this.splitContainer6.Panel1.Controls.Add(this.txtDomainObject);
            this.splitContainer6.Panel1.Controls.Add(this.btnDomainBrowse);
            this.splitContainer6.Panel1.Controls.Add(this.lblDomainObject);
            // 
            // splitContainer6.Panel2
            // 
            this.splitContainer6.Panel2.Controls.Add(this.tabBinding);
            this.splitContainer6.Size = new System.Drawing.Size(842, 434);
            this.splitContainer6.SplitterDistance = 58;
            this.splitContainer6.TabIndex = 0;
            // 
            // panel9
            // 
            this.panel9.Controls.Add(this.txtPersistObject);
            this.panel9.Controls.Add(this.lblPrNamespace);
            this.panel9.Controls.Add(this.lblPersistenceObject);
            this.panel9.Controls.Add(this.btnPersistBrowse);
            this.panel9.Controls.Add(this.lblPersistenceNamespace);
            this.panel9.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel9.Location = new System.Drawing.Point(394, 0);
            this.panel9.Name = "panel9";
            this.panel9.Size = new System.Drawing.Size(448, 58);
            this.panel9.TabIndex = 18;
            // 
            // lblPrNamespace
            // 
            this.lblPrNamespace.AutoSize = true;
            this.lblPrNamespace.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblPrNamespace.Location = new System.Drawing.Point(148, 11);
            this.lblPrNamespace.Name = "lblPrNamespace";
            this.lblPrNamespace.Size = new System.Drawing.Size(0, 13);
            this.lblPrNamespace.TabIndex = 17;
            // 
            // lblPersistenceNamespace
            // 
            this.lblPersistenceNamespace.AutoSize = true;
            this.lblPersistenceNamespace.Location = new System.Drawing.Point(74, 11);
            this.lblPersistenceNamespace.Name = "lblPersistenceNamespace";
            this.lblPersistenceNamespace.Size = new System.Drawing.Size(64, 13);
            this.lblPersistenceNamespace.TabIndex = 13;
            this.lblPersistenceNamespace.Text = "Namespace";
            // 
            // lblDmNamespace
            // 
            this.lblDmNamespace.AutoSize = true;
            this.lblDmNamespace.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblDmNamespace.Location = new System.Drawing.Point(133, 9);
            this.lblDmNamespace.Name = "lblDmNamespace";
            this.lblDmNamespace.Size = new System.Drawing.Size(0, 13);
            this.lblDmNamespace.TabIndex = 16;
            // 
            // lblDomainNamespace
            // 
            this.lblDomainNamespace.AutoSize = true;
            this.lblDomainNamespace.Location = new System.Drawing.Point(54, 8);
            this.lblDomainNamespace.Name = "lblDomainNamespace";
            this.lblDomainNamespace.Size = new System.Drawing.Size(64, 13);
            this.lblDomainNamespace.TabIndex = 12;
            this.lblDomainNamespace.Text = "Namespace";
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.btnApply);
            this.panel4.Controls.Add(this.lblTargetGrid);
            this.panel4.Controls.Add(this.btnCancel);
            this.panel4.Controls.Add(this.btnOk);
            this.panel4.Controls.Add(this.cmbTargetGrid);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel4.Location = new System.Drawing.Point(265, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(577, 35);
            this.panel4.TabIndex = 1;
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(497, 7);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 22);
            this.btnApply.TabIndex = 20;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // lblTargetGrid
            // 
            this.lblTargetGrid.AutoSize = true;
            this.lblTargetGrid.Location = new System.Drawing.Point(8, 12);
            this.lblTargetGrid.Name = "lblTargetGrid";
            this.lblTargetGrid.Size = new System.Drawing.Size(60, 13);
            this.lblTargetGrid.TabIndex = 19;
            this.lblTargetGrid.Text = "Target Grid";
            // 
            // cmbTargetGrid
            // 
            this.cmbTargetGrid.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.cmbTargetGrid.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTargetGrid.Items.AddRange(new object[] {
            "Create New"});
            this.cmbTargetGrid.Location = new System.Drawing.Point(74, 7);
            this.cmbTargetGrid.Name = "cmbTargetGrid";
            this.cmbTargetGrid.Size = new System.Drawing.Size(210, 21);
            this.cmbTargetGrid.TabIndex = 18;
            this.cmbTargetGrid.SelectedIndexChanged += new System.EventHandler(this.cmbTargetGrid_SelectedIndexChanged);
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.btnFldNConvention);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel5.Location = new System.Drawing.Point(0, 0);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(158, 35);
            this.panel5.TabIndex = 2;
            // 
            // colCmdName
            // 
            this.colCmdName.HeaderText = "Control Name";
            this.colCmdName.Name = "colCmdName";
            this.colCmdName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colCmdName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.Automatic;
            this.colCmdName.Width = 175;
            // 
            // colCmdLabel
            // 
            this.colCmdLabel.HeaderText = "Control Label";
            this.colCmdLabel.Name = "colCmdLabel";
            this.colCmdLabel.Width = 175;
            // 
            // colCmdType
            // 
            this.colCmdType.HeaderText = "Control Type";
            this.colCmdType.Items.AddRange(new object[] {
            "LinkLabel",
            "Button"});
            this.colCmdType.Name = "colCmdType";
            this.colCmdType.Width = 175;
            // 
            // colCmdTarget
            // 
            this.colCmdTarget.HeaderText = "Target";
            this.colCmdTarget.Items.AddRange(new object[] {
            "PersistanceObject",
            "Form",
            "Clear Form Command Command"});
            this.colCmdTarget.Name = "colCmdTarget";
            this.colCmdTarget.Width = 175;
            // 
            // colCmdTargetProp
            // 
            this.colCmdTargetProp.HeaderText = "*";
            this.colCmdTargetProp.Name = "colCmdTargetProp";
            this.colCmdTargetProp.Width = 25;
            // 
            // colCmdDependent
            // 
            this.colCmdDependent.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colCmdDependent.HeaderText = "Dependent";
            this.colCmdDependent.Name = "colCmdDependent";
            this.colCmdDependent.ToolTipText = "Dependent Commands";
            // 
            // colProperty
            // 
            this.colProperty.HeaderText = "Property";
            this.colProperty.MaxInputLength = 100;
            this.colProperty.Name = "colProperty";
            this.colProperty.ReadOnly = true;
            this.colProperty.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colProperty.Width = 150;
            // 
            // colType
            // 
            this.colType.HeaderText = "Data Type";
            this.colType.Name = "colType";
            this.colType.ReadOnly = true;
            this.colType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colType.Width = 150;
            // 
            // colControl
            // 
            this.colControl.HeaderText = "Column Type";
            this.colControl.Items.AddRange(new object[] {
            "TextBoxColumn",
            "ComboBoxColumn"});
            this.colControl.Name = "colControl";
            this.colControl.Width = 150;
            // 
            // colName1
            // 
            this.colName1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colName1.HeaderText = "Header Text";
            this.colName1.Name = "colName1";
            this.colName1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DataSource
            // 
            this.DataSource.HeaderText = "Data Source";
            this.DataSource.Name = "DataSource";
            // 
            // ListFormConfiguration
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(842, 473);
            this.Controls.Add(this.panel3);
            this.HelpButton = true;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(850, 500);
            this.Name = "ListFormConfiguration";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "List Form Manager";
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.OnHelpClicked);
            this.Load += new System.EventHandler(this.ListFormManagerConfiguration_Load);
            this.tabBinding.ResumeLayout(false);
            this.tabFields.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.splitContainer7.Panel1.ResumeLayout(false);
            this.splitContainer7.Panel1.PerformLayout();
            this.splitContainer7.Panel2.ResumeLayout(false);
            this.splitContainer7.ResumeLayout(false);
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.Panel2.PerformLayout();
            this.splitContainer2.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.splitContainer8.Panel1.ResumeLayout(false);
            this.splitContainer8.Panel1.PerformLayout();
            this.splitContainer8.Panel2.ResumeLayout(false);
            this.splitContainer8.ResumeLayout(false);
            this.splitContainer3.Panel1.ResumeLayout(false);
            this.splitContainer3.Panel2.ResumeLayout(false);
            this.splitContainer3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgFields)).EndInit();
            this.panel6.ResumeLayout(false);
            this.tabCommands.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.splitContainer9.Panel1.ResumeLayout(false);
            this.splitContainer9.Panel1.PerformLayout();
            this.splitContainer9.Panel2.ResumeLayout(false);
            this.splitContainer9.ResumeLayout(false);
            this.splitContainer4.Panel1.ResumeLayout(false);
            this.splitContainer4.Panel2.ResumeLayout(false);
            this.splitContainer4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dgCommands)).EndInit();
            this.panel8.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.splitContainer5.Panel1.ResumeLayout(false);
            this.splitContainer5.Panel2.ResumeLayout(false);
            this.splitContainer5.ResumeLayout(false);
            this.splitContainer6.Panel1.ResumeLayout(false);
            this.splitContainer6.Panel1.PerformLayout();
            this.splitContainer6.Panel2.ResumeLayout(false);
            this.splitContainer6.ResumeLayout(false);
            this.panel9.ResumeLayout(false);
            this.panel9.PerformLayout();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel5.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#region UI Event Code

		private void ListFormManagerConfiguration_Load(object sender, EventArgs e)
		{
			// With no domain type yet, the selection wizard runs first, and cancelling it closes
			// the dialog through btnCancel_Click.
			if (BindingManager.DomainObject == null)
			{
				// The type discovery service comes from the manager's Site, so the manager must be
				// sited on a design surface.
				using (ObjectSelectionWizard dlg = new ObjectSelectionWizard((ITypeDiscoveryService)BindingManager.Site.GetService(typeof(ITypeDiscoveryService))))
				{
					DialogResult res = dlg.ShowDialog(this);
					if (res == DialogResult.OK)
					{
						this.BindingManager.DomainObject = dlg.SelectedDomainObject;
						this.BindingManager.PersistenceObject = dlg.SelectedPersistentObject;
						// RefreshCommandTargets also refills the name fields and the field tree
						// for the chosen types.
						RefreshCommandTargets();
					}
					else
					{
                        btnCancel_Click(sender, e);
					}
				}
			}
			if (dgFields.Rows.Count > 0)
				btnFldRemove.Enabled = true;
			else
				btnFldRemove.Enabled = false;

			if (dgFields.Rows.Count > 1)
				btnFldUp.Enabled = btnFldDown.Enabled = true;
			else
				btnFldUp.Enabled = btnFldDown.Enabled = false;

			if (dgCommands.Rows.Count > 0)
				btnCmdRemove.Enabled = true;
			else
				btnCmdRemove.Enabled = false;

			// Apply starts disabled; each edit enables it.
			btnApply.Enabled = false;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			//Set the target grid
			// There are 3 possibilities
            // 1) The fields result in a new grid being created
            // 2) The fields result in an existing grid getting modified
            // 3) No grid with fields has been created
			GetTargetGrid();

			// Runs after GetTargetGrid, so the columns just created already match their
			// descriptors and stay; only columns with no descriptor are removed.
			ValidateGrid();

			// Runs after the grid steps and also drops commands marked deleted.
			CreateCommands();

			// Add glue code to all changed commands
			if (_controlChanged)
			{
				UpdateControls();
			}

			DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// If the changes have been applied without saving the form
			// revert to the changed settings.
			if (_applied)
			{
				// Cancel after an Apply still prunes columns without descriptors and reports OK.
				ValidateGrid();
				DialogResult = DialogResult.OK;
			}
			else
				DialogResult = DialogResult.Cancel;
			Close();
		}

		private void btnFldAdd_Click(object sender, EventArgs e)
		{
			// Adds every top-level node the multi-select tree reports as selected; AddField
			// rejects duplicates with a message.
			TreeNodeCollection nodes = tvFields.Nodes;
			IEnumerator ie1 = nodes.GetEnumerator();
			while (ie1.MoveNext())
			{
				TreeNode node = (TreeNode)ie1.Current;
				if (tvFields.IsSelectedNode(tvFields.SelNodes, node))
				{
					AddField(node.Text);
				}
			}
			btnApply.Enabled = true;
		}

		private void tvFields_DoubleClick(object sender, EventArgs e)
		{
			// Double-click, and a drop onto dgFields, both reuse the Add path, so they add the
			// whole current selection, not just the clicked node.
			btnFldAdd_Click(this, e);
		}

		private void dgCommands_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
		{
			// Rows.Count still includes the row being deleted, so more than one row means another
			// one remains.
			if (dgCommands.Rows.Count == 0 || dgCommands.SelectedRows.Count == 0)
				return;

			CommandDescriptor cDesc = GetCommandDescriptor();
			// Only marked here; CreateCommands removes it from the list on the next Apply or OK.
			cDesc.MarkDeleted = true;

			if (dgCommands.Rows.Count > 1)
				btnCmdRemove.Enabled = true;
			else
				btnCmdRemove.Enabled = false;

			btnApply.Enabled = true;
		}

		private void btnCmdRemove_Click(object sender, EventArgs e)
		{
			if (dgCommands.Rows.Count == 0 || dgCommands.SelectedRows.Count == 0)
				return;

			// The index is saved before removal so the row above can be selected afterwards;
			// removing row 0 leaves no row selected by this code.
			int index = dgCommands.SelectedRows[0].Index;

			// Looked up while the current cell still points at the row, and only marked deleted
			// until CreateCommands runs.
			CommandDescriptor cDesc = GetCommandDescriptor();
			cDesc.MarkDeleted = true;
			dgCommands.Rows.Remove(dgCommands.SelectedRows[0]);

			if (dgCommands.Rows.Count > 0)
				btnCmdRemove.Enabled = true;
			else
				btnCmdRemove.Enabled = false;

			if (index > 0)
				dgCommands.Rows[index - 1].Selected = true;

			btnApply.Enabled = true;
		}

		private void btnDomainBrowse_Click(object sender, EventArgs e)
		{
			using (ObjectSelection objSelection = new ObjectSelection(PageType.DomainObjectPage, BindingManager.DomainObject))
			{
				objSelection.SelectedObject = BindingManager.DomainObject;
				objSelection.Assemblies = DTEManager.GetReferencedAssemblies(BindingManager.Site);
				DialogResult dr = objSelection.ShowDialog(this);
				if (dr == DialogResult.OK)
				{
					// A different domain type discards every field descriptor and row, then
					// reloads the names and tree; picking the same type changes nothing.
					if (this.BindingManager.DomainObject != objSelection.SelectedObject)
					{
						BindingManager.FieldDescriptors.Clear();
						dgFields.Rows.Clear();
						this.BindingManager.DomainObject = objSelection.SelectedObject;
						FillControls(BindingManager);
					}
				}
			}
		}

		private void btnPersistBrowse_Click(object sender, EventArgs e)
		{
			using (ObjectSelection objSelection = new ObjectSelection(PageType.PersistentObjectPage, BindingManager.PersistenceObject))
			{
				objSelection.SelectedObject = BindingManager.PersistenceObject;
				objSelection.Assemblies = DTEManager.GetReferencedAssemblies(BindingManager.Site);
				DialogResult dr = objSelection.ShowDialog(this);
				if (dr == DialogResult.OK)
				{
					if (this.BindingManager.PersistenceObject != objSelection.SelectedObject)
					{
						// A different persistence type refreshes the Target choices and then
						// removes every command whose TargetType is PersistenceMethod.
						this.BindingManager.PersistenceObject = objSelection.SelectedObject;
						RefreshCommandTargets();
						UpdateCommands();
					}
				}
			}
		}

		private void RefreshCommandTargets()
		{
			// Besides the Target items, refills the name fields and the field tree through
			// FillControls; the items match those in InitializeControlComboBox.
			FillControls(BindingManager);
			colCmdTarget.Items.Clear();
			if (BindingManager.PersistenceObject != null)
				colCmdTarget.Items.Add(BindingManager.PersistenceObject.Name);

			colCmdTarget.Items.Add("Form");
			colCmdTarget.Items.Add("Clear Form Command");
		}

		/// <summary>
		///  Updates commands.
		/// </summary>
		private void UpdateCommands()
		{
			// Walks backwards because descriptors are removed inside the loop.
			int i = BindingManager.CommandDescriptors.Count - 1;
			while (i >= 0)
			{
				CommandDescriptor cDesc = BindingManager.CommandDescriptors[i];
				if (cDesc.TargetType == eTargetType.PersistenceMethod)
				{
					BindingManager.CommandDescriptors.Remove(cDesc);
				}
				i--;
			}
			// The command grid is rebuilt from the remaining descriptors; those never bound to a
			// control, including commands added in this session, are dropped.
			dgCommands.Rows.Clear();
			ArrayList arrCmds = new ArrayList(BindingManager.CommandDescriptors);
			foreach (ListCommandDescriptor tmpCDs in arrCmds)
			{
				if (tmpCDs.Control == null)
					BindingManager.CommandDescriptors.Remove(tmpCDs);
				else
					AddCommand(tmpCDs, 2);// taking two for default params of ok and apply.
			}
		}

		private void btnFldNConvention_Click(object sender, EventArgs e)
		{
			using (NamingConvention frmConvention = new NamingConvention())
			{
				// The convention is stored on the manager only on OK.
				frmConvention.ConventionalName = BindingManager.NamingConvention;
				DialogResult dr = frmConvention.ShowDialog(this);
				if (dr == DialogResult.OK)
				{
					BindingManager.NamingConvention = frmConvention.ConventionalName;
				}
			}
		}

		private void dgFields_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (dgFields.CurrentCell != null)
			{
				if (bLoading)
					return;

				// The descriptor is found through the selected row's property name rather than
				// through e.RowIndex.
				FieldDescriptor fDs = Common.GetFieldDescriptorByFieldName(BindingManager.FieldDescriptors,
																						dgFields.SelectedRows[0].Cells[0].Value.ToString());

				// Columns 0 and 1 are read-only in InitializeComponent, so in this first case
				// Column Type edits drive the change.
				switch (dgFields.CurrentCell.ColumnIndex)
				{
					case 0:
					case 1:
					case 2:
						// ComboBoxColumn unlocks the Data Source button and attaches a list
						// validator; any other type locks the button and disposes the validator.
						fDs.ControlType = GetCellType(dgFields.SelectedRows[0].Cells[2].Value.ToString());
						if (fDs.ControlType == typeof(DataGridViewComboBoxColumn))
						{
							dgFields.SelectedRows[0].Cells[4].ReadOnly = false;
							SetValidator(fDs);
						}
						else
						{
							dgFields.SelectedRows[0].Cells[4].ReadOnly = true;
							fDs.Validator.Dispose();
							fDs.Validator = null;
						}
						break;
					case 3:
						// An emptied Header Text cell is refilled with DisplayName; that
						// assignment raises this handler again with a value, which then writes the
						// same text back.
						if (dgFields.SelectedRows[0].Cells[3].Value == null)
						{
							dgFields.SelectedRows[0].Cells[3].Value = fDs.DisplayName;
							break;
						}

						string szHeaderText = dgFields.SelectedRows[0].Cells[3].Value.ToString();

						// With a column already on the grid its HeaderText is set at once through
						// reflection and DisplayName is left as it is; otherwise DisplayName holds
						// the text until AddGridViewColumn uses it.
						if (fDs.GridCellControl != null)
						{
							System.Type type = fDs.GridCellControl.GetType();
							PropertyInfo info = type.GetProperty("HeaderText");
							info.SetValue(fDs.GridCellControl, szHeaderText, null);
						}
						else
						{
							fDs.DisplayName = szHeaderText;
						}
						break;
				}
			}
		}

		private void dgFields_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			if (dgFields.CurrentCell == null)
				return;

			// Header clicks carry RowIndex -1.
			if (e.RowIndex < 0)
				return;

			FieldDescriptor fDs = Common.GetFieldDescriptorByFieldName(BindingManager.FieldDescriptors,
																					dgFields.SelectedRows[0].Cells[0].Value.ToString());
			// Only column 4, the Data Source button, opens the property editor, and only when the
			// descriptor already has a validator, such as after a switch to ComboBoxColumn.
			if (dgFields.CurrentCell.ColumnIndex == 4)
			{
				if (fDs.Validator != null)
				{
					using (PropertyEditor propEditor = new PropertyEditor(fDs.Validator))
					{
						propEditor.ShowDialog();
					}
				}
			}
		}

		private void btnFldUp_Click(object sender, EventArgs e)
		{
			if (dgFields.Rows.Count == 0 || dgFields.SelectedRows.Count == 0)
				return;

			int index = dgFields.SelectedRows[0].Index;
			if (index > 0)
			{
				// The descriptor is removed before the row moves and reinserted at the new index,
				// so both stay in step. Selecting row 2 of [A, B, C] yields [A, C, B] for rows and
				// descriptors alike.
				FieldDescriptor fDs = Common.GetFieldDescriptorByFieldName(BindingManager.FieldDescriptors, dgFields.SelectedRows[0].Cells[0].Value.ToString());

				BindingManager.FieldDescriptors.Remove(fDs);
				MoveRow(index - 1);
				_rowIndexChanged = true;
				btnApply.Enabled = true;
				_controlChanged = true;
				BindingManager.FieldDescriptors.Insert(index - 1, fDs);
			}
			btnApply.Enabled = true;
		}

		private void btnFldDown_Click(object sender, EventArgs e)
		{
			if (dgFields.Rows.Count == 0 || dgFields.SelectedRows.Count == 0)
				return;

			int index = dgFields.SelectedRows[0].Index;
			// The last row cannot move down, so index + 1 stays within the grid.
			if (index < (dgFields.Rows.Count - 1))
			{
				FieldDescriptor fDs = Common.GetFieldDescriptorByFieldName(BindingManager.FieldDescriptors, dgFields.SelectedRows[0].Cells[0].Value.ToString());
				BindingManager.FieldDescriptors.Remove(fDs);
				MoveRow(index + 1);
				_rowIndexChanged = true;
				btnApply.Enabled = true;
				_controlChanged = true;
				BindingManager.FieldDescriptors.Insert(index + 1, fDs);
			}
			btnApply.Enabled = true;
		}

		private void dgFields_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
		{
			if (dgFields.Rows.Count == 0 || dgFields.SelectedRows.Count == 0)
				return;

			// The descriptor is only flagged; GetTargetGrid destroys its column and removes it on
			// the next Apply or OK.
			MarkFieldDescriptorAsRemoved();

			if (dgFields.Rows.Count > 1)
				btnFldRemove.Enabled = btnFldDown.Enabled = btnFldUp.Enabled = true;
			else
				btnFldRemove.Enabled = btnFldDown.Enabled = btnFldUp.Enabled = false;

			btnApply.Enabled = true;
		}

		private DataGridViewRow MarkFieldDescriptorAsRemoved()
		{
			// Returns the selected row so btnFldRemove_Click removes exactly the row whose
			// descriptor was flagged.
			DataGridViewRow dcRow = new DataGridViewRow();
			dcRow = dgFields.SelectedRows[0];

			FieldDescriptor fDs = Common.GetFieldDescriptorByFieldName(BindingManager.FieldDescriptors, dcRow.Cells[0].Value.ToString());
			fDs.MarkDeleted = true;
			return dcRow;
		}

		private void btnFldRemove_Click(object sender, EventArgs e)
		{
			if (dgFields.Rows.Count == 0 || dgFields.SelectedRows.Count == 0)
				return;

			int index = dgFields.SelectedRows[0].Index;
			if (index >= 0 && index <= (dgFields.Rows.Count - 1))
			{
				DataGridViewRow dcRow = MarkFieldDescriptorAsRemoved();
				dgFields.Rows.Remove(dcRow);
				// Selects the row above the removed one when there is one.
				if (index > 0)
					dgFields.Rows[index - 1].Selected = true;
			}

			if (dgFields.Rows.Count > 0)
				btnFldRemove.Enabled = true;
			else
				btnFldRemove.Enabled = false;

			if (dgFields.Rows.Count > 1)
				btnFldUp.Enabled = btnFldDown.Enabled = true;
			else
				btnFldUp.Enabled = btnFldDown.Enabled = false;

			btnApply.Enabled = true;
		}

		private void btnCmdAdd_Click(object sender, EventArgs e)
		{
			// Commands need a persistence type; without one the user picks it first, and
			// cancelling that dialog adds no command.
			if (BindingManager.PersistenceObject == null)
			{
				using (ObjectSelection objSelection = new ObjectSelection(PageType.PersistentObjectPage, BindingManager.PersistenceObject))
				{
					objSelection.SelectedObject = BindingManager.PersistenceObject;
					objSelection.Assemblies = DTEManager.GetReferencedAssemblies(BindingManager.Site);
					DialogResult dr = objSelection.ShowDialog(this);
					if (dr == DialogResult.OK)
					{
						this.BindingManager.PersistenceObject = objSelection.SelectedObject;
						RefreshCommandTargets();
						AddCommand();
					}
				}
			}
			else
				AddCommand();

			if (dgCommands.Rows.Count > 0)
				btnCmdRemove.Enabled = true;
			else
				btnCmdRemove.Enabled = false;

			btnApply.Enabled = true;
		}

		private void dgCommands_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (dgCommands.CurrentCell != null && !bLoading)
			{
				// Selects the edited row first so SelectedRows[0] below refers to it.
				dgCommands.Rows[dgCommands.CurrentCell.RowIndex].Selected = true;

				// The descriptor is taken from the list by row index, so list and grid must stay
				// in the same order.
				ListCommandDescriptor cmdDesc = (ListCommandDescriptor)Common.GetComandDescriptorAtIndex(dgCommands.SelectedRows[0].Index, BindingManager.CommandDescriptors);
				if (cmdDesc == null)
					return;

				switch (dgCommands.CurrentCell.ColumnIndex)
				{
					case 0:
						cmdDesc.ControlName = dgCommands.SelectedRows[0].Cells[0].Value.ToString();
						// An existing control binds the descriptor to it: nothing will be created,
						// the type and label cells are refreshed from the control, and the type is
						// locked. CreateNew flags creation and unlocks the type.
						if (cmdDesc.ControlName != "CreateNew")
						{
							cmdDesc.MarkAdded = false;
							cmdDesc.Control = (Control)Common.GetFormControl(BindingManager.ParentControl, cmdDesc.ControlName);
							cmdDesc.ControlType = cmdDesc.Control.GetType();
							dgCommands.Rows[dgCommands.SelectedRows[0].Index].Cells[2].Value = cmdDesc.Control.GetType().Name.ToString();
							dgCommands.Rows[dgCommands.SelectedRows[0].Index].Cells[2].ReadOnly = true;
							// LinkLabel text is read directly; any other control is read as a
							// ButtonBase.
							if (cmdDesc.Control.GetType() == typeof(LinkLabel))
								dgCommands.Rows[dgCommands.SelectedRows[0].Index].Cells[1].Value = ((LinkLabel)cmdDesc.Control).Text;
							else
								dgCommands.Rows[dgCommands.SelectedRows[0].Index].Cells[1].Value = ((ButtonBase)cmdDesc.Control).Text;
						}
						else
						{
							cmdDesc.MarkAdded = true;
							dgCommands.Rows[dgCommands.SelectedRows[0].Index].Cells[2].ReadOnly = false;
						}
						break;

					case 1:
						// An emptied label cell is refilled with DisplayName and the descriptor is
						// left unchanged.
						if (dgCommands.SelectedRows[0].Cells[1].Value == null)
						{
							dgCommands.SelectedRows[0].Cells[1].Value = cmdDesc.DisplayName;
							break;
						}
						cmdDesc.DisplayName = dgCommands.SelectedRows[0].Cells[1].Value.ToString();
						// In this handler only label edits set _controlChanged, which later pushes
						// DisplayName to each control in UpdateControls.
						_controlChanged = true;
						break;

					case 2:
						// An unlisted type name leaves ControlType null.
						cmdDesc.ControlType = GetControlType(dgCommands.SelectedRows[0].Cells[2].Value.ToString());
						break;

					case 3:
						// PersistenceObject must be set, since its Name is read first. A match
						// selects a method target; any other choice sets Form, ClearForm or None
						// and resets target settings through Common.ResetCommandProperties.
						if (dgCommands.SelectedRows[0].Cells[3].Value.ToString() == BindingManager.PersistenceObject.Name)
							cmdDesc.TargetType = eTargetType.PersistenceMethod;
						else
						{
							switch (dgCommands.SelectedRows[0].Cells[3].Value.ToString())
							{
								case "Form":
									cmdDesc.TargetType = eTargetType.Form;
									break;
								case "Clear Form Command":
									cmdDesc.TargetType = eTargetType.ClearForm;
									break;
								default:
									cmdDesc.TargetType = eTargetType.None;
									break;
							}
							Common.ResetCommandProperties(cmdDesc);
						}
						break;
				}
			}
		}

		/// <summary>
		///  Addes Glue for command control.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void dgCommands_CellClick(object sender, DataGridViewCellEventArgs e)
		{
			if (dgCommands.CurrentCell != null)
			{
				ListCommandDescriptor cmdDesc = (ListCommandDescriptor)Common.GetComandDescriptorAtIndex(dgCommands.SelectedRows[0].Index, BindingManager.CommandDescriptors);
				if (cmdDesc == null)
					return;

				if (e.RowIndex < 0)
					return;
				// Columns 4 and 5 are the button columns for the target editor and the dependents
				// dialog; clicks elsewhere do nothing.
				switch (dgCommands.CurrentCell.ColumnIndex)
				{
					case 4: //SetTargetPropertyDialog
						SetTargetProperties(cmdDesc);
						break;
					case 5: //Set Dependents Dialog
						SetDependentConfiguration(cmdDesc);
						break;

					default:
						return;
				}
			}
		}

		/// <summary>
		///  In the tree mouse down & move event handler.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tvFields_MouseDown(object sender, MouseEventArgs e)
		{
			TreeNode tr = null;
			try
			{
				System.Drawing.Point p = new System.Drawing.Point(e.X, e.Y);
				tvFields.PointToClient(p);
				// The mouse coordinates are used as given for hit testing, and the node under
				// them, or null, becomes SelectedNode; any exception is swallowed.
				tr = tvFields.GetNodeAt(p);
				tvFields.SelectedNode = tr;
				if (tr == null)
					return;
				if (!tr.Bounds.Contains(p))
					return;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		///  Clears the selected nodes list.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void tvFields_LostFocus(object sender, EventArgs e)
		{
			tvFields.SelNodes.Clear();
		}

		private void tvFields_ItemDrag(object sender, ItemDragEventArgs e)
		{
			// The dragged TreeNode is the payload, and dgFields_DragEnter accepts only that
			// format.
			DoDragDrop(e.Item, DragDropEffects.Move);
		}

		private void dgFields_DragEnter(object sender, DragEventArgs e)
		{
			if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode"))
				e.Effect = DragDropEffects.Move;
		}

		private void dgFields_DragDrop(object sender, DragEventArgs e)
		{
			// The drop adds the tree's selected nodes through btnFldAdd_Click rather than reading
			// the dropped node itself.
			if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode"))
				btnFldAdd_Click(sender, e);
		}

		#endregion

		#region Properties
		/// <summary>
		/// DesignerClass
		/// </summary>
		public ListFormManagerDesigner FieldDesigner
		{
			get
			{
				return _fbMgrDesigner;
			}
			set
			{
				_fbMgrDesigner = value;
			}
		}

		public ListFormManager BindingManager
		{
			get
			{
				return _fbMgr;
			}
			set
			{
				_fbMgr = value;
			}
		}
		#endregion

		private void cmbTargetGrid_SelectedIndexChanged(object sender, EventArgs e)
		{
			// 'Create New' resets the base name for a new grid; any other item is the name of an
			// existing grid for GetTargetGrid to find.
			if (cmbTargetGrid.SelectedItem.ToString() == "Create New")
				grdName = "dataGridView1";
			else
				grdName = cmbTargetGrid.SelectedItem.ToString();
		}

		private void chkShowAll_CheckedChanged(object sender, EventArgs e)
		{
			// Rebuilds the tree so the hidden properties appear or disappear.
			InitializeNode();
		}

		private void btnApply_Click(object sender, EventArgs e)
		{
			//Set the target grid
			// There are 3 possibilities
			// 1) The fields result in a new grid being created
			// 2) The fields result in an existing grid getting modified
			// 3) No grid with fields has been created
			GetTargetGrid();

			ValidateGrid();
			CreateCommands();

			// Add glue code to all changed commands
			if (_controlChanged)
			{
				UpdateControls();
			}

			// Tells Cancel that applied changes are already on the form; Apply stays disabled
			// until the next edit.
			_applied = true;
			btnApply.Enabled = false;
		}

		void OnHelpClicked(object sender, CancelEventArgs e)
		{
			ShowHelp("List");
		}
	}
}
