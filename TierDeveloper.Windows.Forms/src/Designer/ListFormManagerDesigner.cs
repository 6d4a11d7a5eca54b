using System;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace TierDeveloper.Windows.Forms.Designer
{
    /// <summary>
    /// Designer for a ListFormManager that replaces the three verbs shown in the designer's context
    /// menu and property panel.
    /// </summary>
    public class ListFormManagerDesigner : FormManagerDesigner
    {
        private DesignerVerbCollection verbs = new DesignerVerbCollection();
        
        /// <summary>
        ///   Initializes a new instance of the <see cref="ListFormManagerDesigner"/> class.
        /// </summary>
        public ListFormManagerDesigner()
        {
            // Verbs appear in the order they are added. Each handler is one of the overrides
            // below.
            this.verbs.Add(new DesignerVerb("Configure Binding", new EventHandler(this.OnConfigureBinding)));
            this.verbs.Add(new DesignerVerb("Initialization", new EventHandler(this.OnInitialization)));
            this.verbs.Add(new DesignerVerb("About", new EventHandler(this.OnAbout)));
            
        }
        /// <summary>
        /// Gets the designer for the specified service, if one exists.
        /// </summary>
        /// <param name="serviceType">
        /// The type of service to retrieve.
        /// </param>
        /// <returns>
        /// An instance of the service if it could be found, or a null reference (Nothing in Visual Basic) if it could not be found.
        /// </returns>
        /// <remarks>
        /// Override this method if you want your designer to provide additional design-time services.
        /// </remarks>
        public object GetService(Type pServiceType)
        {
            // This declares a new member that hides the inherited one; it does not override it. It
            // only forwards the call to the base.
            return base.GetService(pServiceType);
        }
        /// <summary>
        /// Called when the configure binding verb is clicked.
        /// </summary>
        /// <param name="sender">
        /// The source of the <see cref="E:System.Workflow.ComponentModel.Design.DesignVerb.Click"/> event.
        /// </param>
        /// <param name="e">
        /// An <see cref="T:System.EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnConfigureBinding(object sender, System.EventArgs e)
        {
            // The binding editor receives this designer. The initialization editor below does not.
            ListFormFieldBindingEditor Editor = new ListFormFieldBindingEditor(this);
            Editor.EditComponent(this.BindingManager);
        }
        /// <summary>
        /// Called when the initialization verb is clicked.
        /// </summary>
        /// <param name="sender">
        /// The source of the <see cref="E:System.Workflow.ComponentModel.Design.DesignVerb.Click"/> event.
        /// </param>
        /// <param name="e">
        /// An <see cref="T:System.EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnInitialization(object sender, System.EventArgs e)
        {
            ListFormInitializationEditor Editor = new ListFormInitializationEditor();
            Editor.EditComponent(this.BindingManager);
        }
        /// <summary>
        /// Called when the verb is clicked.
        /// </summary>
        /// <param name="sender">
        /// The source of the <see cref="E:System.Workflow.ComponentModel.Design.DesignVerb.Click"/> event.
        /// </param>
        /// <param name="e">
        /// An <see cref="T:System.EventArgs"/> that contains the event data.
        /// </param>
        protected override void OnAbout(object sender, System.EventArgs e)
        {
            System.Windows.Forms.MessageBox.Show("       " + "Version:  1.1" + "\n"
                                                 + "       " + "Copyright © Alachisoft 2000-2008" + "       "
                                                 , "About ListFormManager");
        }
        /// <summary>
        /// Initializes the designer with the specified component.
        /// </summary>
        /// <param name="component">
        /// The IComponent to associate with the designer.
        /// </param>
        /// <remarks>
        /// Override this method to provide any specific one-time initialization functionality.
        /// </remarks>
        public override void Initialize(System.ComponentModel.IComponent component)
        {
            // The base initialization must run first so that Component is assigned before it is
            // cast.
            base.Initialize(component);
            // This cast throws if the designer is attached to anything other than a
            // ListFormManager.
            ListFormManager manager = (ListFormManager)this.Component;
            FormManager.DesignTime = manager.Mode;
        }


        /// <summary>
        /// Gets the design-time verbs supported by the component that is associated with the designer.
        /// </summary>
        /// <value>
        /// The <see cref="System.ComponentModel.Design.DesignerVerbCollection"/> supported by the component that is associated with the designer.
        /// </value>
        public override System.ComponentModel.Design.DesignerVerbCollection Verbs
        {
            // The same collection instance is returned every time, so the verbs are built only
            // once, in the constructor.
            get { return verbs; }
        }
    }
}
