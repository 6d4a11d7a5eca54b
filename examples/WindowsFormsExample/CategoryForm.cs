using System.Collections;
using System.Windows.Forms;

namespace WindowsFormsExample
{
    /// <summary>The categories, looked up by a BindingSourceEx when the form loads.</summary>
    public partial class CategoryForm : Form
    {
        private Hashtable _hashTable;

        public CategoryForm()
        {
            InitializeComponent();
            dgCategories.AutoGenerateColumns = false;
        }

        /// <summary>"Method" and "prm0", "prm1"... given by the command that opens this form.</summary>
        public Hashtable HashTable
        {
            get { return _hashTable; }
            set { _hashTable = value; }
        }
    }
}
