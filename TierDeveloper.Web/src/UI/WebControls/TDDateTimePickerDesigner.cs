/*
 * Provides the design-time support for TDDateTimePicker. It reuses the calendar designer's
 * rendering and adds a smart-tag action list bound to the picker being designed.
 */
using System.Xml.Xsl;
using System.ComponentModel.Design;
using System.Web.UI.Design.WebControls;
using System.Web.UI.Design;
namespace TierDeveloper.Web.UI.WebControls
{
    public class TDDateTimePickerDesigner : CalendarDesigner
    {
        private DesignerActionListCollection o_ActionLists;
        public override DesignerActionListCollection ActionLists
        {
            get
            {
                // The list is built on first access and then cached. It wraps the component being
                // designed, which must be a TDDateTimePicker for the cast to succeed.
                if (this.o_ActionLists == null)
                {
                    this.o_ActionLists = new DesignerActionListCollection();
                    TDDateTimePicker oCtrl = (TDDateTimePicker)this.Component;
                    this.o_ActionLists.Add(new TDDateTimePickerActions(oCtrl));
                }

                return this.o_ActionLists;
            }
        }
        public override string GetDesignTimeHtml()
        {
            return base.GetDesignTimeHtml();
        }
    }
}
