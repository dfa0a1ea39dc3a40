using System.Windows.Controls;

namespace Fragenlernsoftware.Controls.Controls
{
    /// <summary>
    /// Title and subtitle of a window. What is not set here shows the DataContext's Titel and
    /// UnterTitel.
    /// </summary>
    public partial class CtrlTitle : UserControl
    {
        public CtrlTitle()
        {
            InitializeComponent();
        }

        public string Titel
        {
            get { return textTitel.Text; }
            set { textTitel.Text = value; }
        }

        public string UnterTitel
        {
            get { return textUnterTitel.Text; }
            set { textUnterTitel.Text = value; }
        }
    }
}
