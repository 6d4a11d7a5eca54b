/*
 * Edits a SearchFormManager's binding through the search form configuration dialog inside a
 * designer transaction, much like the initialization editor. The differences are that a checkout
 * failure is only reported, and that on OK both the manager and its parent control are announced
 * as changed.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TierDeveloper.Windows.Forms.SearchForms;

namespace TierDeveloper.Windows.Forms.Designer
{
    /// <summary>
    /// Component editor behind a SearchFormManager's "Configure Binding" verb: opens the search
    /// form configuration dialog inside a designer transaction, committed only on OK.
    /// </summary>
    internal class SearchFormFieldBindingEditor : WindowsFormsComponentEditor
    {
        /// <summary>
        /// Handed on to the configuration dialog together with the manager.
        /// </summary>
        private SearchFormManagerDesigner _bindingDesigner;

        public SearchFormFieldBindingEditor(SearchFormManagerDesigner designer)
        {
            _bindingDesigner = designer;
        }

        public override bool EditComponent(ITypeDescriptorContext context, object component, IWin32Window owner)
        {
            SearchFormManager manager = (SearchFormManager)component;
            // A component of another type fails the cast with InvalidCastException, so only null
            // reaches this exception.
            if (manager == null)
                throw new Exception("Component must be a search form manager");

            IServiceProvider site = manager.Site;
            IComponentChangeService changeService = null;
            DesignerTransaction transaction = null;
            bool changed = false;
            try
            {
                if (site != null)
                {
                    IDesignerHost host = (IDesignerHost)site.GetService(typeof(IDesignerHost));
                    transaction = host.CreateTransaction("Configure Binding");
                    changeService = (IComponentChangeService)site.GetService(typeof(IComponentChangeService));
                    if (changeService != null)
                    {
                        try
                        {
                            changeService.OnComponentChanging(manager, null);
                        }
                        catch (CheckoutException ex)
                        {
                            if (ex == CheckoutException.Canceled)
                                return false;
                            // Unlike FormManagerInitializationEditor, a checkout failure other
                            // than cancel is only shown in a message box, and the dialog still
                            // opens.
                            MessageBox.Show(ex.Message);
                        }
                    }
                }

                using (SearchFormConfiguration dialog = new SearchFormConfiguration(manager, _bindingDesigner))
                {
                    changed = dialog.ShowDialog(owner) == DialogResult.OK;
                }
                if (changed && changeService != null)
                {
                    changeService.OnComponentChanged(manager, null, null, null);
                    // The parent control is reported as changed too, so the host treats it as
                    // modified along with the manager.
                    changeService.OnComponentChanged(manager.ParentControl, null, null, null);
                }
            }
            finally
            {
                if (transaction != null)
                {
                    // Committed only after OK; cancel, a checkout refusal or an exception rolls
                    // back the transaction.
                    if (changed)
                        transaction.Commit();
                    else
                        transaction.Cancel();
                }
            }
            return changed;
        }
    }
}
