/*
 * A Calendar that renders as a one-row box showing the selected date and a drop-down button, with
 * the calendar itself positioned absolutely and shown or hidden by its CSS display. Clicking the
 * box runs client script that toggles the calendar's display without a postback; on the server,
 * Expanded in ViewState sets the display written on each render. Moving to another month sets
 * Expanded so the calendar stays open after that postback, and picking a date clears it so the
 * calendar closes.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Web.SessionState;
using System.Web;
using System.Web.Caching;
using System.Web.Security;
using System.Web.UI.WebControls;
using System.Web.UI;
using System.Web.Compilation;
using System.Drawing;

namespace TierDeveloper.Web.UI.WebControls
{
    /// <summary>
    /// Hidden from the toolbox and given its own designer.
    /// </summary>
    [ToolboxItem(false), Designer(typeof(TDDateTimePickerDesigner))]
    public class TDDateTimePicker : Calendar
    {
        private const DesignerSerializationVisibility Content = DesignerSerializationVisibility.Content;
        /// <summary>
        /// The text area style lives in this field, not in ViewState.
        /// </summary>
        private TableItemStyle _TextStyle = new TableItemStyle();

        /// <summary>
        /// Create the datetimecontrol
        /// </summary>
        public TDDateTimePicker()
        {
            // Defaults for every new instance; markup or code can change them after construction.
            Width = new Unit(220, UnitType.Pixel);
            BackColor = Color.White;

            TextAreaStyle.ForeColor = Color.Black;
            TextAreaStyle.Height = new Unit(11, UnitType.Pixel);

            ButtonForeColor = Color.Black;
            // Stored in ViewState, so a new instance shows ActiveBorder instead of the getter's
            // White fallback.
            ButtonBackColor = SystemColors.ActiveBorder;

            // The picker starts on the current date.
            SelectedDate = DateTime.Now;
        }

        /// <summary>
        /// Sets or Gets the initial dropdown state of the control
        /// </summary>
        [
        DefaultValue(false),
        Category("Behavior"),
        Description("Sets or Gets the initial dropdown state of the control"),
        Bindable(true)
        ]
        public bool Expanded
        {
            get
            {
                // Missing from ViewState means collapsed.
                if ((ViewState["Expanded"] != null))
                    return Convert.ToBoolean(ViewState["Expanded"]);
                else return false;
            }
            set
            {
                ViewState["Expanded"] = value;
            }
        }

        [
        DefaultValue(true),
        Category("Appearance"),
        Description("Specifies whether the selected date should be displayed in a long or short date format in the text area of the control."),
        Bindable(true)
        ]
        public bool DisplayLongDate
        {
            get
            {
                // A missing entry and a stored true both give the long format, so long is the
                // default.
                if ((ViewState["DisplayLongDate"] == null) || (Convert.ToBoolean(ViewState["DisplayLongDate"])))
                    return true;
                else
                    return false;
            }
            set
            {
                ViewState["DisplayLongDate"] = value;
            }
        }
        /// <summary>
        /// The style applied to the text area.
        /// </summary>
        [
        Bindable(true),
        Category("Styles"),
        NotifyParentProperty(true),
        Description("The style applied to the text area."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public TableItemStyle TextAreaStyle
        {
            get
            {
                return _TextStyle;
            }
            set
            {
                _TextStyle = (TableItemStyle)value;
            }
        }

        /// <summary>
        /// Sets or gets the color of the background of the button.
        /// </summary>
        [
        Category("Appearance"),
        Description("Sets or gets the color of the background of the button."),
        Bindable(true)
        ]
        public Color ButtonBackColor
        {
            get
            {
                // Falls back to White only when nothing has been stored.
                if (ViewState["ButtonBackColor"] != null)
                    return (Color)ViewState["ButtonBackColor"];
                else
                    return Color.White;
            }
            set
            {
                ViewState["ButtonBackColor"] = value;
            }
        }

        [
        Category("Appearance"),
        Description("Sets or gets the color of the button arrow."),
        Bindable(true)
        ]
        public Color ButtonForeColor
        {
            get
            {
                if (ViewState["ButtonForeColor"] != null)
                    return (Color)ViewState["ButtonForeColor"];
                else
                    return Color.Black;
            }
            set
            {
                ViewState["ButtonForeColor"] = value;
            }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            string positionStyle = this.Style[HtmlTextWriterStyle.Position];
            // These entries are written onto the calendar's own Style, so the base Render below
            // emits the calendar absolutely positioned at z-index 200, above neighbouring content.
            Style[HtmlTextWriterStyle.Position] = "absolute";
            Style[HtmlTextWriterStyle.ZIndex] = "200";

            // Display follows Expanded on every render, so after a postback the server state
            // replaces any client-side toggle.
            if (Expanded == true)
                Style[HtmlTextWriterStyle.Display] = "block";
            else
                Style[HtmlTextWriterStyle.Display] = "none";

            //create the table that holds the form
            Table tbl = new Table();
            tbl.Enabled = Enabled;

            //set the style
            tbl.BorderWidth = new Unit(2, UnitType.Pixel);
            tbl.BorderColor = Color.LightGray;
            tbl.BorderStyle = BorderStyle.Inset;
            tbl.CellPadding = 0;
            tbl.CellSpacing = 0;
            tbl.Width = Width;
            // The suffix keeps this table's ID apart from the calendar element that the click
            // script targets by ClientID.
            tbl.ID = ClientID + "_tbl";

            // Only an enabled picker gets the hand cursor and the toggle script.
            if (Enabled)
            {
                tbl.Style[HtmlTextWriterStyle.Cursor] = "hand";
                tbl.Attributes.Add("Onclick", OnClickJS());
            }

            TableRow tr = new TableRow();
            tbl.Rows.Add(tr);

            TableCell tdText = new TableCell();
            tr.Cells.Add(tdText);
            // The text cell takes 95% of the width; the button cell gets the rest.
            tdText.Width = new Unit(95, UnitType.Percentage);
            tdText.ApplyStyle(TextAreaStyle);

            // Long format unless DisplayLongDate is false; both follow the server's current
            // culture.
            string strDate = (!DisplayLongDate) ? SelectedDate.ToShortDateString() : SelectedDate.ToLongDateString();

            tdText.Controls.Add(new LiteralControl(strDate));

            TableCell tdButton = new TableCell();
            tr.Cells.Add(tdButton);
            tdButton.BorderStyle = BorderStyle.Outset;
            tdButton.BorderWidth = 2;
            tdButton.BackColor = ButtonBackColor;
            tdButton.ForeColor = ButtonForeColor;
            tdButton.Font.Size = new FontUnit(6);

            // A Webdings glyph is used in design mode or for any browser name containing "IE";
            // others get a plain "v".
            if ((this.DesignMode) ||
            (this.Page.Request.Browser.Browser.ToUpper().IndexOf("IE") >= 0))
            {
                tdButton.Font.Name = "Webdings";
                tdButton.Controls.Add(new LiteralControl("6"));
            }
            else
            {
                tdButton.Controls.Add(new LiteralControl("v"));
            }

            // Empty when the control's style sets no top or left, which leaves those values blank
            // in the wrapper.
            string strTop = Style["top"];
            string strLeft = Style["left"];

            // The table is wrapped in an absolutely positioned div at the control's top and left.
            writer.WriteLine("<div style='position:absolute; top:" + strTop + ";left:" + strLeft + "; '>");
            tbl.RenderControl(writer);
            writer.WriteLine("</div>");

            // At run time the calendar is always rendered and only hidden by its display style, so
            // the click script has an element to toggle; in design mode it appears only when
            // Expanded.
            if (!this.DesignMode || Expanded)
            {
                base.Render(writer);
            }
        }

        /// <summary>
        /// Expand the control display when the visible month changes
        /// </summary>
        /// <param name="newDate"></param>
        /// <param name="previousDate"></param>
        protected override void OnVisibleMonthChanged(DateTime newDate, DateTime previousDate)
        {
            // Month navigation posts back; setting Expanded first keeps the calendar open when the
            // page returns.
            Expanded = true;
            base.OnVisibleMonthChanged(newDate, previousDate);
        }

        /// <summary>
        /// collapse the control when selection changed
        /// </summary>
        protected override void OnSelectionChanged()
        {
            // Choosing a date closes the calendar on the next render.
            Expanded = false;
            base.OnSelectionChanged();
        }

        /// <summary>
        /// open the calendar on a click event
        /// </summary>
        /// <returns></returns>
        private string OnClickJS()
        {
            // Builds script that finds the calendar by ClientID and flips its display between
            // block and none.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Append("o = document.getElementById('");
            sb.Append(this.ClientID);
            sb.Append("');if (o.style.display=='block')");
            sb.Append("{o.style.display='none';}");
            sb.Append("else{o.style.display='block';} ");

            return sb.ToString();
        }

        /// <summary>
        /// close when they leave the form
        /// </summary>
        /// <returns></returns>
        private string OnFocusOut()
        {
            // Builds script that hides the calendar only if it is shown and never opens it.
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Append("o = document.getElementById('");
            sb.Append(this.ClientID);
            sb.Append("');if (o.style.display=='block')");
            sb.Append("{o.style.display='none';}");

            return sb.ToString();
        }
    }
}
