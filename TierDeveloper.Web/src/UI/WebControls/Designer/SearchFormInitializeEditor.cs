/*
 * Opens the initialization dialog for a SearchFormManager from the designer and wraps the edit in
 * a designer transaction with change notifications, so that it is recorded as one undoable step.
 * OnComponentChanging is raised before the dialog opens. OnComponentChanged is raised only after
 * OK. The transaction commits on OK and is cancelled otherwise.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TierDeveloper.Web.UI.WebControls.Designer
{
    public class SearchFormInitializeEditor : WindowsFormsComponentEditor
    {
        private SearchFormManagerDesigner _editControlDesigner;

        /// <summary>
        /// The designer passed in is stored in a field, but EditComponent never reads it.
        /// </summary>
        public SearchFormInitializeEditor(SearchFormManagerDesigner designer)
        {
            _editControlDesigner = designer;
        }

        public override bool EditComponent(
            System.ComponentModel.ITypeDescriptorContext context,
            object component, IWin32Window owner)
        {
            SearchFormManager c = (SearchFormManager)component;

            // A null component passes the cast and is rejected here, while a component of another
            // type fails at the cast with InvalidCastException.
            if (c == null)
            {
                throw new ArgumentException(
                    "Invalid Argument in SearchControlEditor"
                    );
            }

            // A component without a site gets no transaction and no change service, and the dialog
            // still opens.
            IServiceProvider site = c.Site;

            IComponentChangeService changeService = null;
            DesignerTransaction transaction1 = null;

            bool flag1 = false;

            try
            {
                if (site != null)
                {
                    IDesignerHost designerHost = (IDesignerHost)site.GetService(typeof(IDesignerHost));
                    transaction1 = designerHost.CreateTransaction();
                    changeService = (IComponentChangeService)site.GetService(typeof(IComponentChangeService));
                    if (changeService != null)
                    {
                        try
                        {
                            // Change notification can veto the edit through a checkout exception.
                            // A cancelled checkout returns false before the dialog shows, and the
                            // outer finally then cancels the transaction that was already created.
                            changeService.OnComponentChanging(c, null);
                        }
                        catch (CheckoutException exception1)
                        {
                            if (exception1 == CheckoutException.Canceled)
                            {
                                return false;
                            }

                            throw exception1;
                        }
                    }
                }

                try
                {
                    TierDeveloper.Web.UI.Dialogs.Initialization dialog = new TierDeveloper.Web.UI.Dialogs.Initialization(c);
                    // flag1 controls both finally blocks and becomes true only when the user
                    // confirms with OK.
                    if (dialog.ShowDialog(owner) == DialogResult.OK)
                    {
                        flag1 = true;
                    }

                    return flag1;
                }
                finally
                {
                    // The change is announced only for an accepted dialog, and before the outer
                    // finally commits, so the notification falls inside the transaction.
                    if ((flag1 && (changeService != null)))
                    {
                        changeService.OnComponentChanged(c, null, null, null);
                    }
                }
            }
            finally
            {
                if ((transaction1 != null))
                {
                    if (flag1)
                    {
                        transaction1.Commit();
                    }
                    else
                    {
                        transaction1.Cancel();
                    }
                }
            }
        }
    }
}
