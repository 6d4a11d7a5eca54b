using System.Collections;
using System.Windows.Forms;

namespace WindowsFormsExample
{
    /// <summary>The customer report (ReportFormManager), filled by the method the menu names.</summary>
    public partial class CustomerReportForm : Form
    {
        private Hashtable _hashTable;

        public CustomerReportForm()
        {
            InitializeComponent();
        }

        /// <summary>"Method" and "prm0", "prm1"... given by the command that opens this form.</summary>
        public Hashtable HashTable
        {
            get { return _hashTable; }
            set { _hashTable = value; }
        }
    }
}
