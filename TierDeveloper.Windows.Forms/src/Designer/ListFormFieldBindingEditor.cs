/*
 * Opens the list form configuration dialog for a ListFormManager and wraps the edit in a designer
 * transaction. When the manager is sited, it starts a transaction from the designer host and
 * announces a pending change through the component change service. An OK result raises change
 * notifications for the manager, its parent control, its target grid and each grid column, then
 * commits the transaction. Any other result cancels the transaction. The return value tells the
 * caller whether the dialog was accepted.
 */
using System;
using System.ComponentModel.Design;

using TierDeveloper.Windows.Forms.ListForms;

namespace TierDeveloper.Windows.Forms.Designer
{
    internal class ListFormFieldBindingEditor : System.Windows.Forms.Design.WindowsFormsComponentEditor
    {
        /// <summary>
        /// Designer handed to the configuration dialog together with the manager being edited.
        /// </summary>
        ListFormManagerDesigner _bindingDesigner;

        public ListFormFieldBindingEditor(ListFormManagerDesigner designer)
        {
            this._bindingDesigner = designer;
        }

        public override bool EditComponent(System.ComponentModel.ITypeDescriptorContext context, object component, System.Windows.Forms.IWin32Window owner)
        {
            // A component of another type makes this cast throw InvalidCastException; a null
            // component passes the cast and is rejected by the check below.
            ListFormManager pBindingManager = (ListFormManager)component;

            if (pBindingManager == null)
            {
                throw new Exception("Component must be edit ctrl");
            }

            // Site is null when the manager is not hosted in a designer; the dialog is then still
            // shown, but without a transaction or change notifications.
            System.IServiceProvider serviceProvider = pBindingManager.Site;
            IComponentChangeService changeService = null;
            DesignerTransaction transaction = null;

            bool changed = false;

            try
            {
                if (serviceProvider != null)
                {

                    IDesignerHost designerHost = (IDesignerHost)serviceProvider.GetService(typeof(IDesignerHost));

                    transaction = designerHost.CreateTransaction();
                    changeService = (IComponentChangeService)serviceProvider.GetService(typeof(IComponentChangeService));
                    if (changeService != null)
                    {
                        try
                        {
                            // A CheckoutException here means the designer could not open the file
                            // for editing. Canceled returns false at once, and the outer finally
                            // cancels the transaction. Any other checkout failure is only shown to
                            // the user, and editing continues.
                            changeService.OnComponentChanging(pBindingManager, null);
                        }
                        catch (CheckoutException ex)
                        {
                            if (ex == CheckoutException.Canceled)
                            {
                                return false;

                            }
                            System.Windows.Forms.MessageBox.Show(ex.Message);
                        }
                    }
                }
                try
                {
                    ListFormConfiguration objConfig = new ListFormConfiguration(pBindingManager,_bindingDesigner);

                    if (objConfig.ShowDialog(owner) == System.Windows.Forms.DialogResult.OK)
                    {
                        changed = true;
                    }
                    objConfig.Dispose();
                }
                finally
                {
                    // changed becomes true only after the dialog returns OK, so a dialog that
                    // throws or is cancelled raises no change notifications.
                    if (changed)
                    {
                        if (changeService != null)
                        {
                            changeService.OnComponentChanged(pBindingManager, null, null, null);
                            // Besides the manager, the parent control, the target grid and every
                            // column are reported as changed, so the designer treats edits the
                            // dialog made to them as changes too.
                            changeService.OnComponentChanged(pBindingManager.ParentControl, null, null, null);
                            if (pBindingManager.TargetGrid != null)
                            {
                                changeService.OnComponentChanged(pBindingManager.TargetGrid, null, null, null);
                                foreach (System.Windows.Forms.DataGridViewColumn col in pBindingManager.TargetGrid.Columns)
                                {
                                    changeService.OnComponentChanged(col, null, null, null);
                                }
                            }
                        }


                    }
                }
            }
            finally
            {
                // The transaction exists only when the manager was sited. Committing keeps the
                // edit as one undoable unit; cancelling rolls back whatever was recorded under it.
                if (transaction != null)
                {
                    if (changed)
                    {
                        transaction.Commit();
                    }
                    else
                    {
                        transaction.Cancel();
                    }
                }
            }

            return changed;
        }


    }
}
