/*
 * Adds a smart-tag panel to the designer of a read-only form manager and gives typed access to the
 * designed component. The ActionLists getter combines the base designer's action lists with a
 * nested ActionList on first use and caches the result. The nested list exposes binding and
 * initialization commands, each opening a dedicated editor on the component, plus an information
 * box. The item collection is also created once, so the commands shown stay fixed for the
 * designer's lifetime.
 */
namespace TierDeveloper.Web.UI.WebControls.Designer
{
    using System.Collections.Generic;
    using System.Security.Permissions;
    using System.Web.UI.Design;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Web.UI;
    using TierDeveloper.Web.UI.WebControls;
    using System.Windows.Forms;
    using System.Windows.Forms.Design;
    using System.Drawing.Design;

 [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
#pragma warning disable 0618
    public class ReadOnlyFormManagerDesigner : FormManagerDesigner
    {
        #region Properties

        public ReadOnlyFormManager EditControl
        {
            // The unchecked cast throws InvalidCastException if this designer is attached to
            // anything other than a ReadOnlyFormManager.
            get { return (ReadOnlyFormManager)Component; }
        }

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // The collection is built only on the first call. Base lists come first, then this
                // designer's own commands.
                if (_actionLists == null)
                {
                    _actionLists = new DesignerActionListCollection();
                    _actionLists.AddRange(base.ActionLists);
                    _actionLists.Add(new ActionList(this));
                }
                return _actionLists;
            }
        }
        #endregion
        #region Nested classes
        public class ActionList : DesignerActionList
        {
            private ReadOnlyFormManagerDesigner _parent;
            private DesignerActionItemCollection _items;

            public ActionList(ReadOnlyFormManagerDesigner parent)
                : base(parent.Component)
            {
                _parent = parent;
            }
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                if (_items == null)
                {
                    _items = new DesignerActionItemCollection();
                    // The method names are plain strings resolved by reflection against this
                    // nested class, so they must match the private methods below exactly. The true
                    // flag also exposes each command as a designer verb.
                    _items.Add(new DesignerActionMethodItem(this, "ConfigureBinding", "Configure Binding", true));
                    _items.Add(new DesignerActionMethodItem(this, "Initializing", "Initializing", true));
                    _items.Add(new DesignerActionMethodItem(this, "About", "About", true));
                }
                return _items;
            }
            private void ConfigureBinding()
            {
                // The editor is constructed with the parent designer, then asked to edit the
                // component that designer wraps.
                ReadOnlyFormEditor editor = new ReadOnlyFormEditor(_parent);
                editor.EditComponent(_parent.Component);
            }
            private void Initializing()
            {
                // The initialization editor follows the same pattern as ConfigureBinding, but with
                // its own editor type.
                ReadOnlyFormInitializeEditor editor = new ReadOnlyFormInitializeEditor(_parent);
                editor.EditComponent(_parent.Component);
            }
            private void About()
            {
                MessageBox.Show("       Version:  1.1\n       Copyright © Alachisoft 2000-2008       ", "About ReadOnlyFormManager");
            }
        }
        #endregion
    }
}
