/*
 * Hosts a two-page wizard in which the developer picks a domain object class and then a
 * persistence object class from the project's referenced assemblies. Adding a WizardPage to
 * Controls registers it in m_pages, and Load creates both SelectObjectPage instances in that
 * order. Back and Next ask the current page where to go, and ActivatePage swaps the visible page
 * after either page has had a chance to refuse. The pages report their selection through
 * DomainObjectSelected and PersistentObjectSelected, which enable Next and Finish. Finish copies
 * both chosen types into SelectedDomainObject and SelectedPersistentObject and closes with OK.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using TierDeveloper.Windows.Forms.Utility;

namespace TierDeveloper.Windows.Forms
{
	/// <summary>
	/// Summary description for WizardForm.
	/// </summary>
	public class ObjectSelectionWizard : System.Windows.Forms.Form
	{
		/// <summary>
		/// A page's navigation handler returns NextPage (the empty string) to move one step,
		/// NoPageChange (null) to stay put, or any other string naming the page to jump to.
		/// </summary>
		public const string NextPage = "";
		public const string NoPageChange = null;

		//list of pages that we are managing
		private ArrayList m_pages = new ArrayList();
		protected Button m_backButton;
		protected Button m_nextButton;
		protected Button m_cancelButton;
		protected GroupBox m_separator;
		protected Button m_finishButton;

		private SelectObjectPage _domainObject;
		private SelectObjectPage _persistentObject;
		private Type _selectedDomainObject;
		private Type _selectedPersistentObject;
		protected IList<Assembly> _assemblies;
		private System.ComponentModel.Design.ITypeDiscoveryService _descovery;


		/// <summary>
		/// Set before showing to preselect a class on the domain page; WizardForm_Load passes it to
		/// that page, and Finish overwrites it.
		/// </summary>
		public Type SelectedDomainObject
		{
			get
			{
				return _selectedDomainObject;
			}
			set
			{
				_selectedDomainObject = value;
			}
		}

		public Type SelectedPersistentObject
		{
			get
			{
				return _selectedPersistentObject;
			}
			set
			{
				_selectedPersistentObject = value;
			}
		}

		public SelectObjectPage DomainPage
		{
			get
			{
				return _domainObject;
			}
		}

		public SelectObjectPage PersistencePage
		{
			get
			{
				return _persistentObject;
			}
		}

		/// <summary>
		/// -1 means no page has been registered yet; OnControlAdded sets it to 0 when the first
		/// page arrives.
		/// </summary>
		private int m_selectedIndex = -1;

		public ObjectSelectionWizard()
		{
			InitializeComponent();
			m_finishButton.EnabledChanged += new System.EventHandler(this.OnFinishEnabledChanged);
		}

		/// <summary>
		/// The discovery service supplies the assembly list shown on both pages.
		/// </summary>
		public ObjectSelectionWizard(System.ComponentModel.Design.ITypeDiscoveryService typeDescoveryService)
			: this()
		{
			_assemblies = DTEManager.GetReferencedAssemblies(typeDescoveryService);
			_descovery = typeDescoveryService;
		}

		private void InitializeComponent()
		{
			this.m_backButton = new System.Windows.Forms.Button();
			this.m_nextButton = new System.Windows.Forms.Button();
			this.m_cancelButton = new System.Windows.Forms.Button();
			this.m_finishButton = new System.Windows.Forms.Button();
			this.m_separator = new System.Windows.Forms.GroupBox();
			this.SuspendLayout();
			// 
			// m_backButton
			// 
			this.m_backButton.Enabled = false;
			this.m_backButton.Location = new System.Drawing.Point(243, 379);
			this.m_backButton.Name = "m_backButton";
			this.m_backButton.Size = new System.Drawing.Size(75, 23);
			this.m_backButton.TabIndex = 8;
			this.m_backButton.Text = "< &Previous";
			this.m_backButton.Click += new System.EventHandler(this.OnClickBack);
			// 
			// m_nextButton
			// 
			this.m_nextButton.Enabled = false;
			this.m_nextButton.Location = new System.Drawing.Point(324, 379);
			this.m_nextButton.Name = "m_nextButton";
			this.m_nextButton.Size = new System.Drawing.Size(75, 23);
			this.m_nextButton.TabIndex = 9;
			this.m_nextButton.Text = "&Next >";
			this.m_nextButton.Click += new System.EventHandler(this.OnClickNext);
			// 
			// m_cancelButton
			// 
			this.m_cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cancelButton.Location = new System.Drawing.Point(486, 379);
			this.m_cancelButton.Name = "m_cancelButton";
			this.m_cancelButton.Size = new System.Drawing.Size(75, 23);
			this.m_cancelButton.TabIndex = 11;
			this.m_cancelButton.Text = "Cancel";
			this.m_cancelButton.Click += new System.EventHandler(this.OnClickCancel);
			// 
			// m_finishButton
			// 
			this.m_finishButton.Enabled = false;
			this.m_finishButton.Location = new System.Drawing.Point(405, 379);
			this.m_finishButton.Name = "m_finishButton";
			this.m_finishButton.Size = new System.Drawing.Size(75, 23);
			this.m_finishButton.TabIndex = 10;
			this.m_finishButton.Text = "&Finish";
			this.m_finishButton.Click += new System.EventHandler(this.OnClickFinish);
			// 
			// m_separator
			// 
			this.m_separator.Location = new System.Drawing.Point(0, 368);
			this.m_separator.Name = "m_separator";
			this.m_separator.Size = new System.Drawing.Size(576, 2);
			this.m_separator.TabIndex = 7;
			this.m_separator.TabStop = false;
			// 
			// WizardForm
			// 
			this.AcceptButton = (this.m_finishButton.Enabled) ? this.m_finishButton : this.m_nextButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.m_cancelButton;
			this.ClientSize = new System.Drawing.Size(573, 410);
			this.Controls.Add(this.m_backButton);
			this.Controls.Add(this.m_nextButton);
			this.Controls.Add(this.m_cancelButton);
			this.Controls.Add(this.m_finishButton);
			this.Controls.Add(this.m_separator);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "WizardForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Objects Selection Wizard";
			this.Load += new System.EventHandler(this.WizardForm_Load);
			this.ResumeLayout(false);

		}
		/// <summary>
		/// Steps run in a fixed order: the current page may refuse to leave through OnKillActive,
		/// then the target page may refuse through OnSetActive. The index changes and visibility
		/// swaps only when both agree, so a refusal leaves everything as it was. An index outside
		/// the registered pages throws.
		/// </summary>
		private void ActivatePage(int newIndex)
		{
			if ((newIndex < 0) || (newIndex >= m_pages.Count))
				throw new ArgumentOutOfRangeException();

			//get the page corresponding to this Active index
			WizardPage oldPage = null;

			if (m_selectedIndex != -1)
			{
				oldPage = (WizardPage)m_pages[m_selectedIndex];

				//does the old page allow itself to be switched out?
				if (!oldPage.OnKillActive())
				{
					return;
				}
			}

			WizardPage newPage = (WizardPage)m_pages[newIndex];

			//Notify the New active page that it is now active
			if (!newPage.OnSetActive())
			{
				return;
			}

			m_selectedIndex = newIndex;

			//do we have an old page? If so, deactivate it.
			if (oldPage != null)
			{
				oldPage.Visible = false;
			}

			//show our new page and take focus
			newPage.Visible = true;
			newPage.Focus();
		}

		private void OnClickBack(object sender, EventArgs e)
		{
			if (m_selectedIndex != -1)
			{
				string newPageName = ((WizardPage)m_pages[m_selectedIndex]).OnWizardBack();
				switch (newPageName)
				{
					case NoPageChange:
						break;
					case NextPage:
						// The button states assume two pages: stepping back lands on the first
						// page, where Next is possible and Back is not.
						if (m_selectedIndex - 1 >= 0)
						{
							int before = m_selectedIndex;
							ActivatePage(m_selectedIndex - 1);
							if (m_selectedIndex == before)
								break;
						}

						m_nextButton.Enabled = true;
						m_backButton.Enabled = false;
						break;
					default:
						// A named jump matches a page's control Name; if no page has that name,
						// nothing happens.
						foreach (Control ctl in m_pages)
						{
							if (ctl.Name == newPageName)
							{
								ActivatePage(m_pages.IndexOf(ctl));
							}
						}
						break;
				}
			}
		}

		private void OnClickCancel(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel; //defaults to no or cancel
			Close();
		}

		private void OnFinishEnabledChanged(object sender, EventArgs e)
		{
			this.AcceptButton = m_finishButton.Enabled ? m_finishButton : m_nextButton;
		}

		private void OnClickFinish(object sender, EventArgs e)
		{
			if (m_selectedIndex != -1)
			{
				WizardPage curPage = (WizardPage)m_pages[m_selectedIndex];

				//is it OK to finish up?
				if (curPage.OnWizardFinish())
				{
					// Both pages are read here whichever one is current; WizardForm_Load creates
					// both, so neither is null.
					SelectedDomainObject = _domainObject.SelectedObject;
					SelectedPersistentObject = _persistentObject.SelectedObject;
					DialogResult = DialogResult.OK; //defaults to yes or Okay
					Close();
				}
			}
		}

		/// <summary>
		/// Next follows the domain page's selection state directly. Finish is enabled only when
		/// both pages' trees have a class node selected. A missing SelectedNode, or a namespace
		/// node whose Tag is a string, throws inside the try and disables Finish.
		/// </summary>
		public void DomainObjectSelected(bool selected)
		{
			m_nextButton.Enabled = selected;
			if (!selected)
			{
				m_finishButton.Enabled = false;
			}
			else
			{
				TreeView domain = (TreeView)_domainObject.Controls["tvAssemblies"];
				TreeView persist = (TreeView)_persistentObject.Controls["tvAssemblies"];
				try
				{
					if (domain.SelectedNode.Tag != null && persist.SelectedNode.Tag != null)
					{
						Type d = (Type)domain.SelectedNode.Tag;
						Type p = (Type)persist.SelectedNode.Tag;

						if (d.IsClass && p.IsClass)
						{
							m_finishButton.Enabled = true;
						}
					}
				}
				catch
				{
					m_finishButton.Enabled = false;
				}
			}
		}

		/// <summary>
		/// Performs the same check as DomainObjectSelected for Finish only: Finish is disabled
		/// first and enabled only when both selections are classes.
		/// </summary>
		public void PersistentObjectSelected(bool selected)
		{
			m_finishButton.Enabled = false;
			if (!selected)
			{
				m_finishButton.Enabled = false;
			}
			else
			{
				TreeView domain = (TreeView)_domainObject.Controls["tvAssemblies"];
				TreeView persist = (TreeView)_persistentObject.Controls["tvAssemblies"];
				try
				{
					if (domain.SelectedNode.Tag != null && persist.SelectedNode.Tag != null)
					{
						Type d = (Type)domain.SelectedNode.Tag;
						Type p = (Type)persist.SelectedNode.Tag;

						if (d.IsClass && p.IsClass)
						{
							m_finishButton.Enabled = true;
						}
					}
				}
				catch
				{
					m_finishButton.Enabled = false;
				}
			}
		}

		private void OnClickNext(object sender, EventArgs e)
		{
			if (m_selectedIndex != -1)
			{
				string newPageName = ((WizardPage)m_pages[m_selectedIndex]).OnWizardNext();
				switch (newPageName)
				{
					case NoPageChange:
						break;
					case NextPage:
						if (m_selectedIndex + 1 < m_pages.Count)
						{
							int before = m_selectedIndex;
							ActivatePage(m_selectedIndex + 1);
							if (m_selectedIndex == before)
								break;
						}

						m_nextButton.Enabled = false;
						m_backButton.Enabled = true;
						break;
					default:
						foreach (Control ctl in m_pages)
						{
							if (ctl.Name == newPageName)
							{
								ActivatePage(m_pages.IndexOf(ctl));
							}
						}
						break;
				}
			}
		}

		/// <summary>
		/// Each WizardPage added is hidden, placed at the top-left and sized to end at the
		/// separator, so it never covers the button row; the order in which pages are added is the
		/// page order.
		/// </summary>
		protected override void OnControlAdded(ControlEventArgs e)
		{
			base.OnControlAdded(e);

			WizardPage wpg = e.Control as WizardPage;
			if (wpg != null)
			{
				//ensure the control is hidden and in the right location
				wpg.Visible = false;
				wpg.Location = new Point(0, 0);
				wpg.Size = new Size(this.Width, m_separator.Location.Y);

				//add this page to our arraylist
				m_pages.Add(wpg);

				//is this the first wizard page?
				if (m_selectedIndex == -1)
				{
					m_selectedIndex = 0;
				}
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			// base.OnLoad raises Load first, so WizardForm_Load has already added the pages before
			// the first one is activated; with the steps reversed, m_pages would still be empty
			// here.
			base.OnLoad(e);

			if (m_pages.Count > 0)
			{
				//let's activate our first page
				ActivatePage(0);
			}
		}

		public void SetFinishText(string text)
		{
			m_finishButton.Text = text;
		}

		public void SetWizardButtons(WizardButton flags)
		{
		}

		private void WizardForm_Load(object sender, EventArgs e)
		{
			_domainObject = new SelectObjectPage(SelectedDomainObject, _assemblies, PageType.DomainObjectPage);
			_persistentObject = new SelectObjectPage(SelectedPersistentObject, _assemblies, PageType.PersistentObjectPage);

			// The domain page is added first, so it has index 0 and is shown first.
			Controls.AddRange(new Control[] { _domainObject, _persistentObject });

			m_finishButton.Visible = true;
		}
	}
}
