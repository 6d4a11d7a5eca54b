// Designer-host example: does Visual Studio's designer part for the Windows Forms components and the
// web form managers (WebDesigners.cs), and prints what each verb, action, component editor and type
// editor put on the form or page. Run under xvfb-run.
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
            WebDesigners.Run(Console.Out);
            return 0;
        }
    }
}
