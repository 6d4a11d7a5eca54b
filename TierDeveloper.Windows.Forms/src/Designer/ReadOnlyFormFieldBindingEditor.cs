using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.ComponentModel;
using TierDeveloper.Windows.Forms.ReadOnlyForms;

namespace TierDeveloper.Windows.Forms.Designer
{
    /// <summary>
    /// Component editor that opens the read-only form configuration dialog.
    /// </summary>
    internal class ReadOnlyFormFieldBindingEditor : WindowsFormsComponentEditor
    {
        // Fields

        private ReadOnlyFormManagerDesigner _bindingDesigner;

        /// <summary>
        /// Initializes a new instance of the ReadOnlyFormFieldBindingEditor class.
        /// </summary>
        /// <param name="designer">The form manager designer that created this instance.</param>
        public ReadOnlyFormFieldBindingEditor(ReadOnlyFormManagerDesigner designer)
        {
            _bindingDesigner = designer;
        }


        /// <summary>
        /// Provides editing functionality for the specified component.
        /// </summary>
        /// <param name="context">Current context for a type descriptor.</param>
        /// <param name="component">Component instance to be edited.</param>
        /// <param name="owner">Owner window to be parent of dialogs if any.</param>
        /// <returns>true if the configuration dialog was accepted.</returns>
        public override bool EditComponent(
            ITypeDescriptorContext context,
            object component,
            IWin32Window owner)
        {

            // The cast throws for a component of another type, so the null check only catches a
            // null component.
            ReadOnlyFormManager currentControl = (ReadOnlyFormManager)component;

            if (currentControl == null)
            {
                throw new Exception("Component must be edit ctrl");
            }

            //	Create transaction that encapsulates editor's actions and
            //	include OnComponentChanging and OnComponentChanged methods
            //	which are essential for undo and redo functionality and 
            //	make the current document dirty.

            IServiceProvider provider = currentControl.Site;
            IComponentChangeService changeService = null;
            DesignerTransaction tx = null;
            bool bIsTopLevel = false;

            try
            {
                if (provider != null)
                {
                    IDesignerHost host = (IDesignerHost)provider.GetService(typeof(IDesignerHost));
                    // The transaction groups the dialog's edits into one undo unit; it is
                    // committed only when the dialog returns OK and cancelled otherwise.
                    tx = host.CreateTransaction();

                    changeService = (IComponentChangeService)provider.GetService(typeof(IComponentChangeService));
                    //	Notify the change service that the change is beginning.
                    if (changeService != null)
                    {
                        try
                        {
                            changeService.OnComponentChanging(currentControl, null);
                        }
                        catch (CheckoutException e)
                        {
                            // A cancelled checkout aborts the edit; the outer finally still
                            // cancels the transaction. Any other checkout error is shown and
                            // editing continues.
                            if (e == CheckoutException.Canceled)
                            {
                                return false;
                            }
                            MessageBox.Show(e.Message);
                        }
                    }

                }

                try
                {
                    ReadOnlyFormConfiguration dlgDataFormPopup = new ReadOnlyFormConfiguration(currentControl, _bindingDesigner);

                    //Popup dialog
                    if (dlgDataFormPopup.ShowDialog(owner) == DialogResult.OK)
                    {
                        bIsTopLevel = true;
                    }
                    dlgDataFormPopup.Dispose();
                }
                finally
                {
                    //	If the dialog was accepted then OnComponentChanged is
                    //	raised to indicate that changes are made.
                    if (bIsTopLevel)
                    {
                        if (changeService != null)
                        {
                            changeService.OnComponentChanged(currentControl, null, null, null);
                            // The parent is also reported as changed so the designer serializes it
                            // again; ParentControl is passed on without a null check.
                            changeService.OnComponentChanged(currentControl.ParentControl, null, null, null);
                        }
                    }
                }
            }
            finally
            {
                //	Changes are commited if the dialog was accepted,
                //	otherwise they are canceled.
                if (tx != null)
                {
                    if (bIsTopLevel)
                    {
                        tx.Commit();
                    }
                    else
                    {
                        tx.Cancel();
                    }
                }
            }

            return bIsTopLevel;

        }

    }
}
