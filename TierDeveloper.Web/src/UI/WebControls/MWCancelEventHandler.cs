/*
 * Declares a handler delegate taking MWCancelEventArgs from TierDeveloper.Windows.Forms.
 */
using MWCancelEventArgs = TierDeveloper.Windows.Forms.MWCancelEventArgs;
namespace TierDeveloper.Web.UI.WebControls
{
    public delegate void MWCancelEventHandler(object sender, MWCancelEventArgs e);
}
