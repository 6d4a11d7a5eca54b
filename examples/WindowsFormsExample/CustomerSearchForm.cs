using System.Collections;
using System.Windows.Forms;

namespace WindowsFormsExample
{
    /// <summary>
    /// Search (SearchFormManager): the customers whose name starts with the typed text fill the
    /// list below (a ListFormManager), whose Edit command opens the row's customer.
    /// </summary>
    public partial class CustomerSearchForm : Form
    {
        private Hashtable _hashTable;

        public CustomerSearchForm()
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
