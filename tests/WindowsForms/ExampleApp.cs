using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Sample.Business;
using Stubs.TdsServer;
using Xunit;

namespace TierDeveloper.Tests.WindowsForms
{
    /// <summary>
    /// The SQL stand-in on a free port with fresh sample tables, and examples/WindowsFormsExample
    /// run in its own application domain (so it is the entry assembly the form managers look their
    /// forms up in) connected to that server. A scenario runs on the example's UI thread once its
    /// main form is idle, then the application exits.
    /// </summary>
    public sealed class ExampleApp : IDisposable
    {
        private readonly string _path = Path.Combine(Path.GetTempPath(), "winforms-" + Guid.NewGuid().ToString("N") + ".db");
        private readonly TdsServer _server;
        /// <summary>The message boxes the last run showed (and the driver closed).</summary>
        public string Messages;

        public ExampleApp()
        {
            _server = new TdsServer(_path, 0).Start();
            new SampleDatabase(_server.ConnectionString).Create();
        }

        public CustomerPersistence Customers
        {
            get { return new CustomerPersistence(_server.ConnectionString); }
        }

        public Customer AddCustomer(string name, decimal balance = 0m, int? category = 1)
        {
            Customer c = new Customer { Name = name, Email = name.ToLower() + "@example.org", Balance = balance, CategoryId = category };
            Customers.Insert(c);
            return c;
        }

        /// <summary>
        /// Runs WindowsFormsExample.exe (as a user in the role Manager if asked); scenario(main form),
        /// which can read Driver.Argument, gives the returned text.
        /// </summary>
        public string Run(Func<Form, string> scenario, string argument = null, bool manager = false)
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "TierDeveloper.sln")))
                root = Path.GetDirectoryName(root.TrimEnd('/'));
            string exe = Path.Combine(root, "build", "bin", "WindowsFormsExample", "WindowsFormsExample.exe");
            AppDomainSetup setup = new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(exe), ConfigurationFile = exe + ".config" };
            AppDomain domain = AppDomain.CreateDomain("WindowsFormsExample", null, setup);
            try
            {
                Driver driver = (Driver)domain.CreateInstanceFromAndUnwrap(typeof(Driver).Assembly.Location, typeof(Driver).FullName);
                driver.Install(_server.ConnectionString, scenario.Method.DeclaringType.AssemblyQualifiedName, scenario.Method.Name, argument);
                domain.ExecuteAssembly(exe, manager ? new[] { "--manager" } : new string[0]);
                if (driver.Error != null)
                    throw new Exception("Scenario failed in the example: " + driver.Error + driver.Messages);
                Messages = driver.Messages;
                return driver.Result;
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        public void Dispose()
        {
            _server.Stop();
            foreach (string f in new[] { _path, _path + "-wal", _path + "-shm" })
                File.Delete(f);
        }
    }

    /// <summary>Lives in the example's domain: connects it to the server and runs the scenario when idle.</summary>
    public class Driver : MarshalByRefObject
    {
        public string Result;
        public string Error;
        public string Messages = "";

        private static string[] TextsOf(Control c)
        {
            System.Collections.Generic.List<string> texts = new System.Collections.Generic.List<string>();
            // Mono's message box draws its text itself and keeps it in a field.
            foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                if (field.FieldType == typeof(string) && c.GetType().Name.Contains("MessageBox"))
                    texts.Add((string)field.GetValue(c));
            foreach (Control child in c.Controls)
            {
                texts.Add(child.Text);
                texts.AddRange(TextsOf(child));
            }
            return texts.ToArray();
        }

        /// <summary>The argument the test gave the scenario.</summary>
        public static string Argument;

        public void Install(string connectionString, string scenarioType, string scenarioMethod, string argument)
        {
            Argument = argument;
            SampleDb.ConnectionString = connectionString;
            MethodInfo scenario = System.Type.GetType(scenarioType).GetMethod(scenarioMethod, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            // Message boxes (the managers report errors in them) are noted and closed, as are
            // windows left modal, so a failing scenario ends instead of waiting for a user.
            Timer watch = new Timer { Interval = 300 };
            watch.Tick += delegate
            {
                foreach (Form f in Application.OpenForms)
                    if (f.Modal || f.GetType().Name.Contains("MessageBox"))
                    {
                        Messages += "[" + f.Text + ": " + string.Join(" ", TextsOf(f)) + "]";
                        f.Close();
                        break;
                    }
            };
            watch.Start();
            EventHandler idle = null;
            idle = delegate
            {
                Application.Idle -= idle;
                try
                {
                    Result = (string)scenario.Invoke(null, new object[] { Application.OpenForms[0] });
                }
                catch (TargetInvocationException ex)
                {
                    Error = ex.InnerException.ToString();
                }
                watch.Stop();
                Application.Exit();
            };
            Application.Idle += idle;
        }

        /// <summary>A designer-made (private) field of a form, e.g. a control or a component.</summary>
        public static T Field<T>(object form, string name)
        {
            return (T)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        /// <summary>
        /// A public property of a component, read by name: scenario code names no type of the
        /// example's own assemblies, which the example's domain loads from the example's folder.
        /// </summary>
        public static object Property(object component, string name)
        {
            return component.GetType().GetProperty(name).GetValue(component, null);
        }

        /// <summary>The open MDI child of the given class name (the last one opened).</summary>
        public static Form Child(Form main, string typeName)
        {
            Application.DoEvents();
            Form found = null;
            foreach (Form f in main.MdiChildren)
                if (f.GetType().Name == typeName)
                    found = f;
            if (found == null)
                throw new InvalidOperationException(typeName + " is not open; open: " + main.MdiChildren.Length);
            return found;
        }

        /// <summary>Clicks a grid cell, as the mouse does (the row becomes current, CellClick is raised).</summary>
        public static void ClickCell(DataGridView grid, int row, int column)
        {
            grid.CurrentCell = grid.Rows[row].Cells[column];
            typeof(DataGridView).GetMethod("OnCellClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(grid, new object[] { new DataGridViewCellEventArgs(column, row) });
        }

        /// <summary>
        /// Types into a box (or picks a combo box value) and tabs out of it, as a user does, so
        /// validation and data binding run.
        /// </summary>
        public static void Enter(Control form, string field, object value)
        {
            Control box = Field<Control>(form, field);
            box.Focus();
            if (box is ComboBox)
                ((ComboBox)box).SelectedValue = value;
            else
                box.Text = (string)value;
            ((ContainerControl)form).SelectNextControl(box, true, true, true, true);
            Application.DoEvents();
        }
    }

    [CollectionDefinition("WindowsForms")]
    public class WindowsFormsCollection : ICollectionFixture<ExampleApp> { }
}
