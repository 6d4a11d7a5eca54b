/*
 * Runs at design time for a ReadOnlyFormManager and offers three designer verbs: binding
 * configuration, initialization and an about box. The verbs are built once in the constructor and
 * returned by Verbs. The binding and initialization handlers open their editors on the designer's
 * BindingManager. Initialize copies the manager's Mode into the static FormManager.DesignTime
 * flag.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel;

namespace TierDeveloper.Windows.Forms.Designer
{
    public class ReadOnlyFormManagerDesigner : FormManagerDesigner
    {
        /// <summary>
        /// One verb collection per designer instance, filled once and returned by Verbs on every
        /// call.
        /// </summary>
        DesignerVerbCollection _verbs = new DesignerVerbCollection();

        public ReadOnlyFormManagerDesigner()
        {
            _verbs.Add(new DesignerVerb("Configure Binding", new EventHandler(OnConfigureBinding)));
            _verbs.Add(new DesignerVerb("Initialization", new EventHandler(OnInitialization)));
            _verbs.Add(new DesignerVerb("About", new EventHandler(OnAbout)));
        }

        /// <summary>
        /// Public wrapper over the base class's GetService, so other objects can ask this designer
        /// for designer services.
        /// </summary>
        public object GetService(Type pServiceType)
        {
            return base.GetService(pServiceType);
        }

        protected override void OnConfigureBinding(object sender, EventArgs e)
        {
            // The editor receives this designer along with the binding manager it edits.
            ReadOnlyFormFieldBindingEditor editor = new ReadOnlyFormFieldBindingEditor(this);
            editor.EditComponent(this.BindingManager);
        }

        protected override void OnInitialization(object sender, EventArgs e)
        {
            ReadOnlyFormInitializationEditor editor = new ReadOnlyFormInitializationEditor();
            editor.EditComponent(this.BindingManager);
        }

        protected override void OnAbout(object sender, EventArgs e)
        {
            MessageBox.Show("       Version:  1.1\n" +
                            "       Copyright © Alachisoft 2000-2008       ", "About ReadOnlyFormManager");
        }

        public override void Initialize(System.ComponentModel.IComponent component)
        {
            base.Initialize(component);
            // Throws InvalidCastException if the designer is attached to anything other than a
            // ReadOnlyFormManager.
            ReadOnlyFormManager manager = (ReadOnlyFormManager)Component;
            // DesignTime is static, so it is shared by every FormManager; the most recently
            // initialized designer decides its value.
            FormManager.DesignTime = manager.Mode;
        }

        public override DesignerVerbCollection Verbs
        {
            get
            {
                return _verbs;
            }
        }
    }
}
