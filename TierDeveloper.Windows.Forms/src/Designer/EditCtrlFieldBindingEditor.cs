/*
 * Lets the designer edit an EditFormManager through the EditFormConfiguration dialog, wrapped in a
 * designer transaction and component-change notifications so the edit can be kept or dropped as
 * one unit. A changing notice goes out before the dialog opens. Changed notices for the manager
 * and its ParentControl go out only after the user presses OK. The transaction is committed on OK
 * and cancelled otherwise, including when the dialog throws.
 */
using System;


using System.Windows.Forms;
using System.Windows.Forms.Design;

using System.ComponentModel.Design;
using System.ComponentModel;
using TierDeveloper.Windows.Forms.EditForms;

namespace TierDeveloper.Windows.Forms.Designer
{
    class EditCtrlFieldBindingEditor : WindowsFormsComponentEditor
    {
        #region Member Variables
            /// <summary>
            /// Designer handed to each EditFormConfiguration dialog this editor opens.
            /// </summary>
            private EditFormManagerDesigner _bindingDesigner;
        #endregion

        public EditCtrlFieldBindingEditor(EditFormManagerDesigner designer)
        {
            _bindingDesigner = designer;
        }

        public override bool EditComponent(ITypeDescriptorContext context, object component, IWin32Window owner)
        {
            EditFormManager editCtrl = (EditFormManager)component;

            if (editCtrl == null)
                throw new Exception("Component must be edit ctrl");

            System.IServiceProvider site = editCtrl.Site;
            DesignerTransaction transaction = null;
            IComponentChangeService services = null;
            bool flag = false;

            try
            {
                if (site != null)
                {
                    IDesignerHost host = (IDesignerHost)site.GetService(typeof(IDesignerHost));
                    transaction = host.CreateTransaction();
                    services = (IComponentChangeService)site.GetService(typeof(IComponentChangeService));
                    if (services != null)
                    {
                        try
                        {
                            services.OnComponentChanging(editCtrl, null);
                        }
                        catch (CheckoutException exception1)
                        {
                            // A cancelled checkout returns false before the dialog opens, and the
                            // outer finally then cancels the transaction; other checkout failures
                            // are only shown and editing continues.
                            if (exception1 == CheckoutException.Canceled)
                                return false;
                            MessageBox.Show(exception1.Message);
                        }
                    }
                }

                EditFormConfiguration dialog = null;

                try
                {
                    dialog = new EditFormConfiguration(editCtrl, _bindingDesigner);

                    if (dialog.ShowDialog(owner) == DialogResult.OK)
                        flag = true;
                }
                finally
                {
                    // Both the manager and its ParentControl are reported changed, and only when
                    // the user pressed OK.
                    if (flag && (services != null))
                    {
                        services.OnComponentChanged(editCtrl, null, null, null);
                        services.OnComponentChanged(editCtrl.ParentControl, null, null, null);
                    }
                    if (dialog != null)
                        dialog.Dispose();
                }
            }
            finally
            {
                // Runs even when the dialog throws: without OK the transaction is cancelled, so
                // any partial changes are rolled back together.
                if (transaction != null)
                {
                    if (flag)
                        transaction.Commit();
                    else
                        transaction.Cancel();
                }
            }
            return flag;
        }
    
    }
}
