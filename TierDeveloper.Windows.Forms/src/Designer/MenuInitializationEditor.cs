using System;
using System.ComponentModel;
using TierDeveloper.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Windows.Forms;

namespace TierDeveloper.Windows.Forms.Designer
{
    /// <summary>
    /// Component editor for a MenuManager. It opens a designer transaction and raises
    /// component-changing notifications.
    /// </summary>
    class MenuInitializationEditor : WindowsFormsComponentEditor
    {
        /// <summary>
        ///   Opens an editor that allows the designer to change the specified component.
        /// </summary>
        /// <param name="context">
        ///   A <see cref="T:System.ComponentModel.ITypeDescriptorContext"/> that can be used to gain additional context information.
        /// </param>
        /// <param name="component">
        ///   The object to edit.
        /// </param>
        /// <param name="owner">
        ///   An <see cref="T:System.Windows.Forms.IWin32Window"/> that can be used as the parent for any dialog boxes or forms displayed by the editor.
        /// </param>
        /// <returns>
        ///   <see langword="true"/> if the value of the object was changed; otherwise, <see langword="false"/>.
        /// </returns>       
        public override bool EditComponent(ITypeDescriptorContext context, object component, IWin32Window owner)
        {
            // A cast to the wrong type throws InvalidCastException before the null check runs. The
            // check itself is only reached when the component is null.
            MenuManager menu = (MenuManager)component;
            if (menu == null)
                throw new Exception("Component must be edit ctrl");
            System.IServiceProvider provider = menu.Site;
            IComponentChangeService changeService = null;
            DesignerTransaction transaction = null;
            bool commitTransaction = false;
            try
            {
                // Without a site, for example outside a designer, no transaction or change
                // notification is attempted.
                if (provider != null)
                {
                    IDesignerHost host = (IDesignerHost)provider.GetService(typeof(IDesignerHost));
                    transaction = host.CreateTransaction();
                    changeService = (IComponentChangeService)provider.GetService(typeof(IComponentChangeService));
                    if (changeService != null)
                    {
                        try
                        {
                            // Raising the changing notification first lets the host check the file
                            // out or refuse the edit before anything is modified.
                            changeService.OnComponentChanging(menu, null);
                        }
                        catch (CheckoutException ex)
                        {
                            // If the user cancels a checkout, the edit is abandoned. The finally
                            // block then still cancels the transaction.
                            if (ex == CheckoutException.Canceled)
                            {
                                return false;
                            }
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
            }
            finally
            {
                // The transaction is always closed here, committed or cancelled, so the designer
                // host is never left with an open transaction.
                if (transaction != null)
                {
                    if (commitTransaction)
                    {
                        transaction.Commit();
                    }
                    else
                    {
                        transaction.Cancel();
                    }
                }
            }
            // commitTransaction is never set to true in this method, so the result is false.
            return commitTransaction;
        }
    }
}
