/*
 * Provides the component editor that runs the Initialization dialog for any FormManager, plus four
 * subclasses that add nothing and inherit its behaviour unchanged.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TierDeveloper.Windows.Forms.Dialogs;

namespace TierDeveloper.Windows.Forms.Designer
{
    /// <summary>
    /// Component editor behind a form manager's "Initialization" verb: opens the Initialization
    /// dialog inside a designer transaction; the change is announced and committed only on OK.
    /// </summary>
    public class FormManagerInitializationEditor : WindowsFormsComponentEditor
    {
        /// <summary>
        /// Returns true only when the dialog closes with OK; a call through the one-argument
        /// overload arrives with a null owner.
        /// </summary>
        public override bool EditComponent(ITypeDescriptorContext context, object component, IWin32Window owner)
        {
            // A component of another type fails this cast with InvalidCastException, so only null
            // reaches the ArgumentException.
            FormManager manager = (FormManager)component;
            if (manager == null)
                throw new ArgumentException("Invalid Argument in " + GetType().Name);

            IServiceProvider site = manager.Site;
            IComponentChangeService changeService = null;
            DesignerTransaction transaction = null;
            bool changed = false;
            try
            {
                // With no site there is no transaction and no change notification, but the dialog
                // still opens and edits the manager directly.
                if (site != null)
                {
                    IDesignerHost host = (IDesignerHost)site.GetService(typeof(IDesignerHost));
                    transaction = host.CreateTransaction("Initialization");
                    changeService = (IComponentChangeService)site.GetService(typeof(IComponentChangeService));
                    if (changeService != null)
                    {
                        try
                        {
                            // Announcing the change before the dialog lets the host check out the
                            // file. If the user cancels the checkout, false is returned and the
                            // finally block cancels the transaction; other checkout failures
                            // propagate after the same cancel.
                            changeService.OnComponentChanging(manager, null);
                        }
                        catch (CheckoutException ex)
                        {
                            if (ex == CheckoutException.Canceled)
                                return false;
                            throw;
                        }
                    }
                }

                using (Initialization dialog = new Initialization(manager))
                {
                    changed = dialog.ShowDialog(owner) == DialogResult.OK;
                }
                if (changed && changeService != null)
                    changeService.OnComponentChanged(manager, null, null, null);
            }
            finally
            {
                // Runs on every exit path, including exceptions, so an opened transaction is
                // either committed or cancelled.
                if (transaction != null)
                {
                    if (changed)
                        transaction.Commit();
                    else
                        transaction.Cancel();
                }
            }
            return changed;
        }
    }

    public class EditCtrlInitializationEditor : FormManagerInitializationEditor
    {
    }

    public class ListFormInitializationEditor : FormManagerInitializationEditor
    {
    }

    public class ReadOnlyFormInitializationEditor : FormManagerInitializationEditor
    {
    }

    public class SearchFormInitializationEditor : FormManagerInitializationEditor
    {
    }
}
