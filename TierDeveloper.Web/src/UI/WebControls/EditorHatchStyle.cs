/*
 * Drop-down property-grid editor for HatchStyle values that also paints a preview swatch.
 * EditValue opens an EditorHatchStyleUI control in the grid's drop-down and returns the style the
 * control holds when the drop-down closes. While the drop-down is open, each HatchStyleChanged
 * event is written straight to the edited property through the descriptor and instance kept in
 * fields, so the component updates before the drop-down closes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms.Design;
using MWHatchStyleEventArgs = TierDeveloper.Windows.Forms.MWHatchStyleEventArgs;


namespace TierDeveloper.Web.UI.WebControls
{
    public class EditorHatchStyle : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext itdc)
        {
            // Without a context and an instance there is nothing to write back to, so the base
            // edit style is used and no drop-down is offered.
            if (itdc != null && itdc.Instance != null)
            {
                return UITypeEditorEditStyle.DropDown;
            }
            return base.GetEditStyle(itdc);
        }
        PropertyDescriptor pd;
        object oInstance;
        IWindowsFormsEditorService iwfes;
        public override object EditValue(System.ComponentModel.ITypeDescriptorContext itdc, System.IServiceProvider isp, object value)
        {
            if (itdc != null && itdc.Instance != null && isp != null)
            {
                iwfes = (IWindowsFormsEditorService)isp.GetService(typeof(IWindowsFormsEditorService));
                if (iwfes != null)
                {
                    if (value is HatchStyle)
                    {
                        HatchStyle hs = (HatchStyle)(itdc.PropertyDescriptor.GetValue(itdc.Instance));

                        // Kept in fields so ValueChanged can reach them. They belong to the editor
                        // instance and outlive this call.
                        pd = itdc.PropertyDescriptor;
                        oInstance = itdc.Instance;
                    }
                    EditorHatchStyleUI ui = new EditorHatchStyleUI(HatchStyle.Trellis, Color.White, Color.Black);
                    ui.IWFES = iwfes;
                    ui.ITDC = itdc;
                    ui.HatchStyle = (HatchStyle)value;
                    // Each change in the control is pushed to the property at once, not only when
                    // the value is returned.
                    ui.HatchStyleChanged += new EditorHatchStyleUI.MWHatchStyleEventHandler(ValueChanged);
                    // Blocks until the drop-down closes, so the next line reads the user's final
                    // choice.
                    iwfes.DropDownControl(ui);
                    value = ui.HatchStyle;
                }
            }
            return value;
        }
        public override bool GetPaintValueSupported(System.ComponentModel.ITypeDescriptorContext itdc)
        {
            return true;
        }
        public override void PaintValue(PaintValueEventArgs e)
        {
            // Saving the state first and restoring it at the end leaves the caller's Graphics
            // unchanged for base.PaintValue.
            System.Drawing.Drawing2D.GraphicsState gs = e.Graphics.Save();
            StringFormat sfCenter = StringFormat.GenericDefault;
            sfCenter.Alignment = sfCenter.LineAlignment = StringAlignment.Center;
            // Black hatch on white fills the whole cell bounds. The using block disposes the
            // brush.
            using (HatchBrush hb = new HatchBrush((HatchStyle)e.Value, Color.Black, Color.White))
            {
                e.Graphics.FillRectangle(hb, e.Bounds);
            }
            sfCenter.Dispose();
            e.Graphics.Restore(gs);
            base.PaintValue(e);
        }
        private void ValueChanged(object sender, MWHatchStyleEventArgs e)
        {
            // Does nothing until EditValue has recorded a descriptor and an instance.
            if (this.pd != null && this.oInstance != null)
            {
                this.pd.SetValue(this.oInstance, e.NewHatchStyle);
            }
        }
    }
}
