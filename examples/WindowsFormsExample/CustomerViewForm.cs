using System.Collections;
using System.Windows.Forms;

namespace WindowsFormsExample
{
    /// <summary>
    /// One customer, read-only (ReadOnlyFormManager): Show loads the customer whose number is
    /// typed, Edit opens it in the edit form.
    /// </summary>
    public partial class CustomerViewForm : Form
    {
        private Hashtable _hashTable;

        public CustomerViewForm()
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
