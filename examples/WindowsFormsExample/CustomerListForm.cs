using System.Collections;
using System.Windows.Forms;

namespace WindowsFormsExample
{
    /// <summary>
    /// All customers in a grid (ListFormManager): Edit and Details open the row's customer in
    /// another form, New opens an empty edit form, Refresh reloads the list.
    /// </summary>
    public partial class CustomerListForm : Form
    {
        private Hashtable _hashTable;

        public CustomerListForm()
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
