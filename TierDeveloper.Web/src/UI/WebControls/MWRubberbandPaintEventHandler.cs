/*
 * Declares a handler delegate taking MWRubberbandPaintEventArgs from TierDeveloper.Windows.Forms
 * types.
 */
using MWRubberbandPaintEventArgs = TierDeveloper.Windows.Forms.MWRubberbandPaintEventArgs;
namespace TierDeveloper.Web.UI.WebControls
{
    public delegate void MWRubberbandPaintEventHandler(object sender, MWRubberbandPaintEventArgs e);
}
