// Designer-host example: does Visual Studio's designer part for the Windows Forms components and
// prints what each verb, component editor and type editor put on the form. Run under xvfb-run.
using System;
using System.Windows.Forms;

namespace DesignerHost
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            Application.ThreadException += delegate(object sender, System.Threading.ThreadExceptionEventArgs e)
            {
                Console.WriteLine("unhandled: " + e.Exception);
            };
            WinFormsDesigners.Run(Console.Out);
            return 0;
        }
    }
}
