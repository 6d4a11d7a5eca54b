/*
 * Declares a handler delegate taking MWHatchStyleEventArgs from TierDeveloper.Windows.Forms.
 */
using MWHatchStyleEventArgs = TierDeveloper.Windows.Forms.MWHatchStyleEventArgs;
namespace TierDeveloper.Web.UI.WebControls
{
    public delegate void MWHatchStyleEventHandler(object sender, MWHatchStyleEventArgs e);
}
