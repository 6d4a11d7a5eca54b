/*
 * Declares a handler delegate taking MWRubberbandClearEventArgs from TierDeveloper.Windows.Forms
 * types.
 */
using MWRubberbandClearEventArgs = TierDeveloper.Windows.Forms.MWRubberbandClearEventArgs;
namespace TierDeveloper.Web.UI.WebControls
{
    public delegate void MWRubberbandClearEventHandler(object sender, MWRubberbandClearEventArgs e);
}
