// <%= filename %>: added to <%= projectname %> on <%= curdate %>.
using System;
using System.Windows.Forms;

namespace <%= namespace %>
{
    public partial class <%= filenamebase %> : Form
    {
        public <%= filenamebase %>()
        {
            InitializeComponent();
        }
    }
}
