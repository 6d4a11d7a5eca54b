/*
 * Runs a design-time dialog that edits a ListFormManager's field and command descriptors and the
 * GridView they are bound to. The constructor stores the designer and its component, and Load
 * fills the target-grid combo, the domain and persistence labels, the existing bindings, the
 * command combo items and a tree of the domain type's properties. Most edits only set MarkAdded or
 * MarkDeleted flags on descriptors and change the two grids. OK and Apply commit the flags through
 * GetTargetGrid and then CreateCommands. Cancel restores the original field list and clears delete
 * marks, unless Apply has already run, in which case it commits like OK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Web.UI;
using EnvDTE80;
using VSLangProj80;
using TierDeveloper.Web.UI.WebControls.Designer;
using System.Drawing;
using VSLangProj;
using TierDeveloper.Web.UI.Dialogs;
using System.ComponentModel.Design;
using TierDeveloper.Web.Utility;
using TierDeveloper.Web.UI.WebControls;
using System.Web.UI.WebControls;
using System.ComponentModel;
using Control = System.Web.UI.Control;
using Button = System.Web.UI.WebControls.Button;
using IButtonControl = System.Web.UI.WebControls.IButtonControl;
using DataGrid = System.Web.UI.WebControls.DataGrid;
using TreeNode = System.Windows.Forms.TreeNode;
using TreeNodeCollection = System.Windows.Forms.TreeNodeCollection;
using DTEManager = TierDeveloper.Windows.Forms.Utility.DTEManager;

namespace TierDeveloper.Web.UI.WebControls.ListForms
{
	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	public partial class ListFormConfiguration : BaseForm
	{
        /// <summary>
        /// True until FillExistingBinding finishes. dgFields_CellValueChanged ignores every change
        /// while it is true, so rows added during loading do not write back into their descriptors.
        /// </summary>
        private bool bLoading = true;
        #region Fields
		/// <summary>
		/// Backing fields for the ListControlDesigner and ListControl properties at the end of the
		/// class.
		/// </summary>
		private ListFormManagerDesigner _fbMgrDesigner;
		private ListFormManager _fbMgr;
        /// <summary>
        /// The GridView that GetTargetGrid last created or found. AddGridViewColumn adds columns to
        /// it, and GetTargetGrid returns it.
        /// </summary>
        private GridView _grdvControl;
		/// <summary>
		/// Set by every edit. It is also set by ValidateGrid when that method removes columns. OK,
		/// and Cancel after Apply, call Common.RefreshControls only when it is true.
		/// </summary>
		private bool _modified;
		/// <summary>
		/// Set by Apply. Once true, Cancel no longer rolls back: it validates the grid and closes
		/// with DialogResult.OK.
		/// </summary>
		private bool _applied;
		/// <summary>
		/// Snapshot taken by btnDomainBrowse_Click before the first domain-object change. It stays
		/// null when the domain object is never changed, and Cancel then skips restoring the field
		/// list.
		/// </summary>
		private string _origDomainObject;
		/// <summary>
		/// A copy of the descriptor references taken once. Repeated domain changes therefore still
		/// roll back to the state the dialog opened with.
		/// </summary>
		private ArrayList _origFieldDescriptors;
        /// <summary>
        /// First candidate ID for a new grid in GetTargetGrid. PopulateTargetGridBox overwrites it
        /// with the existing target grid's ID when it finds that grid.
        /// </summary>
        string grdName = "gridview1";
		#endregion

		#region event handlers

		#region constructor
		/// <summary>
		/// Keeps the designer and casts its Component to ListFormManager. Any failure, such as a
		/// component of another type, is shown in a message box, which can leave ListControl unset.
		/// </summary>
		public ListFormConfiguration(ListFormManagerDesigner pMgrDesigner)
            : base("ListFormManager\\Configuration")
		{
            try
            {
                InitializeComponent();
                this.ListControlDesigner = pMgrDesigner;
                this.ListControl = (ListFormManager)pMgrDesigner.Component;
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
		}
		#endregion

		#region form load
		/// <summary>
		/// Order matters here. The domain object is chosen first because the later steps read it.
		/// PopulateTargetGridBox runs before InitializeControlComboBox because it disables the
		/// combo when an existing target grid matches, and InitializeControlComboBox resets the
		/// selection to "Create New" only while the combo is enabled.
		/// </summary>
		private void FieldBindingConfiguration_Load(object sender, System.EventArgs e)
		{
			try
			{
				if (this.ListControl.DomainObject == null)
				{
					// The wizard receives the ITypeDiscoveryService from the component's Site so
					// it can list types from the project's referenced assemblies.
					using (ObjectSelectionWizard dlg = new ObjectSelectionWizard((ITypeDiscoveryService)this.ListControl.Site.GetService(typeof(ITypeDiscoveryService))))
					{
						DialogResult dlgRes = dlg.ShowDialog(this);
						if (dlgRes == DialogResult.OK)
						{
							this.ListControl.DomainObject = dlg.SelectedDomainObject.FullName;
							this.ListControl.PersistenceObject = dlg.SelectedPersistentObject.FullName;
                            // These target items are cleared and rebuilt by
                            // InitializeControlComboBox later in this method.
                            if (this.ListControl.PersistenceObject != null && this.ListControl.PersistenceObject != string.Empty)
                            {
                                this.colCmdTarget.Items.Add(this.ListControl.PersistenceObjectName);
                            }
                            this.colCmdTarget.Items.Add("Form");
                            this.colCmdTarget.Items.Add("Clear Form Command");
                        }
						else
						{
							// Closes the dialog as cancelled. Since _applied is false and no
							// snapshot exists, this only clears delete marks. Load still continues
							// to the population steps below after this call.
							this.btnCancel_Click(sender, e);
						}
					}
				}
                // These calls always run, whether the domain object was already set or was just
                // chosen.
                PopulateTargetGridBox();
                this.FillControls(this.ListControl);
                this.FillExistingBinding();
                this.InitializeControlComboBox();
                this.InitializeNode();
                this.CenterToScreen();
                // Apply stays disabled until an edit enables it.
                this.btnApply.Enabled = false;
                // Remove is usable only when at least one command descriptor exists.
                if (this.ListControl.CommandDescriptors.Count == 0)
                {
                    this.btnCmdRemove.Enabled = false;
                }
                else
                {
                    btnCmdRemove.Enabled = true;
                }

                if (this.ListControl.FieldDescriptors.Count == 0)
                {
                    // With no fields there is nothing to remove or reorder, so all three field
                    // buttons start disabled.
                    this.btnFldRemove.Enabled = this.btnFldUp.Enabled = this.btnFldDown.Enabled = false;
                }
                else
                {
                    this.btnFldRemove.Enabled = this.btnFldUp.Enabled = this.btnFldDown.Enabled = true;
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

		#endregion

		#region btnCancel_Click
		/// <summary>
		/// Behaves in one of two ways. After Apply, it prunes columns with no descriptor, refreshes
		/// if anything changed and reports OK. Otherwise it restores the snapshot, if one was
		/// taken, and clears every MarkDeleted flag so that pending removals are dropped.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			if (this._applied)
			{
				this.ValidateGrid();
				if (this._modified)
				{
					Common.RefreshControls(ListControl);
				}
				// DialogResult is set before Close so the caller sees OK even though the Cancel
				// button was pressed.
				this.DialogResult = DialogResult.OK;
			}
			else
			{
				this.DialogResult = DialogResult.Cancel;
				if (this._origFieldDescriptors != null)
				{
					// Restores the domain type name together with the field list so the tree and
					// the descriptors match again.
					this.ListControl.DomainObject = this._origDomainObject;
					this.ListControl.FieldDescriptors.Clear();
					foreach (FieldDescriptor origDs in this._origFieldDescriptors)
					{
						this.ListControl.FieldDescriptors.Add(origDs);
					}
				}
				// Commands removed in the grid but not yet committed stay in the descriptor list,
				// unmarked.
				foreach (ListCommandDescriptor cmdDs in this.ListControl.CommandDescriptors)
				{
					cmdDs.MarkDeleted = false;
				}
				foreach (FieldDescriptor fldDs in this.ListControl.FieldDescriptors)
				{
					fldDs.MarkDeleted = false;
				}
			}
			this.Close();
		}
		#endregion

		#region btnOk_Click
		/// <summary>
		/// GetTargetGrid runs first. It removes MarkDeleted descriptors and adds columns for
		/// MarkAdded ones, so ValidateGrid afterwards drops exactly the BoundFields that no longer
		/// have a descriptor. CreateCommands then creates controls for the new commands.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
			this.GetTargetGrid();
            this.CreateCommands();

			this.ValidateGrid();
			if (this._modified)
			{
					Common.RefreshControls(ListControl);
			}
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
		#endregion

		#region btnApply_Click
		/// <summary>
		/// Commits like OK but leaves the dialog open and skips ValidateGrid. Setting _applied
		/// makes a later Cancel keep these changes.
		/// </summary>
		private void btnApply_Click(object sender, System.EventArgs e)
		{
			this.GetTargetGrid();
			this.CreateCommands();
			this._applied = true;
			this.btnApply.Enabled = false;
		}
		#endregion

		#region btnFldAdd_Click
		/// <summary>
		/// The tree built by InitializeNode is flat, so checking top-level nodes covers every
		/// field. Each multi-selected node is passed to AddField, which rejects duplicates.
		/// </summary>
		private void btnFldAdd_Click(object sender, System.EventArgs e)
		{
			TreeNodeCollection tvNodes = this.tvFields.Nodes;
			foreach (TreeNode node in tvNodes)
			{
				if (this.tvFields.IsSelectedNode(this.tvFields.SelNodes, node))
				{
					this.AddField(node.Text);
				}
			}
		}
		#endregion

        #region btnCmdAdd_Click
        /// <summary>
        /// A command needs a persistence type. When none is set, one is requested first, and
        /// choosing it discards all existing command descriptors. Cancelling that dialog adds
        /// nothing.
        /// </summary>
        private void btnCmdAdd_Click(object sender, System.EventArgs e)
		{
            if (this.ListControl.PersistenceObjectType == null)
			{
				using (ObjectSelection dlg = new ObjectSelection(PageType.PersistentObjectPage))
				{
					dlg.SelectedObject = this.ListControl.PersistenceObjectType;
					dlg.Assemblies = DTEManager.GetReferencedAssemblies((ITypeDiscoveryService)this.ListControl.Site.GetService(typeof(ITypeDiscoveryService)));
					DialogResult dlgRes = dlg.ShowDialog(this);
					if (dlgRes == DialogResult.OK)
					{
						// The list is cleared before UpdateCommands, so UpdateCommands finds no
						// descriptors here and only empties the command grid.
						this.ListControl.CommandDescriptors.Clear();
                        this.ListControl.PersistenceObject = dlg.SelectedObject.FullName;
                        string szPersistenceObject = this.ListControl.PersistenceObject;
                        // Keeps the text after the last dot. For "App.Data.OrderStore",
                        // LastIndexOf gives 8, so the text starts at 9 with length 19 - 9 = 10,
                        // giving "OrderStore".
                        this.txtPersistObject.Text = szPersistenceObject.Substring(szPersistenceObject.LastIndexOf('.') + 1, (szPersistenceObject.Length - (szPersistenceObject.LastIndexOf('.') + 1)));
						// The text before the last dot is the namespace, "App.Data" in the same
						// example.
						this.lblPrNamespace.Text = szPersistenceObject.Substring(0, (szPersistenceObject.LastIndexOf('.')));
						this.colCmdTarget.Items.Clear();
						if (this.ListControl.PersistenceObject != null && this.ListControl.PersistenceObject != "")
						{
							this.colCmdTarget.Items.Add(this.ListControl.PersistenceObjectName);
						}
                        this.colCmdTarget.Items.Add("Form");
                        this.colCmdTarget.Items.Add("Clear Form Command");
                        this.UpdateCommands();
						this.AddCommand();
					}
				}
			}
			else
			{
				// A persistence type already exists, so the row is added directly.
				this.AddCommand();
			}
		}
		#endregion

		#region dgCommands_UserDeletingRow
		/// <summary>
		/// Runs before the grid removes the row. The descriptor is only marked here and is removed
		/// by CreateCommands on commit. Rows.Count still includes the row being deleted, so a count
		/// of 1 means the grid is about to be empty.
		/// </summary>
		private void dgCommands_UserDeletingRow(object sender, System.Windows.Forms.DataGridViewRowCancelEventArgs e)
		{
			try
			{
				this.MarkRemovedCommand();
				if (this.dgCommands.Rows.Count == 1)
				{
					this.btnCmdRemove.Enabled = false;
				}
			}
			catch {}
            // Runs even when marking failed, because the catch above swallows every exception.
            this.btnApply.Enabled = this._modified = true;
		}
		#endregion

		#region btnCmdRemove_Click
		/// <summary>
		/// Marks the selected command, then removes its row itself, so the count is checked against
		/// 0 after removal. With no selected row, SelectedRows[0] throws and the catch ignores it.
		/// </summary>
		private void btnCmdRemove_Click(object sender, System.EventArgs e)
		{
			try
			{
				this.MarkRemovedCommand();
				this.dgCommands.Rows.Remove(this.dgCommands.SelectedRows[0]);
				if (this.dgCommands.Rows.Count == 0)
				{
					this.btnCmdRemove.Enabled = false;
				}
			}
			catch {}
            this.btnApply.Enabled = this._modified = true;
		}
		#endregion

		#region btnDomainBrowse_Click
		/// <summary>
		/// Acts only on OK when the type differs from the current one. It clears all field
		/// descriptors and rows, because fields of the old type cannot bind to the new one, then
		/// rebuilds the property tree.
		/// </summary>
		private void btnDomainBrowse_Click(object sender, System.EventArgs e)
		{
			using (ObjectSelection dlg = new ObjectSelection(PageType.DomainObjectPage))
			{
				dlg.SelectedObject = this.ListControl.DomainObjectType;
				dlg.Assemblies = DTEManager.GetReferencedAssemblies((ITypeDiscoveryService)ListControl.Site.GetService(typeof(ITypeDiscoveryService)));
				DialogResult dlgRes = dlg.ShowDialog();
				if (dlgRes == DialogResult.OK && this.ListControl.DomainObjectType != dlg.SelectedObject)
				{
					// The snapshot is taken only once, so Cancel returns to the state the dialog
					// opened with.
					if (this._origFieldDescriptors == null)
					{
						this._origDomainObject = this.ListControl.DomainObject;
						this._origFieldDescriptors = new ArrayList(this.ListControl.FieldDescriptors);
					}
					this.ListControl.FieldDescriptors.Clear();
					this.dgFields.Rows.Clear();
                    this.ListControl.DomainObject = dlg.SelectedObject.FullName;
                    string szDomainObject = this.ListControl.DomainObject;
                    // Shows only the class name, using the same last-dot split as the persistence
                    // browse.
                    this.txtDomainObject.Text = szDomainObject.Substring(szDomainObject.LastIndexOf('.') + 1, (szDomainObject.Length - (szDomainObject.LastIndexOf('.') + 1)));
					this.InitializeNode();
				}
			}
		}
		#endregion

        #region btnPersistBrowse_Click
        /// <summary>
        /// Preselects the current persistence type when there is one. On OK with a different type,
        /// it discards all commands and rebuilds the target choices so they include the new type's
        /// name.
        /// </summary>
        private void btnPersistBrowse_Click(object sender, System.EventArgs e)
		{
			using (ObjectSelection dlg = new ObjectSelection(PageType.PersistentObjectPage))
			{
                if (this.ListControl.PersistenceObjectType != null)
				{
                    dlg.SelectedObject = this.ListControl.PersistenceObjectType;
				}					
				dlg.Assemblies = DTEManager.GetReferencedAssemblies((ITypeDiscoveryService)this.ListControl.Site.GetService(typeof(ITypeDiscoveryService)));
				DialogResult dlgRes = dlg.ShowDialog(this);
				if (dlgRes == DialogResult.OK)
				{
                    if (this.ListControl.PersistenceObjectType != dlg.SelectedObject)
					{
                        this.ListControl.CommandDescriptors.Clear();
                        this.ListControl.PersistenceObject = dlg.SelectedObject.FullName;
                        string szPersistenceObject = this.ListControl.PersistenceObject;
                        this.txtPersistObject.Text = szPersistenceObject.Substring(szPersistenceObject.LastIndexOf('.') + 1, (szPersistenceObject.Length - (szPersistenceObject.LastIndexOf('.') + 1)));
						this.lblPrNamespace.Text = szPersistenceObject.Substring(0, (szPersistenceObject.LastIndexOf('.')));
						this.colCmdTarget.Items.Clear();
                        if (this.ListControl.PersistenceObject != null && this.ListControl.PersistenceObject != "")
						{
							this.colCmdTarget.Items.Add(this.ListControl.PersistenceObjectName);
						}
                        this.colCmdTarget.Items.Add("Form");
                        this.colCmdTarget.Items.Add("Clear Form Command");
                        this.UpdateCommands();
					}
				}
			}
        }
        #endregion

        #region UpdateCommands
        /// <summary>
        /// Rebuilds the command grid after the persistence type changes. It removes commands that
        /// target persistence methods, then re-adds rows only for descriptors whose control still
        /// exists on the page and drops the rest.
        /// </summary>
        private void UpdateCommands()
        {
            // Walks backwards so a Remove does not shift the descriptors still to be visited. With
            // three descriptors where indexes 1 and 2 are persistence methods, removing 2 and then
            // 1 leaves index 0 untouched.
            int indx =  ListControl.CommandDescriptors.Count - 1;
            for (int index = indx; index >= 0; index--)
            {
                CommandDescriptor cd = ListControl.CommandDescriptors[index];
                if (cd.TargetType == eTargetType.PersistenceMethod)
                {
                    ListControl.CommandDescriptors.Remove(cd);
                }
            }
            this.dgCommands.Rows.Clear();

            // Iterates a copy so that removing from CommandDescriptors inside the loop does not
            // disturb the enumeration.
            ArrayList cmDs = new ArrayList(this.ListControl.CommandDescriptors);

            foreach (ListCommandDescriptor cmdDescriptor in cmDs)
            {
                if (ListControl.GetControl(cmdDescriptor.ControlName) == null)
                {
                    this.ListControl.CommandDescriptors.Remove(cmdDescriptor);
                }
                else
                {
                    this.AddCommand(cmdDescriptor, 2);
                }
            }
        }
        #endregion

        #region btnFldNConvention_Click
        /// <summary>
        /// The naming convention is replaced only when the dialog returns OK.
        /// </summary>
        private void btnFldNConvention_Click(object sender, System.EventArgs e)
		{
			using (NamingConvention dlg = new NamingConvention(this.ListControl.NamingConvention))
			{
				DialogResult dlgRes = dlg.ShowDialog(this);
				if (dlgRes == DialogResult.OK)
				{
					this.ListControl.NamingConvention = dlg.Convention;
				}
			}
		}
		#endregion

		#region dgFields_CellValueChanged
		/// <summary>
		/// Ignored during loading or when no cell is current. The descriptor is found by the
		/// property name shown in column 0 of the selected row, and the case is chosen from the
		/// current cell's column, not from e.ColumnIndex.
		/// </summary>
		private void dgFields_CellValueChanged(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
            if (this.dgFields.CurrentCell != null && this.bLoading == false)
			{
                FieldDescriptor fDs = Common.GetFieldDescriptorByDisplayName(this.ListControl.FieldDescriptors, dgFields.SelectedRows[0].Cells[0].Value.ToString());				
				this._modified = true;
				switch(this.dgFields.CurrentCell.ColumnIndex)
				{
					case 0:
					case 1:
					case 2:
						// Columns 0 to 2 all re-read the control type from column 2's text.
						// UpdateComboBox then returns early when column 3 is a text cell, as it is
						// in this form's column layout.
						fDs.ControlType = Common.GetControlType(this.dgFields.SelectedRows[0].Cells[2].Value.ToString());
                        this.UpdateComboBox(ref fDs);
						break;
					case 3:
						// The target grid may not exist yet, for example before the first commit,
						// so grView can be null.
						GridView grView = (GridView)this.ListControl.GetControl(this.ListControl.TargetGrid);
						string szCellHeader = "";
						if (this.dgFields.SelectedRows[0].Cells[3].Value != null)
						{
							szCellHeader = this.dgFields.SelectedRows[0].Cells[3].Value.ToString();
						}
						if (szCellHeader != string.Empty)
						{
							if (grView != null)
							{
								// When the column already exists on the design surface, its header
								// is changed directly. Otherwise the text is stored in
								// CellHeaderText for AddGridViewColumn to use later.
								DataControlField dcField = this.ListControl.GetControl(grView, fDs.ControlName);
								if (dcField != null)
								{
									dcField.HeaderText = szCellHeader;
								}
								else
								fDs.CellHeaderText = szCellHeader;
							}
							else
								fDs.CellHeaderText = this.dgFields.SelectedRows[0].Cells[3].Value.ToString();
						}
						else
						{
							// An empty header is refused by writing the old header back. That
							// write raises this event again, and the second pass stores a
							// non-empty header unless CellHeaderText was itself empty.
							this.dgFields.SelectedRows[0].Cells[3].Value = fDs.CellHeaderText;
						}
						break;

					case 4:
                        this.SetValidator(fDs);
						break;
				}
			}
		}

		#endregion

		#region dgFields_CellClick
		/// <summary>
		/// Clicking column 5 opens a property editor on the validator whose name the selected row's
		/// descriptor holds.
		/// </summary>
		private void dgFields_CellClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			if (this.dgFields.CurrentCell != null)
			{
				if (this.dgFields.CurrentCell.ColumnIndex == 5)
				{
                    FieldDescriptor fDs = Common.GetFieldDescriptorByDisplayName(ListControl.FieldDescriptors, dgFields.SelectedRows[0].Cells[0].Value.ToString());					
					BaseValidator val;
					val = (BaseValidator)this.ListControl.GetControl(fDs.ValidatorName);
					using (PropertyEditor propEditor = new PropertyEditor(val))
					{
						DialogResult dlgRes = propEditor.ShowDialog();
					}
				}
			}
		}
		#endregion

		#region btnFldUp_Click
		/// <summary>
		/// Moves the selected field one row up. If the field already has a GridView column
		/// (MarkAdded false), MoveColumn also moves that column. Otherwise only the descriptor list
		/// and the rows are reordered, because GetTargetGrid later appends new columns in
		/// descriptor order. Example: rows A, B, C with C selected become A, C, B.
		/// </summary>
		private void btnFldUp_Click(object sender, System.EventArgs e)
		{
			try
			{
				int currRow = this.dgFields.SelectedRows[0].Index;
				if (currRow > 0)
				{
					// Each row's Tag holds its descriptor. Both AddField overloads set it.
					FieldDescriptor fDs = (FieldDescriptor)this.dgFields.Rows[currRow].Tag;
					//if the field has not been added to the control... we don't need to move it..
					if (!fDs.MarkAdded)
					{
						this.MoveColumn(fDs, currRow - 1);
					}
						//we are just manipulating the display.. the column indexes are not important since the won't be used later
						//when we reterieve the grid.
					else
					{
						// The descriptor list and the grid rows are reordered together; the row's
						// descriptor is found through its Tag.
						this.ListControl.FieldDescriptors.Remove(fDs);
						this.MoveRow(currRow - 1);
						this.ListControl.FieldDescriptors.Insert(currRow - 1, fDs);
					}
				}
			}
			catch //error thrown when user presses up/down with no selected row. Do nothing at this point.
			{
			}
		}

		/// <summary>
		/// Reorders the descriptor list, the dgFields rows and the GridView columns to the same
		/// index. This assumes that descriptor positions, row positions and grid column positions
		/// all line up.
		/// </summary>
		private void MoveColumn(FieldDescriptor fDs, int pIndex)
		{
			this.ListControl.FieldDescriptors.Remove(fDs);
			this.MoveRow(pIndex);
			this.ListControl.FieldDescriptors.Insert(pIndex, fDs);
			GridView grdView = (GridView)this.ListControl.GetControl(this.ListControl.TargetGrid);
			DataControlField dcField = this.ListControl.GetControl(grdView, fDs.ControlName);
			grdView.Columns.Remove(dcField);
			grdView.Columns.Insert(pIndex, dcField);
			this._modified = true;
		}

		#endregion

		#region btnFldDown_Click
		/// <summary>
		/// Mirror of btnFldUp_Click. The last row cannot move down, so currRow must be below
		/// Rows.Count - 1.
		/// </summary>
		private void btnFldDown_Click(object sender, System.EventArgs e)
		{
			try
			{
				int currRow = this.dgFields.SelectedRows[0].Index;
				if (currRow < this.dgFields.Rows.Count - 1)
				{
					FieldDescriptor fDs = (FieldDescriptor)this.dgFields.Rows[currRow].Tag;
					//if the field has not been added to the control... we don't need to move it..
					if (!fDs.MarkAdded)
					{
						this.MoveColumn(fDs, currRow + 1);
					}
					//we are just manipulating the display.. the column indexes are not important since the won't be used later
					//when we reterieve the grid.
					else
					{
						this.ListControl.FieldDescriptors.Remove(fDs);
						this.MoveRow(currRow + 1);
						this.ListControl.FieldDescriptors.Insert(currRow + 1, fDs);
					}
				}
			}
			catch //error thrown when user presses up/down with no selected row. Do nothing at this point.
			{
			}
		}
		#endregion

		#region dgFields_UserDeletingRow
		/// <summary>
		/// Runs before the grid removes the row, so the button states below are computed while that
		/// row is still counted. For example, deleting one of two rows leaves Up and Down enabled.
		/// </summary>
		private void dgFields_UserDeletingRow(object sender, System.Windows.Forms.DataGridViewRowCancelEventArgs e)
		{
			if (this.dgFields.Rows.Count == 0) { return; }
			try
			{
                int currRow = this.dgFields.SelectedRows[0].Index;
                if (currRow >= 0 && currRow <= (this.dgFields.Rows.Count - 1))
				{
					// The new row is discarded at once. Only the selected row is used.
					DataGridViewRow tmpRow = new DataGridViewRow();
					tmpRow = this.dgFields.SelectedRows[0];

					// Marks the descriptor by display name. Actual removal happens in
					// GetTargetGrid on commit.
					this.MarkRemovedFieldDescriptor(tmpRow.Cells[0].Value.ToString(), tmpRow.Index);
				}
			}
			catch {}
            this.btnApply.Enabled = this._modified = true;
            if (this.dgFields.Rows.Count > 0)
            {
                this.btnFldRemove.Enabled = true;
            }
            else
            {
                this.btnFldRemove.Enabled = false;
            }

            if (this.dgFields.Rows.Count > 1)
            {
                this.btnFldDown.Enabled = this.btnFldUp.Enabled = true;
            }
            else
            {
                this.btnFldDown.Enabled = this.btnFldUp.Enabled = false;
            }
		}
		#endregion

		#region btnFldRemove_Click
		/// <summary>
		/// Unlike the delete-key path, this marks the field, removes its row and then selects the
		/// row above, so the counts below reflect the removal. If the first row is removed, no row
		/// is selected here.
		/// </summary>
		private void btnFldRemove_Click(object sender, System.EventArgs e)
		{    
			try
			{
                if (this.dgFields.Rows.Count == 0) { return; }
                // With no selection, SelectedRows[0] throws rather than returning null, and the
                // catch below ignores it.
                if (dgFields.SelectedRows[0] != null)
                {
                    int currRow = this.dgFields.SelectedRows[0].Index;
                    if (currRow >= 0 && currRow <= (this.dgFields.Rows.Count - 1))
				    {
					    DataGridViewRow tmpRow = new DataGridViewRow();
					    tmpRow = this.dgFields.SelectedRows[0];
					    this.MarkRemovedFieldDescriptor(tmpRow.Cells[0].Value.ToString(), tmpRow.Index);
					    this.dgFields.Rows.Remove(tmpRow);
					    if (currRow > 0)
					    {
						    this.dgFields.Rows[currRow - 1].Selected = true;
					    }
				    }
                }
            }
			catch {}
            this.btnApply.Enabled = this._modified = true;
            if (this.dgFields.Rows.Count > 0)
            {
                this.btnFldRemove.Enabled = true;
            }
            else
            {
                this.btnFldRemove.Enabled = false;
            }

            if (this.dgFields.Rows.Count > 1)
            {
                this.btnFldDown.Enabled = this.btnFldUp.Enabled = true;
            }
            else
            {
                this.btnFldDown.Enabled = this.btnFldUp.Enabled = false;
            }
		}
		#endregion

		#region dgCommands_CellValueChanged
		/// <summary>
		/// The descriptor is looked up from the selected row's index, so this relies on dgCommands
		/// rows and CommandDescriptors keeping the same order. The case is chosen from the current
		/// cell's column.
		/// </summary>
		private void dgCommands_CellValueChanged(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			if (this.dgCommands.CurrentCell != null)
				{
				ListCommandDescriptor cmDs = (ListCommandDescriptor)Common.GetCommandDescritor(this.dgCommands.SelectedRows[0].Index, this.ListControl.CommandDescriptors);

				this._modified = true;
				Control ctrl;
				switch (this.dgCommands.CurrentCell.ColumnIndex)
				{
					case 0:
						cmDs.ControlName = this.dgCommands.SelectedRows[0].Cells[0].Value.ToString();
						// Choosing an existing control binds the descriptor to it. The label and
						// type are copied from the control, the type cell is locked, and MarkAdded
						// is cleared so CreateCommands will not create it again.
						if (this.dgCommands.SelectedRows[0].Cells[0].Value.ToString() != "CreateNew")
						{
							ctrl = this.ListControl.GetControl(cmDs.ControlName);
							this.dgCommands.SelectedRows[0].Cells[1].Value = ((IButtonControl)ctrl).Text;
							this.dgCommands.SelectedRows[0].Cells[2].Value = ctrl.GetType().Name.ToString();
							this.dgCommands.SelectedRows[0].Cells[2].ReadOnly = true;
							cmDs.ControlName = ctrl.ID;
							cmDs.ControlType = ctrl.GetType();
							cmDs.MarkAdded = false;
						}
						else
						{
							// "CreateNew" means a new control is created on commit. The type
							// becomes editable, and the label defaults to "Command" plus the
							// descriptor count, for example "Command3" when three descriptors
							// exist.
							cmDs.MarkAdded = true;
							this.dgCommands.SelectedRows[0].Cells[2].ReadOnly = false;
							this.dgCommands.SelectedRows[0].Cells[1].Value = "Command" + this.ListControl.CommandDescriptors.Count.ToString();
						}
						break;
					case 1:
						// A cleared label is refilled from the descriptor. A new label also
						// renames the existing button or link button on the page immediately.
						if (this.dgCommands.SelectedRows[0].Cells[1].Value == null)
						{
							this.dgCommands.SelectedRows[0].Cells[1].Value = cmDs.Name;
						}
						else
						{
							cmDs.Name = this.dgCommands.SelectedRows[0].Cells[1].Value.ToString();						
						}
						ctrl = this.ListControl.GetControl(cmDs.ControlName);
						if (ctrl != null)
						{
							((IButtonControl)ctrl).Text = cmDs.Name;
						}
						break;
					case 2:
						cmDs.ControlType = Common.GetControlType(this.dgCommands.SelectedRows[0].Cells[2].Value.ToString());					
						break;
					case 3:
						// A persistence-method target leaves the switch early and keeps its
						// properties. Form, Clear Form and unknown targets go on to
						// Common.ResetCommandProperties.
						if (this.dgCommands.SelectedRows[0].Cells[3].Value.ToString() == this.ListControl.PersistenceObjectName)
						{
							cmDs.TargetType = eTargetType.PersistenceMethod;
							break;
						}
                        else if (this.dgCommands.SelectedRows[0].Cells[3].Value.ToString() == "Form")
						{
							cmDs.TargetType = eTargetType.Form;
						}
                        else if (this.dgCommands.SelectedRows[0].Cells[3].Value.ToString() == "Clear Form Command")
                        {
                            cmDs.TargetType = eTargetType.ClearForm;
                        }
                        else
                        {
                            cmDs.TargetType = eTargetType.None;
                        }
                        Common.ResetCommandProperties(cmDs);
                        break;
				}
			}
		}

		#endregion

		#region dgCommands_CellClick
		/// <summary>
		/// Column 4 opens the target-property editor and column 5 the dependent-command editor.
		/// Clicks on the header row (RowIndex -1) return before either opens.
		/// </summary>
		private void dgCommands_CellClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			if (this.dgCommands.CurrentCell != null)
			{
				ListCommandDescriptor cmDs= (ListCommandDescriptor)Common.GetCommandDescritor(this.dgCommands.SelectedRows[0].Index, this.ListControl.CommandDescriptors);
				if (e.RowIndex < 0) { return; }
				switch (this.dgCommands.CurrentCell.ColumnIndex)
				{
					case 4:
						this.SetTargetProperties(cmDs);
						break;
					case 5:
						this.SetDependentConfiguration(cmDs);
						break;
				}
			}
		}
		#endregion

		#region tvFields_MouseDown
		/// <summary>
		/// Selects the node under the pointer on mouse-down so that double-click and drag act on
		/// the clicked node. Any error is ignored.
		/// </summary>
		private void tvFields_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			TreeNode tn = null;
			try
			{
				Point p = new Point(e.X, e.Y);
				this.tvFields.PointToClient(p);

				tn = this.tvFields.GetNodeAt(p);
				this.tvFields.SelectedNode = tn;
				if (tn == null) { return; }
				if (!tn.Bounds.Contains(p)) { return; }
			}
			catch { }
		}

		#endregion

		#region tvFields_ItemDrag
		/// <summary>
		/// Starts a move drag carrying the dragged TreeNode. dgFields accepts it through DragEnter
		/// and DragDrop.
		/// </summary>
		private void tvFields_ItemDrag(object sender, ItemDragEventArgs e)
		{
			// Set the drag node and initiate the DragDrop
			this.DoDragDrop(e.Item, DragDropEffects.Move);
		} 
		#endregion

		#region dgFields_DragEnter
		/// <summary>
		/// Without setting Effect the drop is refused. Only TreeNode data, identified by its
		/// type-name format string, is accepted.
		/// </summary>
		private void dgFields_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode"))
			{
				// Valid data found. Let the data in the control.
				e.Effect = DragDropEffects.Move;
			}
		}
		#endregion

		#region dgFields_DragDrop
		/// <summary>
		/// The dropped node itself is not read. The Add handler adds every multi-selected node,
		/// which includes the dragged one because MouseDown selected it.
		/// </summary>
		private void dgFields_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
		{
			if (e.Data.GetDataPresent("System.Windows.Forms.TreeNode"))
			{
				this.btnFldAdd_Click(sender, e);
			}
		}
		#endregion

		#region tvFields_DoubleClick
		/// <summary>
		/// SelectedNode was set by tvFields_MouseDown for the clicked node.
		/// </summary>
		private void tvFields_DoubleClick(object sender, EventArgs e)
		{
			this.AddField(this.tvFields.SelectedNode.Text);
		}
		#endregion

		#region chkShowAll_CheckedChanged
		/// <summary>
		/// The tree is rebuilt so the Show All filter in InitializeNode takes effect.
		/// </summary>
		private void chkShowAll_CheckedChanged(object sender, EventArgs e)
		{
			this.InitializeNode();
		}
		#endregion
		#endregion

		#region methods
		#region SetTargetProperties
		/// <summary>
		/// Opens an editor that matches the command's target type. Form and persistence-method
		/// targets each fill an editor item and write results back only on OK. Any other target
		/// type opens nothing.
		/// </summary>
		private void SetTargetProperties(CommandDescriptor pCDs)
		{
			try
			{
				if (pCDs.TargetType == eTargetType.Form)
				{
					FormTargetItem FormItem = new FormTargetItem();
					FormItem.CommandDescriptor = pCDs;
					FormItem.ParameterDescriptors = pCDs.ParameterDescriptors;
					FormItem.FormControl = this.ListControl;

                    // The form list is loaded into Targets.TargetList before the editor opens.
                    Targets.TargetList = DTEManager.GetForms();

					if (pCDs.TargetFormPersistence != null)
					{
						FormItem.PersistenceObject = pCDs.TargetFormPersistence;
					}
					FormItem.TargetName = pCDs.PrimaryTarget;
					FormItem.TargetMethod = pCDs.PrimaryMethodDefinition;
					// Only the exact string "True" counts as true. Any other value, including
					// null, gives false.
					FormItem.AutoPopulate = pCDs.AutoPopulate == "True" ? true : false;
					using (PropertyEditor propEditor = new PropertyEditor(FormItem))
					{
						DialogResult dlgRes = propEditor.ShowDialog(this);
						if (dlgRes == DialogResult.OK && FormItem.TargetName != null)
						{
							pCDs.TargetFormPersistence = FormItem.PersistenceObject;
							pCDs.PrimaryMethodDefinition = FormItem.TargetMethod;
							// TargetMethod receives the PrimaryTarget value from before this edit,
							// because PrimaryTarget is overwritten on the next line.
							pCDs.TargetMethod = pCDs.PrimaryTarget;
							pCDs.PrimaryTarget = FormItem.TargetName;
							if (FormItem.AutoPopulate)
							{
								pCDs.AutoPopulate = "True";
							}
							else
								pCDs.AutoPopulate = "False";
						}
					}
				}
				else if (pCDs.TargetType == eTargetType.PersistenceMethod)
				{
					TargetItemForListControl targetItem = new TargetItemForListControl();
					targetItem.CommandDescriptor = pCDs;
					targetItem.PrimaryMethodParameters = pCDs.ParameterDescriptors;
                    // For persistence targets, the method list comes from the persistence object
                    // type.
                    Targets.TargetList = Common.GetMethods(this.ListControl.PersistenceObjectType);
					targetItem.PrimaryMethod = pCDs.PrimaryMethodDefinition;
					targetItem.FormControl = this.ListControl;
					using (PropertyEditor propEditor = new PropertyEditor(targetItem))
					{
						DialogResult dlgRes = propEditor.ShowDialog(this);
						// The method is written back only when one was chosen and it differs from
						// the current one.
						if (dlgRes == DialogResult.OK && targetItem.PrimaryMethod != null && pCDs.PrimaryMethodDefinition != targetItem.PrimaryMethod)
						{
							pCDs.PrimaryMethodDefinition = targetItem.PrimaryMethod;
						}
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		} 
		#endregion

		#region SetParametersConfiguration
		/// <summary>
		/// Opens the parameter dialog for the selected command row, seeded with the domain type,
		/// the row's target text (column 3), the command name (column 0) and the descriptor's
		/// parameters.
		/// </summary>
		private void SetParametersConfiguration(ListCommandDescriptor pCDs)
		{
			try
			{
				using (ParameterConfiguration dlg = new ParameterConfiguration(this.ListControl))
				{
					dlg.SelectedObject = DTEManager.GetType(this.ListControl.DomainObject, this.ListControl.DomainAssembly, (ITypeDiscoveryService)this.ListControl.Site.GetService(typeof(ITypeDiscoveryService)));
					dlg.SelectedTarget = this.dgCommands.SelectedRows[0].Cells[3].Value.ToString();
					dlg.SelectedCommand = this.dgCommands.SelectedRows[0].Cells[0].Value.ToString();
					dlg.ParameterDescriptors = pCDs.ParameterDescriptors;
					if (pCDs.PrimaryMethodDefinition != null)
					{
						// TrimStart with an empty char array trims leading white space.
						pCDs.PrimaryMethodDefinition = pCDs.PrimaryMethodDefinition.TrimStart(new char[0]);
					}
					if (pCDs.TargetType == eTargetType.PersistenceMethod)
					{
						// Keeps the text from the first space onward, so "void Load(int id)"
						// becomes " Load(int id)", leading space included.
						dlg.MethodDefinition = pCDs.PrimaryMethodDefinition.Substring(pCDs.PrimaryMethodDefinition.IndexOf(" "));
					}
					else
					{
						dlg.MethodDefinition = pCDs.PrimaryTarget;
					}
					DialogResult dlgRes = dlg.ShowDialog(this);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		} 
		#endregion

		#region SetDependentConfiguration
		/// <summary>
		/// Dependent commands are edited inside DependentsConfiguration, which receives the manager
		/// and this descriptor.
		/// </summary>
		private void SetDependentConfiguration(ListCommandDescriptor pCDs)
		{
			try
			{
                using (DependentsConfiguration dlg = new DependentsConfiguration(this.ListControl, typeof(ListCommandDescriptor), pCDs))
				{
					DialogResult dlgRes = dlg.ShowDialog(this);
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		} 
		#endregion
		#endregion

        private void dgCommands_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        #region AddCommand
        /// <summary>
        /// Adds a row for a command whose control already exists on the page. Form and ClearForm
        /// map to their fixed labels, and any other target type shows the persistence object name.
        /// Filling only four cells leaves the two button columns empty.
        /// </summary>
        private void AddCommand(ListCommandDescriptor pCDs, int szNoOfParam)
        {
            string target;

            if (pCDs.TargetType == eTargetType.Form)
            {
                target = "Form";
            }
            else if (pCDs.TargetType == eTargetType.ClearForm)
            {
                target = "Clear Form Command";
            }
            else
            {
                target = this.ListControl.PersistenceObjectName;
            }
            Control ctrl = ListControl.GetControl(pCDs.ControlName);

            string ctrlType = ctrl.GetType().Name;
            string ctrlText = string.Empty;

            // Any control that is not exactly a Button is read as a LinkButton, the only other
            // type InitializeControlComboBox offers.
            if (ctrl.GetType() == typeof(Button))
            {
                ctrlText = ((Button)ctrl).Text;
            }
            else
            {
                ctrlText = ((LinkButton)ctrl).Text;             
            }

            string[] cellVal = new string[4] { ctrl.ID, ctrlText, ctrlType, target };
            // The control already exists, so CreateCommands must not create it again.
            pCDs.MarkAdded = false;
            this.dgCommands.Rows.Add(cellVal);

            // Always true right after Add. The tooltips go on the row just added.
            if (this.dgCommands.Rows.Count > 0)
            {
                this.dgCommands.Rows[this.dgCommands.Rows.Count - 1].Cells[4].ToolTipText = "Property Editor";
                this.dgCommands.Rows[this.dgCommands.Rows.Count - 1].Cells[5].ToolTipText = "Dependent Commands";
            }
        }
        #endregion

        #region AddCommand
        /// <summary>
        /// Adds a placeholder command with control name "CreateNew". CreateCommands creates its
        /// real control on commit. With two existing descriptors the label is "Command2". The
        /// target is the persistence object name when one is set, otherwise "Form", and TargetType
        /// is set to match.
        /// </summary>
        private void AddCommand()
        {
            try
            {
                string szCount = "Command";
                string szControlText = szCount + this.ListControl.CommandDescriptors.Count.ToString();
                string target = "Form";
                if (this.ListControl.PersistenceObject != null && this.ListControl.PersistenceObject != "")
                {
                    target = this.ListControl.PersistenceObjectName;
                }

                string[] cellVal = new string[6] { "CreateNew", szControlText, "Button", target, "", "" };
                this.dgCommands.Rows.Add(cellVal);
                if (this.dgCommands.Rows.Count > 0)
                {
                    this.dgCommands.Rows[this.dgCommands.Rows.Count - 1].Cells[4].ToolTipText = "Property Editor";
                    this.dgCommands.Rows[this.dgCommands.Rows.Count - 1].Cells[5].ToolTipText = "Dependent Commands";
                }
                ListCommandDescriptor cmdDs = new ListCommandDescriptor((Control)this.ListControl);
                int i = this.dgCommands.Rows.Count;
                cmdDs.ControlName = "CreateNew";
                cmdDs.Name = szControlText;
                if (target == "Form")
                {
                    cmdDs.TargetType = eTargetType.Form;
                }
                else
                {
                    cmdDs.TargetType = eTargetType.PersistenceMethod;
                }   
                cmdDs.ControlType = typeof(Button);

                cmdDs.PrimaryTarget = "";
                cmdDs.MarkAdded = true;
                // The descriptor is appended in the same position as its row, which keeps the
                // index-based lookups in sync.
                this.ListControl.CommandDescriptors.Add(cmdDs);
                //if the the last object is selected.. the grid automatically scrolls
                //otherwise the grid does not scroll deleting the selected row
                this.dgCommands.FirstDisplayedScrollingRowIndex = this.dgCommands.RowCount - 1;
                // The new row is selected so Remove and the cell editors act on it.
                this.dgCommands.Rows[this.dgCommands.RowCount - 1].Selected = true;
                this._modified = true;
                this.btnCmdRemove.Enabled = this.btnApply.Enabled = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        } 
        #endregion

        #region MarkRemovedCommand
		/// <summary>
		/// Only marks the descriptor. The descriptor and its control are removed later by
		/// CreateCommands.
		/// </summary>
		private void MarkRemovedCommand()
		{
			ListCommandDescriptor cmdDs = (ListCommandDescriptor)Common.GetCommandDescritor(this.dgCommands.SelectedRows[0].Index, this.ListControl.CommandDescriptors); ;
			cmdDs.MarkDeleted = true;
		}
		#endregion

		#region RemoveCommand
		/// <summary>
		/// Removes the command by control name through the collection's string overload.
		/// </summary>
		private void RemoveCommand(string szName)
		{
			this.ListControl.CommandDescriptors.Remove(szName);
		}
		#endregion

		#region CreateCommands()
		/// <summary>
		/// Commits command edits in two passes. The first removes every marked descriptor,
		/// iterating a copy because it removes from the live list. The second creates a designer
		/// control for each MarkAdded descriptor and stores the name the designer returns as its
		/// ControlName.
		/// </summary>
		private void CreateCommands()
		{
			try 
			{
				ArrayList cmdDescriptors = new ArrayList(this.ListControl.CommandDescriptors);

				foreach (CommandDescriptor cmdDescriptor in cmdDescriptors)
				{
                    if (cmdDescriptor.MarkDeleted)
					{
                        // A placeholder never got a real control name, so its Name is used as the
                        // key for RemoveCommand.
                        if (cmdDescriptor.ControlName == "CreateNew")
                        {
                            cmdDescriptor.ControlName = cmdDescriptor.Name;
                        }
                        this.RemoveCommand(cmdDescriptor.ControlName);
					}
				}
				foreach (ListCommandDescriptor cmdDescriptor in this.ListControl.CommandDescriptors)
				{
					if (cmdDescriptor.MarkAdded)
					{
					    Control ctrl = Common.CreateCommand(cmdDescriptor, this.ListControl);
						cmdDescriptor.ControlName = Common.AddControlToDesigner("", cmdDescriptor.Name, cmdDescriptor.ControlType, ctrl, this.ListControl, this.ListControlDesigner);
					}
				}
			}
			catch (Exception ex) 
			{
				MessageBox.Show(ex.Message); 
			}
		}
		#endregion

		#region GetPropertyDescriptor
		/// <summary>
		/// Resolves the domain type and finds a property by exact, case-sensitive name. It returns
		/// null when no domain object is set or no property matches.
		/// </summary>
		private PropertyDescriptor GetPropertyDescriptor(string sName)
		{
            if (this.ListControl.DomainObject != null)
            {
                Type objType = DTEManager.GetType(this.ListControl.DomainObject, this.ListControl.DomainAssembly, (ITypeDiscoveryService)this.ListControl.Site.GetService(typeof(ITypeDiscoveryService)));
                PropertyDescriptorCollection pDsCollection = TypeDescriptor.GetProperties(objType);
                return pDsCollection.Find(sName, false);
            }
		    return null;
		}
		#endregion
		#region ObjectNamespaceSepration
		/// <summary>
		/// Splits at the last dot. "App.Model.Customer" gives the name "Customer" and the namespace
		/// "App.Model".
		/// </summary>
		private void ObjectNamespaceSepration(string szFullName, out string szObjectName, out string szNamespace)
		{
			szObjectName = szFullName.Substring(szFullName.LastIndexOf('.') + 1);
			szNamespace = szFullName.Substring(0, szFullName.LastIndexOf('.'));
		}
		#endregion
		
		#region SetValidator
		/// <summary>
		/// Destroys any validator already recorded for the field through the designer host. It then
		/// points a validator found under ValidatorName at the field's control, but only when that
		/// control exists on the page.
		/// </summary>
		private void SetValidator(FieldDescriptor fDs)
		{
            IDesignerHost designerHost = this.ListControlDesigner.GetDesignerHost();
            string valType = this.dgFields.SelectedRows[0].Cells[4].Value.ToString();
            if (fDs.ValidatorName != null)
            {
                designerHost.DestroyComponent(this.ListControl.GetControl(fDs.ValidatorName));
            }
            Control ctrl = this.ListControl.GetControl(fDs.ControlName);
			if (ctrl != null)
			{
                BaseValidator val = (BaseValidator)this.ListControl.GetControl(fDs.ValidatorName);
                if (val != null)
                {
                    val.ControlToValidate = fDs.ControlName;
                }
			}
		}
		#endregion

		#region MoveRow
		/// <summary>
		/// Detaches the selected row and reinserts it at pIndex. The old selection is cleared first
		/// so that only the moved row and its first cell are selected, and the next Up or Down
		/// click acts on it again.
		/// </summary>
		private void MoveRow(int pIndex)
		{
            DataGridViewRow currRow = new DataGridViewRow(); //<--takes the current row and deletes it off the grid for manipulation
            currRow = this.dgFields.SelectedRows[0];
            this.dgFields.Rows.Remove(currRow);
            this.dgFields.Rows.Insert(pIndex, currRow);
            this.dgFields.CurrentCell.Selected = false;
            currRow.Selected = false;
            this.dgFields.Rows[pIndex].Selected = true;
            this.dgFields.Rows[pIndex].Cells[0].Selected = true;
        }
		#endregion
	
		#region FillControls
		/// <summary>
		/// Null or empty object names leave the text boxes and namespace labels blank.
		/// </summary>
		private void FillControls(ListFormManager pMgr)
		{
			string szDmName = "";
			string szDmNamespace = "";
			string szPrName = "";
			string szPrNamepsace = "";
			if (pMgr.DomainObject != null && pMgr.DomainObject != "")
			{
				this.ObjectNamespaceSepration(pMgr.DomainObject, out szDmName, out szDmNamespace);
			}
			if (pMgr.PersistenceObject != null && pMgr.PersistenceObject != "")
			{
				this.ObjectNamespaceSepration(pMgr.PersistenceObject, out szPrName, out szPrNamepsace);
			}
			this.txtDomainObject.Text = szDmName;
			this.txtPersistObject.Text = szPrName;
			this.lblDmNamespace.Text = szDmNamespace;
			this.lblPrNamespace.Text = szPrNamepsace;
		}
		#endregion

		#region FillExistingBinding
		/// <summary>
		/// Shows the saved bindings. A field descriptor is kept only when the target grid exists
		/// and has a column for its Field, and every other descriptor is dropped. A command
		/// descriptor is kept only when its control still exists on the page. A copy is iterated
		/// because both loops remove from the live lists.
		/// </summary>
		private void FillExistingBinding()
		{
			try
			{
				ArrayList fDescriptors = new ArrayList(this.ListControl.FieldDescriptors);
                
                bool tGridCreated = this.ListControl.GetControl(this.ListControl.TargetGrid) != null;
                foreach (FieldDescriptor fDescriptor in fDescriptors)
                {
					// Short-circuits, so the cast and the column lookup run only when the target
					// grid exists.
					if (!tGridCreated || this.ListControl.GetControl((GridView)this.ListControl.GetControl(this.ListControl.TargetGrid), fDescriptor.Field) == null)
					{
						//Delete the control from the collection...
						this.ListControl.FieldDescriptors.Remove(fDescriptor);
					}
					else
					{
						this.AddField(fDescriptor);
					}
				}
				ArrayList cmDs = new ArrayList(this.ListControl.CommandDescriptors);

				foreach (ListCommandDescriptor cmdDescriptor in cmDs)
				{
					if (this.ListControl.GetControl(cmdDescriptor.ControlName) == null)
					{
						//Delete the control from the collection...
						this.ListControl.CommandDescriptors.Remove(cmdDescriptor);
					}
					else
					{
						this.AddCommand(cmdDescriptor, 2);
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
			// Placed after the catch, so loading ends even when filling failed.
			bLoading = false;
		}
		#endregion

		#region InitializeNode
		/// <summary>
		/// Lists the domain type's public properties as tree nodes. The icon index comes from the
		/// property type, with Nullable unwrapped first: bool 1, byte[] 3, DateTime 2, generic
		/// binding list 5, a type from the domain assembly 4, and anything else 0. For an int?
		/// property the underlying int gets icon 0.
		/// </summary>
		private void InitializeNode()
        {
            if (this.ListControl.DomainObject != null)
            {
                this.tvFields.Nodes.Clear();
                Type objType = DTEManager.GetType(this.ListControl.DomainObject, this.ListControl.DomainAssembly, (ITypeDiscoveryService)this.ListControl.Site.GetService(typeof(ITypeDiscoveryService)));
                PropertyInfo[] pis = objType.GetProperties();
                TreeNode node;
                Type objType2;
                foreach (PropertyInfo pi in pis)
                {
                    node = new TreeNode(pi.Name);
                    if (pi.PropertyType.IsGenericType && pi.PropertyType.GetGenericTypeDefinition() == typeof(Nullable<>))
                        objType2 = Nullable.GetUnderlyingType(pi.PropertyType);
                    else objType2 = pi.PropertyType;
                    if (objType2 == typeof(bool)) { node.ImageIndex = 1; node.SelectedImageIndex = 1; }
                    else if (objType2 == typeof(byte[])) { node.ImageIndex = 3; node.SelectedImageIndex = 3; }
                    else if (objType2 == typeof(DateTime)) { node.ImageIndex = 2; node.SelectedImageIndex = 2; }
                    else if (Common.IsGenericBindingList(objType2)) { node.ImageIndex = 5; node.SelectedImageIndex = 5; }
                    else if (this.ListControl.DomainObjectType.Assembly.GetType(objType2.ToString()) != null)
                    {
                        node.ImageIndex = 4; node.SelectedImageIndex = 4;
                    }
                    else { node.ImageIndex = 0; node.SelectedImageIndex = 0; }

                    if (this.chkShowAll.Checked)
                    {
                        // "Item" is always left out. Without Show All, binding lists, IsNew and
                        // Dirty are left out too.
                        if (pi.Name != "Item")
                        {
                            this.tvFields.Nodes.Add(node);
                        }
                    }
                    else if (!Common.IsGenericBindingList(objType2) && pi.Name != "IsNew" && pi.Name != "Dirty" && pi.Name != "Item")
                    {
                        this.tvFields.Nodes.Add(node);
                    }
                }
                this.tvFields.Nodes[0].Checked = true;
            }
		}
		#endregion

		#region InitializeControlComboBox
		/// <summary>
		/// Selects "Create New" only while the combo is enabled, which keeps a preselected existing
		/// grid. It then rebuilds the command-name choices and the target choices. The type
		/// comparison is exact, so subclasses of Button or LinkButton are not listed.
		/// </summary>
		private void InitializeControlComboBox()
		{
            if (this.cmbTargetGrid.Enabled)
            {
                this.cmbTargetGrid.SelectedIndex = 0;
            } 
			List<Control> ctrls = new List<Control>();
			Common.GetAllControls(this.ListControl.Parent, ref ctrls);
			this.colCmdName.Items.Clear();
			this.colCmdName.Items.Add("CreateNew");
			foreach (Control ctrl in ctrls)
			{
                if (ctrl.GetType() == typeof(Button) || ctrl.GetType() == typeof(LinkButton))
				{
					this.colCmdName.Items.Add(ctrl.ID);
				}
			}
            this.colCmdTarget.Items.Clear();
            if (this.ListControl.PersistenceObject != null && this.ListControl.PersistenceObject != string.Empty)
            {
                this.colCmdTarget.Items.Add(this.ListControl.PersistenceObjectName);
			}
            this.colCmdTarget.Items.Add("Form");
            this.colCmdTarget.Items.Add("Clear Form Command");
		}
		#endregion

		#region RemoveFieldDescriptor
		/// <summary>
		/// Removes by name through the collection's string overload.
		/// </summary>
		private void RemoveFieldDescriptor(string sName)
		{
			this.ListControl.FieldDescriptors.Remove(sName);
		}
		#endregion

		#region RemoveFieldDescriptor
		/// <summary>
		/// Removes this exact descriptor instance. GetTargetGrid uses it for marked fields.
		/// </summary>
		private void RemoveFieldDescriptor(FieldDescriptor fDs)
		{
			this.ListControl.FieldDescriptors.Remove(fDs);
		}
		#endregion

		#region MarkRemovedFieldDescriptor
		/// <summary>
		/// Looks up by display name only and marks the descriptor. GetTargetGrid removes marked
		/// descriptors on commit.
		/// </summary>
		private void MarkRemovedFieldDescriptor(string sName, int rowIndex)
		{
			FieldDescriptor fDs = Common.GetFieldDescriptorByDisplayName(this.ListControl.FieldDescriptors, sName);
			fDs.MarkDeleted = true;
		}
		#endregion

		#region AddField
		/// <summary>
		/// Adds a row for a domain property. A field already present and not marked deleted is
		/// rejected as a duplicate. One marked deleted is unmarked and reused, which works because
		/// its old row is already gone. Otherwise a new descriptor marked MarkAdded is appended, so
		/// its column is created on commit.
		/// </summary>
		private void AddField(string szName)
		{
           
			try
			{
				FieldDescriptor fDs = Common.GetFieldDescriptorByDisplayName(this.ListControl.FieldDescriptors, szName);
				if (fDs != null)
				{
					if (fDs.MarkDeleted == false)
					{
						System.Windows.Forms.MessageBox.Show("ListFormManager cannot have duplicate fields.");
						return;
					}
                    else
                    {
                        fDs.MarkDeleted = false;
                    }
				}
				else
				{
					fDs = new FieldDescriptor();
					fDs.MarkAdded = true;
					this.ListControl.FieldDescriptors.Add(fDs);
				}
				this._modified = true;
				PropertyDescriptor prop = GetPropertyDescriptor(szName);
				string[] cellVal = new string[] { prop.Name, prop.PropertyType.ToString(), "BoundField", prop.Name, "None" };
				this.dgFields.Rows.Add(cellVal);
				this.dgFields.FirstDisplayedScrollingRowIndex = this.dgFields.RowCount - 1;
				this.dgFields.Rows[this.dgFields.RowCount - 1].Selected = true;
				// The row's Tag links it to its descriptor for the Up and Down buttons.
				this.dgFields.Rows[this.dgFields.Rows.Count - 1].Tag = fDs;
				int i = this.dgFields.Rows.Count;
				// ControlName and Field both become the property name. AddGridViewColumn and
				// IsListControl rely on this match.
				fDs.ControlName = szName;
				fDs.Field = szName;
				fDs.CellHeaderText = prop.Name;

				fDs.ControlType = typeof(DataControlField);
                // All buttons are enabled first and then corrected by row count. A single row
                // cannot be reordered.
                this.btnApply.Enabled = this.btnFldDown.Enabled = this.btnFldRemove.Enabled = this.btnFldUp.Enabled = true;
                if (this.dgFields.Rows.Count > 0)
                {
                    this.btnFldRemove.Enabled = true;
                }
                else
                {
                    this.btnFldRemove.Enabled = false;
                }

                if (this.dgFields.Rows.Count > 1)
                {
                    this.btnFldDown.Enabled = this.btnFldUp.Enabled = true;
                }
                else
                {
                    this.btnFldDown.Enabled = this.btnFldUp.Enabled = false;
                }
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message);
			}
		}
		#endregion

		#region FieldDescriptorWithFieldExists
		/// <summary>
		/// Returns true only for a descriptor that is not marked deleted and whose Field equals the
		/// name.
		/// </summary>
		private bool FieldDescriptorWithFieldExists(string szName)
		{			
			foreach (FieldDescriptor fDs in this.ListControl.FieldDescriptors)
			{
				if (!fDs.MarkDeleted && fDs.Field.ToString() == szName)
				{
					return true;
				}
			}
			return false;
		}
		#endregion

		#region AddField
		/// <summary>
		/// Loading path for a field that already has a column on the target grid.
		/// FillExistingBinding calls it only after finding that column. The header and column type
		/// come from the live column, and a null header shows "CreateNew". GetType().Name is never
		/// null, so the column type is always the real class name, such as "BoundField".
		/// </summary>
		private void AddField(FieldDescriptor pFDs)
		{
			string szColumnType;
			string szHeaderText = "";
			PropertyDescriptor prop = GetPropertyDescriptor(pFDs.Field);
			GridView grdView = (GridView)this.ListControl.GetControl(this.ListControl.TargetGrid);
			DataControlField bdField = this.ListControl.GetControl(grdView, pFDs.Field);
			if (bdField.HeaderText == null)
			{
				szHeaderText = "CreateNew";
			}
			else
			{
				szHeaderText = bdField.HeaderText;
			}

			if (bdField.GetType().Name != null)
			{
				szColumnType = bdField.GetType().Name.ToString();
			}
			else
			{
				szColumnType = "BoundField";
			}
			// The column already exists, so commit must not add it again.
			pFDs.MarkAdded = false;
			string[] cellVal = new string[] { prop.Name, prop.PropertyType.ToString(), szColumnType, szHeaderText, "None", "" };
			this.dgFields.Rows.Add(cellVal);

			this.dgFields.Rows[this.dgFields.Rows.Count - 1].Tag = pFDs;
			if (this.dgFields.Rows.Count > 0)
			{
				this.btnFldRemove.Enabled = true;
			}
			else
			{
				this.btnFldRemove.Enabled = false;
			}

			if (this.dgFields.Rows.Count > 1)
			{
				this.btnFldDown.Enabled = this.btnFldUp.Enabled = true;
			}
			else
			{
				this.btnFldDown.Enabled = this.btnFldUp.Enabled = false;
			}
		}
        #endregion

        #region SetControlToField
        /// <summary>
        /// Searches only the direct children of the manager's parent. The first control with a
        /// matching ID binds the descriptor and clears MarkAdded.
        /// </summary>
        private void SetControlToField(string szName, ref FieldDescriptor fDs)
        {
            System.Web.UI.ControlCollection pageControls = ListControl.Parent.Controls;            
            foreach (Control ctrl in pageControls)
            {
                if (ctrl.ID == szName)
                {
                    fDs.ControlName = ctrl.ID;
                    fDs.ControlType =  ctrl.GetType();
                    fDs.MarkAdded = false;
                    break;
                }
            }
		}
        #endregion

        #region UpdateComboBox
        /// <summary>
        /// Refills column 3 with "CreateNew" plus the IDs of sibling controls whose type name
        /// matches column 2. It returns at once when column 3 is not a combo cell, and in that case
        /// MarkAdded is not touched.
        /// </summary>
        private void UpdateComboBox(ref FieldDescriptor fDs)
        {
            System.Web.UI.ControlCollection pageControls = ListControl.Parent.Controls;
            // Column 3 is only refilled when it is a combo box cell.
            DataGridViewComboBoxCell cellValues = this.dgFields.SelectedRows[0].Cells[3] as System.Windows.Forms.DataGridViewComboBoxCell;
            if (cellValues == null) { return; }
            cellValues.Items.Clear();
            cellValues.Items.Add("CreateNew");
            foreach (Control ctrl in pageControls)
            {
                if (ctrl.GetType().Name.ToString() == this.dgFields.SelectedRows[0].Cells[2].Value.ToString())
                {
                    cellValues.Items.Add(ctrl.ID);                    
                }
            }
            this.dgFields.SelectedRows[0].Cells[3].Value = "CreateNew";
            fDs.MarkAdded = true;
		}
		#endregion

		#region PopulateTargetGridBox
        /// <summary>
        /// Keeps item 0 ("Create New") and lists every GridView ID in control-tree order, with i
        /// tracking each grid's combo index. If grids g1 and g2 exist and g2 is the target, the
        /// items are "Create New", g1, g2, index 2 is selected and the combo is disabled so the
        /// target cannot change. Enabled is assigned inside the loop, so it stays as it was when no
        /// controls are found.
        /// </summary>
        private void PopulateTargetGridBox()
        {
            bool enable = true;
            int i = 1;
            
               List<Control> cTree = new List<Control>();
               Common.GetAllControls(ListControl.Parent, ref cTree);
               while (cmbTargetGrid.Items.Count > 1) { cmbTargetGrid.Items.RemoveAt(1); }
                foreach (Control ctrl in cTree)
                {
                    if (ctrl.GetType() == typeof(GridView))
                    {
                        cmbTargetGrid.Items.Add(ctrl.ID);
                        if (ListControl.TargetGrid == ((GridView)ctrl).ID)
                        {
                            grdName = ListControl.TargetGrid;
                            cmbTargetGrid.SelectedIndex = i;
                            enable = false;
                        }
                        i++;
                    }
                    cmbTargetGrid.Enabled = enable;
                }
        }
		#endregion

		#region GetTargetGrid
		/// <summary>
		/// Commits field edits. With no field descriptors it returns null and changes nothing.
		/// Otherwise it creates or finds the grid, removes marked descriptors, adds a column for
		/// each new one and clears its flag. It then refills the combo so a newly created grid
		/// appears selected and locked.
		/// </summary>
		private GridView GetTargetGrid()
		{
            if (this.ListControl.FieldDescriptors.Count == 0)
            {
                return null;
            }
            IDesignerHost designerHost = this.ListControlDesigner.GetDesignerHost();
            if(cmbTargetGrid.SelectedItem.ToString() == "Create New")
            {
                #region target grid combobox is create new
			            try 
			            {
                            _grdvControl = new GridView();
                            int i = 1;
                            string name = "gridView";
                            // Finds a free ID. If the current grdName is taken it tries gridView1,
                            // then gridView2, and so on until a name is unused.
                            while (ListControl.GetControl(grdName) != null)
                            {
                                grdName = name + i;
                                i++;
                            }
                            _grdvControl.ID = grdName;
                            CssStyleCollection styles = _grdvControl.Style;
                            styles.Add("position", "absolute");
                            Common.GetControlPosition(this.ListControl.Parent, styles, styles);
                            _grdvControl.AutoGenerateColumns = false;
                            _grdvControl.AutoGenerateSelectButton = true;
                            _grdvControl.SelectedRowStyle.ForeColor = Color.White;
                            _grdvControl.SelectedRowStyle.Font.Bold = true;
                            _grdvControl.SelectedRowStyle.BackColor = ColorTranslator.FromHtml("#738A9C");
                            _grdvControl.AlternatingRowStyle.BackColor = ColorTranslator.FromHtml("#dddddd");
                            _grdvControl.RowStyle.BackColor = ColorTranslator.FromHtml("#FFF7E7");
                            _grdvControl.RowStyle.ForeColor = ColorTranslator.FromHtml("#8C4510");
                            _grdvControl.Font.Name = "Verdana";
                            _grdvControl.Font.Size = FontUnit.Parse("10pt");
                            _grdvControl.CellPadding = 4;
                            _grdvControl.HeaderStyle.BackColor = ColorTranslator.FromHtml("#444444");
                            _grdvControl.HeaderStyle.ForeColor = ColorTranslator.FromHtml("White");                            
                            // The designer adds the grid to the page, and the name it returns
                            // becomes the manager's TargetGrid.
                            ListControl.TargetGrid = Common.AddControlToDesigner("", "gridView", typeof(DataGrid), _grdvControl, ListControl, ListControlDesigner);
                            #endregion
                        
                    }
                catch(Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                    
            }
            else
            {                
                try
                {
                    // Finds the chosen existing grid by ID in the page's control tree.
                    grdName = cmbTargetGrid.SelectedItem.ToString();
                    List<Control> cTree = new List<Control>();
                    Common.GetAllControls(ListControl.Parent, ref cTree);
                    foreach (Control ctrl in cTree)
                    {
                        if (ctrl is GridView && ctrl.ID == grdName)
                        {
                            _grdvControl = (GridView)ctrl;
                            ListControl.TargetGrid = _grdvControl.ID;
                            break;
                        }
                    }                
                }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
            }
            try
            {
                // Removal runs over a copy first, so the add pass below sees only live
                // descriptors.
                ArrayList fDescriptors = new ArrayList(this.ListControl.FieldDescriptors);
                foreach (FieldDescriptor fDescriptor in fDescriptors)
                {
                    if (fDescriptor.MarkDeleted)
                    {
                        this.RemoveFieldDescriptor(fDescriptor);
                    }
                }
                foreach (FieldDescriptor fDescriptor in this.ListControl.FieldDescriptors)
                {
                    if (fDescriptor.MarkAdded)
                    {
                        this.AddGridViewColumn(fDescriptor, _grdvControl);
                        fDescriptor.MarkAdded = false;
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
            PopulateTargetGridBox();
            return _grdvControl;

        }
		#endregion

		#region AddDataGridViewColumn
		/// <summary>
		/// Creates a BoundField for the descriptor. Spaces in the header become underscores, so
		/// "First Name" becomes "First_Name". ControlName is set to Field so that IsListControl
		/// finds this column's DataField in ValidateGrid.
		/// </summary>
		private void AddGridViewColumn(FieldDescriptor fDesc, GridView dgv)
		{
			DataControlField dcFiel = new BoundField();
            ((BoundField)dcFiel).HeaderText = fDesc.CellHeaderText.Replace(" ", "_");
            ((BoundField)dcFiel).DataField = fDesc.Field;
			fDesc.ControlName = fDesc.Field;
			dgv.Columns.Add(dcFiel);
		}
		#endregion

		#region Validate grid
		/// <summary>
		/// Removes BoundFields that no descriptor claims and leaves other column types alone. It
		/// does nothing when the target grid does not exist.
		/// </summary>
		private void ValidateGrid()
		{
			GridView ctrl = (GridView)this.ListControl.GetControl(this.ListControl.TargetGrid);
			if (ctrl == null) { return; }
			// The loop runs backwards so RemoveAt does not shift the columns still to be checked;
			// a bound column is kept only when some descriptor's ControlName equals its DataField.
			for (int j = (ctrl.Columns.Count - 1); j >= 0; j--)
			{
				DataControlField col = ctrl.Columns[j];
				if (col is BoundField && !this.IsListControl(((BoundField)col).DataField))
				{
					ctrl.Columns.RemoveAt(j);
					this._modified = true;
				}
			}
		}
		#endregion

		#region IsListContol
		/// <summary>
		/// Linear scan with exact string comparison. Descriptors marked deleted still count as
		/// matches.
		/// </summary>
		private bool IsListControl(string ctrlName)
		{
			foreach (FieldDescriptor fDs in this.ListControl.FieldDescriptors)
			{
				if (fDs.ControlName == ctrlName)
				{
					return true;
				}
			}
			return false;
		}
		#endregion

        /// <summary>
        /// Opens the help topic passed to ShowHelp under the key "List".
        /// </summary>
        private void OnHelpClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            this.ShowHelp("List");
        }

	    /// <summary>
	    /// The designer is needed for the designer host, for example to add and destroy controls.
	    /// </summary>
	    public ListFormManagerDesigner ListControlDesigner
	    {
            get { return _fbMgrDesigner; }
            set { _fbMgrDesigner = value; }
	    }

        /// <summary>
        /// The manager component whose descriptors and properties this dialog edits in place.
        /// </summary>
        public ListFormManager ListControl
	    {
            get { return _fbMgr; }
            set { _fbMgr = value; }
	    }
	}
}
