/*
 * Saves a form's layout and control state in the current user's registry and restores it on the
 * next load. OnLoad makes a Properties record for the form and, through PopulateProperties, for
 * each nested CheckBox or DataGridView. It reads saved values under paths built from m_RegPath,
 * m_subRegPath and each record's own sub-path, then attaches OnClosed. OnClosed writes the values
 * back under the same paths, so both sides must build paths alike. ShowHelp opens a local HTML
 * help page chosen by topic name.
 */
using System;
using System.Drawing;
using System.Collections;

using System.Windows.Forms;
using Microsoft.Win32;

namespace TierDeveloper.Windows.Forms.Utility
{
	public class BaseForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Maps each tracked control, the form itself included, to its Properties record. Load and
		/// close both walk this table, so a control that is not in it is neither restored nor
		/// saved.
		/// </summary>
		private Hashtable	m_properties = null;
		/// <summary>
		/// Root path under HKEY_CURRENT_USER. The parameterless constructor always uses one fixed
		/// path, so forms built that way share a root.
		/// </summary>
		private	string		m_RegPath = null;
		/// <summary>
		/// Set in OnLoad and placed between m_RegPath and each record's own sub-path.
		/// </summary>
		private string		m_subRegPath = null;
		private	Form		m_parentForm = null;
		private System.ComponentModel.IContainer components = null;

		#region Constructors
		public	BaseForm(string registryPath):base()
		{
			// registryPath is appended as given, so two forms need different values to keep their
			// settings apart.
			this.m_RegPath = "Software\\Alachisoft\\WindowsControls\\WindowsForms\\" + registryPath;
			m_properties = new Hashtable();
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}


