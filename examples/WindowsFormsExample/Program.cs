using System;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using Sample.Business;

namespace WindowsFormsExample
{
    /// <summary>
    /// Starts the MDI application. The database is the SQL Server stand-in named by the "SampleDb"
    /// connection string; its tables are created on the first run. The user is the Windows user,
    /// in the role Manager when started with --manager (the role the detail command asks for).
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string[] roles = Array.IndexOf(args, "--manager") >= 0 ? new string[] { "Manager" } : new string[0];
            Thread.CurrentPrincipal = new GenericPrincipal(new GenericIdentity(Environment.UserName), roles);
            try
            {
                new CustomerPersistence().Count();
            }
            catch (Exception)
            {
                new SampleDatabase().Create();
            }
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
