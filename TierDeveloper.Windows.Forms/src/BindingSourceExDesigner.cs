/*
 * Gives BindingSourceEx its design-time behaviour. It adds two designer verbs: one opens the
 * PropertyEditor dialog on the component and one shows an about box. When the component is first
 * added, it links the component to its form.
 */
using System;
using System.ComponentModel.Design;
using TierDeveloper.Windows.Forms.Dialogs;
using System.Windows.Forms;

namespace TierDeveloper.Windows.Forms
{
    public class BindingSourceExDesigner : ComponentDesigner ,IServiceProvider
    {
        private DesignerVerbCollection _verbs = new DesignerVerbCollection();

        public BindingSourceExDesigner()
        {
            _verbs.Add(
                new DesignerVerb("Datasource", new EventHandler(this.OnConfigureBinding))
                );
            _verbs.Add(
                new DesignerVerb("About", new EventHandler(this.OnAbout))
                );
        }

        /// <summary>
        /// Makes the protected base lookup public so the designer can act as an IServiceProvider.
        /// </summary>
        public new object GetService(Type pServiceType)
        {
            return base.GetService(pServiceType);
        }
        public override DesignerVerbCollection Verbs
        {
            get
            {
                return _verbs;
            }
        }
        protected void OnConfigureBinding(object sender, EventArgs e)
        {
            BindingSourceEx bindingSource = (BindingSourceEx)base.Component;

            using (PropertyEditor dialog = new PropertyEditor(bindingSource))
            {
                dialog.ShowDialog();
            }

        }

        [Obsolete]
        public override void OnSetComponentDefaults()
        {
            BindingSourceEx bindingSource = (BindingSourceEx)base.Component;
            // Treats the first component in the design container as the form; the cast throws if
            // it is not a Form. EndInit relies on this value to hook Load.
            bindingSource.Form = (Form)Component.Site.Container.Components[0];

        }
        protected void OnAbout(object sender, EventArgs e)
        {
            MessageBox.Show("       Version:  1.1\n       Copyright © Alachisoft 2000-2008      ", "About EditFormManager");
        }
    }
}
