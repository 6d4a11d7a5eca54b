/*
 * Adds a smart-tag panel to the edit form manager's designer. The ActionLists getter builds its
 * collection once: the base designer's actions come first, then this class's own list, and later
 * calls reuse it. The nested list offers three method items. The designer framework invokes each
 * item's method by name, so each name must match a private method. Two items open editors that are
 * bound to the parent designer and edit its component, and the third shows a fixed message box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security.Permissions;
using System.Windows.Forms;
using TierDeveloper;

namespace TierDeveloper.Web.UI.WebControls.Designer
{
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    public class EditFormManagerDesigner : FormManagerDesigner
    {
        public EditFormManagerDesigner()
        {
        }

        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // The collection is built and cached on first access, so base.ActionLists is
                // copied only once and later calls return the same instance.
                if (_actionLists == null)
                {
                    _actionLists = new DesignerActionListCollection();
                    _actionLists.AddRange(base.ActionLists);
                    _actionLists.Add(new EditFormManagerDesigner.ActionList(this));
                }

                return _actionLists;
            }
        }

        public class ActionList : DesignerActionList
        {
            private EditFormManagerDesigner _parent;
            private DesignerActionItemCollection _items;

            public ActionList(EditFormManagerDesigner parent)
                : base(parent.Component)
            {
                _parent = parent;
            }

            public override DesignerActionItemCollection GetSortedActionItems()
            {
                if (_items == null)
                {
                    _items = new DesignerActionItemCollection();
                    // DesignerActionMethodItem finds the method by the string name given here, so
                    // renaming a private method without changing this string breaks the item.
                    // Passing true also offers each entry as a designer verb.
                    _items.Add(new DesignerActionMethodItem(this, "ConfigureBinding", "Configure Binding", true));
                    _items.Add(new DesignerActionMethodItem(this, "Initializing", "Initializing", true));
                    _items.Add(new DesignerActionMethodItem(this, "About", "About", true));
                }

                return _items;
            }

            private void ConfigureBinding()
            {
                // The editor gets the parent designer, not this list, and edits the designer's
                // component directly.
                EditFormEditor editor = new EditFormEditor(_parent);
                editor.EditComponent(_parent.Component);
            }

            private void Initializing()
            {
                EditFormInitializeEditor editor = new EditFormInitializeEditor(_parent);
                editor.EditComponent(_parent.Component);
            }

            private void About()
            {
                System.Windows.Forms.MessageBox.Show("       Version:  1.1\n       Copyright © Alachisoft 2000-2008       ", "About EditFormManager");
            }
            
        }
    }
}
