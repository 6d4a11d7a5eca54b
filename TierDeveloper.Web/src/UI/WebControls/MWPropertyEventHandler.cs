/*
 * Declares a handler delegate taking MWPropertyEventArgs from TierDeveloper.Windows.Forms.
 */
using MWPropertyEventArgs = TierDeveloper.Windows.Forms.MWPropertyEventArgs;
namespace TierDeveloper.Web.UI.WebControls
{
    public delegate void MWPropertyEventHandler(object sender, MWPropertyEventArgs e);
}
