using System.Windows.Forms;

namespace WindowsFormsExample
{
    /// <summary>The MDI parent: its menu commands (MenuManager) open the child forms.</summary>
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
        }

        private void mnuExit_Click(object sender, System.EventArgs e)
        {
            Close();
        }
    }
}