		public	BaseForm():base()
		{
			this.m_RegPath = @"Software\Alachisoft\FormManager";
			m_properties = new Hashtable();
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		#endregion

        /// <summary>
        /// To populate the Registry Keys from the BaseForm.
        /// </summary>
        /// <param name="control"></param>
		private	void	PopulateProperties(Control control)
		{
			// Uses exact type comparison, so subclasses of CheckBox or DataGridView get no record.
			// The recursion below still visits every child, so controls nested in panels and
			// containers are found.
			if(	control.GetType() == typeof(CheckBox) ||
				control.GetType() == typeof(DataGridView)	||
                control.GetType() == typeof(DataGridViewCell))
			{
				Properties	p = new Properties(control);
				m_properties[control] = p;
			}


			

			foreach(Control child in control.Controls)
				PopulateProperties(child);

		}

        /// <summary>
        /// To ensure the closing of the baseform.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void	OnClosed(object sender, System.EventArgs e)
		{
			try
			{
				// Each record writes under its own sub-path, so values from different controls do
				// not overwrite each other.
				foreach(DictionaryEntry p in this.m_properties)
				{
					Properties pp = (Properties)p.Value;

					string	regPath = this.m_RegPath + this.m_subRegPath  + pp.m_subRegPath;
					
					
					// CreateSubKey opens the key, or creates it if it is absent, so the first
					// close builds the settings tree.
					RegistryKey key = Registry.CurrentUser.CreateSubKey(regPath);
					
					if(pp.RestoreLocation)
					{
                        //To save the state of the parent Form if the parent is a BaseForm.
						if(pp.m_parent is BaseForm)
						{
							FormWindowState	state = ((Form)pp.m_parent).WindowState;
							// Stored as an int, so the registry holds a DWORD that
							// LoadControlLocationAndState casts straight back to FormWindowState.
							key.SetValue("WindowState", (int)state);

						}
						SaveControlLocation(key, pp);
					}

                    //To save the state of the Checkbox.
					if(pp.RestoreCheckBox	&& pp.m_parent is CheckBox)
					{
						SaveCheckBoxStatus(key, pp);
					}

                    //To save the state of the SpliterContainer.
                    if (pp.m_parent is SplitContainer)
                    {
                        SaveSpliterDistance(key, pp);
                    }

                    //To save the position of the ListView columns(for .Net 1.1 Framework).
					ListView		listView = pp.m_parent as ListView;
					string			listColumnRegPath = regPath + "\\" + "ColumnHeaders";

                    if (pp.RestoreColumnsWidth && listView != null)
                    {
                        RegistryKey columns = Registry.CurrentUser.CreateSubKey(listColumnRegPath);

                        // Each width is stored under the column's index as the value name. For
                        // example, a third column 150 wide becomes value "2" = 150. The load side
                        // looks widths up by the same index, so inserting a column shifts which
                        // saved width each column gets.
                        foreach (ColumnHeader h in listView.Columns)
                            columns.SetValue(listView.Columns.IndexOf(h).ToString(), h.Width);
                        columns.Close();
                    }

                    //To save the poaition of the DataGridView columns(in .Net 2.0 and later).
                    DataGridView dataGridView = pp.m_parent as DataGridView;
                    string datagridColumnRegPath = regPath + "\\" + "ColumnHeaders";

                    if (pp.RestoreColumnsWidth && dataGridView != null)
                    {
                        RegistryKey columns = Registry.CurrentUser.CreateSubKey(datagridColumnRegPath);

                        foreach (DataGridViewColumn h in dataGridView.Columns)
                            columns.SetValue(dataGridView.Columns.IndexOf(h).ToString(), h.Width);
                        columns.Close();
                    }

                    key.Close();

				}



			}
			catch(Exception ex)
			{
				throw ex;
			}

		}

        /// <summary>
        /// To Save the Status of the Checkbox in the Registry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="p"></param>
		private	void	SaveCheckBoxStatus(RegistryKey key, Properties p)
		{
			// Writes only when m_wasClicked is set, so an untouched checkbox keeps the value saved
			// earlier. A bool passed to SetValue is stored as the string "True" or "False", which
			// LoadCheckBoxState compares against.
			if(p.m_wasClicked)
				key.SetValue("Checked", p.m_isChecked);
		}

        /// <summary>
        /// To Save the Value of the SpliterContainer in the Registry.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="p"></param>
        private void SaveSpliterDistance(RegistryKey key, Properties p)
        {
            // Written only when m_wasResized is set. The stored int is read back by
            // LoadSplitterPosition under the same value name.
            if (p.m_wasResized)
                key.SetValue("SpliterDistance", p.m_spliterDistance);
        }

        /// <summary>
        /// To Save the location of the Parent Control.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="p"></param>
		private	void	SaveControlLocation(RegistryKey key, Properties p)
		{
			// Position and size are saved separately, each only when its flag is set. Both come
			// from the m_normal fields, not the live Location and Size.
			if(p.m_wasMoved)
			{
				key.SetValue("Left", p.m_normalLeft);
				key.SetValue("Top", p.m_normalTop);
			}

			if(p.m_wasResized)
			{
				key.SetValue("Width", p.m_normalWidth);
				key.SetValue("Height", p.m_normalHeight);
			}
		}


        /// <summary>
        /// This method is to populate Registry settings from the registry file.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
		private void OnLoad(object sender, System.EventArgs e)
		{
			try
			{
				// The form registers itself first, so its location, size and state are handled
				// like any other record.
				Properties p = new Properties(this);
				m_properties[this] = p;
				PopulateProperties(this);

				Control	parent = (Form)sender;

				// Starts as a single backslash. Each ancestor that is not a BaseForm adds "\Name"
				// in front as the loop walks up Parent. sender is this form, which is already a
				// BaseForm, so the loop ends at once, the path stays "\", and m_parentForm becomes
				// this form.
				this.m_subRegPath = "\\";

				while(!(parent is BaseForm) && parent != null)
				{
					this.m_subRegPath = "\\" +  parent.Name	+ m_subRegPath;
					parent = parent.Parent;
				}



				this.m_parentForm = parent as BaseForm;

					
				// With no BaseForm found, nothing is loaded and OnClosed is never attached, so
				// neither loading nor saving touches the registry.
				if(this.m_parentForm != null)
					this.m_parentForm.Closed += new EventHandler(this.OnClosed);
				else
					return;



				// Layout is suspended while locations, sizes, splitters and widths are applied,
				// then resumed once at the end.
				this.SuspendLayout();

                //Loads the related values from the registry
				foreach(DictionaryEntry pp in this.m_properties)
				{
					p = (Properties)pp.Value;

					string	regPath = this.m_RegPath + this.m_subRegPath  + p.m_subRegPath;


					if(p.RestoreLocation)
					{
						// OpenSubKey returns null when nothing was saved yet, such as on the first
						// run, and then nothing is restored.
						RegistryKey key = Registry.CurrentUser.OpenSubKey(regPath);
						
						if(key != null)
						{
							LoadControlLocationAndState(key, p);
							key.Close();
						}
					}

                    //Loads the value of SpliterContainer
                    if (p.m_parent is SplitContainer)
                    {
                        RegistryKey key = Registry.CurrentUser.OpenSubKey(regPath);

                        if (key != null)
                        {
                            LoadSplitterPosition(key, p);
                            key.Close();
                        }
                    }

                    //Loads the value of Checkbox
                    if (p.RestoreCheckBox && p.m_parent is CheckBox)
                    {
                        RegistryKey key = Registry.CurrentUser.OpenSubKey(regPath);

                        if (key != null)
                        {
                            LoadCheckBoxState(key, p);
                            key.Close();
                        }
                    }

                    if (p.RestoreColumnsWidth)
                    {
                        string columnRegPath = regPath + "\\" + "ColumnHeaders";

                        // This key may be null on the first run; LoadDataGridViewColumns checks
                        // for that before reading.
                        RegistryKey key = Registry.CurrentUser.OpenSubKey(columnRegPath);

                        //Loads the position of the DataGridView columns(for .NET 2.0 and later)
                        LoadDataGridViewColumns(key, p);

                        if (key != null)
                            key.Close();

                    }
				}

				this.ResumeLayout();
			}


			catch(Exception ex)
			{
				throw ex;
			}

		}

        /// <summary>
        /// To set the Checkbox Checked Property.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="p"></param>
		private void	LoadCheckBoxState(RegistryKey key, Properties p)
		{
			try
			{
				object	checkValue = key.GetValue("Checked");

				if(checkValue != null && p.m_parent != null)
				{
					// Compares against the string form that SetValue stored for the bool, so any
					// other stored text unchecks the box.
					bool	setChecked = checkValue.ToString() == "True";

					((CheckBox)p.m_parent).Checked = setChecked;
				}
			}
			catch(Exception ex)
			{
				throw ex;
			}
		}


        /// <summary>
        /// Sets the position and width of DataGridView Column
        /// </summary>
        /// <param name="key">Regitry Key.</param>
        /// <param name="p">PropertyCollection.</param>
        private void LoadDataGridViewColumns(RegistryKey key, Properties p)
        {
            DataGridView dataGridView = p.m_parent as DataGridView;

            if (dataGridView != null && key != null)
            {
                foreach (DataGridViewColumn h in dataGridView.Columns)
                {
                    object width = key.GetValue(dataGridView.Columns.IndexOf(h).ToString());

                    if (width != null)
                        h.Width = (int)width;
                }
            }
        }

        /// <summary>
        /// To set the location and state of the Main Form.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="p"></param>
		private	void	LoadControlLocationAndState(RegistryKey key, Properties p)
		{
			object o1 = key.GetValue("Left");
			object o2 = key.GetValue("Top");

			object oWidth = key.GetValue("Width");
			object oHeight = key.GetValue("Height");

			object o3 = key.GetValue("WindowState");

			// A saved position is applied only if its top-left point lies inside some screen. With
			// one 1920x1080 screen at the origin, a saved Left of -2000 leaves the form where it
			// is, so the form does not reopen off-screen.
			if(o1 != null && o2 != null)
			{
				Point	pos = new Point((int)o1, (int)o2);
				foreach(Screen s in Screen.AllScreens)
				{
					if(s.Bounds.Contains(pos))
					{
						p.m_parent.Location = pos;
						break;
					}
				}
			}

			// Size has no screen check and is applied whenever both values exist.
			if(oWidth != null && oHeight != null)
				p.m_parent.Size = new Size((int)oWidth, (int)oHeight);

			Form	f = p.m_parent as Form;

			if(f != null && o3 != null)
			{
				f.WindowState = (FormWindowState)o3;



				// A form that was saved minimized reopens in the normal state.
				if(f.WindowState == FormWindowState.Minimized)
					f.WindowState = FormWindowState.Normal;
			}
		}


        /// <summary>
        /// To set the Spliter position of the SpliterContainer.
        /// </summary>
        /// <param name="key"></param>
        /// <param name="p"></param>
        private void	LoadSplitterPosition(RegistryKey key, Properties p)
		{
            SplitContainer splitContainer = p.m_parent as SplitContainer;

			if(splitContainer != null)
			{
				object	oSplitPos = key.GetValue("SpliterDistance");

				if(oSplitPos != null)
					splitContainer.SplitterDistance = (int)oSplitPos;
            }
        }


		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams rVal = base.CreateParams;
				// Every read of CreateParams adds this class style bit to the base parameters, so
				// each window handle created for the form has it.
				rVal.ClassStyle |= 0x200; 
				return rVal;
			}
		}

        /// <summary>
        /// Initialize the help.
        /// </summary>
        /// <param name="szHelp"></param>
        protected void ShowHelp(string szHelp)
        {
            string HelpDir = "";

            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\AlachiSoft\TierDeveloper .NET 6.0");

            // Empty or missing HelpDir values leave HelpDir empty, which leads to the "not
            // installed" message below.
            if (key != null && key.GetValue("HelpDir", "").ToString().Length != 0)
                HelpDir = key.GetValue("HelpDir", "").ToString();
            if (key != null)
                key.Close();

            if (HelpDir.Length != 0)
            {
                // Cuts the path at the last "TierDeveloper" and appends the designer's html
                // folder. For example, C:\Tools\TierDeveloper\Help becomes
                // C:\Tools\IxteVikFormDesigner\html.
                try
                {
                    int index = HelpDir.LastIndexOf("TierDeveloper");
                    HelpDir = HelpDir.Substring(0, index) + "IxteVikFormDesigner\\html";
                    // Each known topic name maps to one page. Any other name, null included, opens
                    // index.html. Process.Start on an .htm path opens it with the program
                    // associated with that file type.
                    switch (szHelp)
                    {
                        case "InitializationDialog":
                            System.Diagnostics.Process.Start(HelpDir + @"\tdev_form_dialogs_Initialization.htm");
                            break;
                        case "DependentDialog":
                            System.Diagnostics.Process.Start(HelpDir + @"\tdev_form_dialogs_dependent.htm");
                            break;
                        case "NamingConventionDialog":
                            System.Diagnostics.Process.Start(HelpDir + @"\tdev_form_dialogs_naming_convention.htm");
                            break;
                        case "ObjectSelectionDialog":
                            System.Diagnostics.Process.Start(HelpDir + @"\tdev_form_dialogs_Object_Selection.htm");
                            break;
                        case "ParametersDialog":
                            System.Diagnostics.Process.Start(HelpDir + @"\tdev_form_dialogs_Parameter.htm");
                            break;
                        case "PropertyEditorDialog":
                            System.Diagnostics.Process.Start(HelpDir + @"\tdev_form_dialogs_Property_editor.htm");
                            break;
                        case "Edit":
                            System.Diagnostics.Process.Start(HelpDir + @"\tdev_fd_con_form_mang_EFM.htm");
                            break;
                        case "List":
                            System.Diagnostics.Process.Start(HelpDir + @"\tdev_fd_con_form_mang_LFM.htm");
                            break;
                        case "Menu":
                            System.Diagnostics.Process.Start(HelpDir + @"\tdev_fd_con_form_mang_MM.htm");
                            break;
                        case "ReadOnly":
                            System.Diagnostics.Process.Start(HelpDir + @"\tdev_fd_con_form_mang_ROFM.htm");
                            break;
                        case "Search":
                            System.Diagnostics.Process.Start(HelpDir + @"\tdev_fd_con_form_mang_SFM.htm");
                            break;
                        default:
                            System.Diagnostics.Process.Start(HelpDir + @"\index.html");
                            break;
                    }
                }
                catch (System.ComponentModel.Win32Exception exception)
                {
                    // Only a Win32Exception with this error code shows a message; others of that
                    // type end without one.
                    if (exception.ErrorCode == -2147467259)
                        MessageBox.Show(exception.Message);
                }
                catch (Exception error)
                {
                    MessageBox.Show(error.Message);
                }
            }
            else
            {
                MessageBox.Show("Help is not installed on your machine. Please contanct www.alachisoft.com for more information.");
            }
        }

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Attaching OnLoad to Load here starts the whole restore-and-save cycle. Without it, no
		/// settings are read and OnClosed is never attached.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// BaseForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(297, 273);
			this.Name = "BaseForm";
			this.Text = "Form3";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.OnLoad);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
