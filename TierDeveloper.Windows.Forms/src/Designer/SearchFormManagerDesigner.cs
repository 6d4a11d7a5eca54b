/*
 * Designer for a search-form manager that offers two verbs, Configure Binding and About. It opens
 * search-specific editors on the inherited BindingManager. Initialize copies the component's Mode
 * into the form manager's DesignTime after the base setup has run.
 */
namespace TierDeveloper.Windows.Forms.Designer
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design;
	using System.ComponentModel.Design.Serialization;
	using System.Windows.Forms;
	using System.Windows.Forms.Design;

	public class SearchFormManagerDesigner : FormManagerDesigner
	{
		/// <summary>
		/// Filled once in the constructor and returned by Verbs on every request.
		/// </summary>
		private DesignerVerbCollection _verbs = new DesignerVerbCollection();

		public SearchFormManagerDesigner()
			: base()
		{
			_verbs.Add(new DesignerVerb("Configure Binding", new EventHandler(OnConfigureBinding)));
			_verbs.Add(new DesignerVerb("About", new EventHandler(OnAbout)));
		}

		public object GetService(Type pServiceType)
		{
			return base.GetService(pServiceType);
		}
		#region Dessiner Verbs
		protected override void OnConfigureBinding(object sender, System.EventArgs e)
		{
			SearchFormFieldBindingEditor editor = new SearchFormFieldBindingEditor(this);
			editor.EditComponent(this.BindingManager);
		}

		protected override void OnInitialization(object sender, System.EventArgs e)
		{
			SearchFormInitializationEditor editor = new SearchFormInitializationEditor();
			editor.EditComponent(this.BindingManager);
		}

		protected override void OnAbout(object sender, System.EventArgs e)
		{
			// Shows a fixed about message box.
			MessageBox.Show("       Version:  1.1\n       Copyright © Alachisoft 2000-2008       ", "About SearchFormManager");
		}
		#endregion//Dessiner Verbs

		#region Component Initialization
		public override void Initialize(IComponent component)
		{
			// Base initialization must run first because it sets Component, which the cast below
			// reads. A component that is not a SearchFormManager makes the cast throw.
			base.Initialize(component);
			SearchFormManager manager = (SearchFormManager)this.Component;
			FormManager.DesignTime = manager.Mode;
		}
		#endregion

		public override DesignerVerbCollection Verbs
		{
			get { return _verbs; }
		}
	}
}
