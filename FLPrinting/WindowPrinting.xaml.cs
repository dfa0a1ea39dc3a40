/*
 * Code-behind of the print preview: its print button sends the document shown in the viewer to a
 * printer the user picks in the standard print dialog.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace FLPrinting
{
    /// <summary>
    /// Print preview of the document that PrintFactory builds.
    /// </summary>
    public partial class WindowPrinting : Window
    {
        public WindowPrinting()
        {
            InitializeComponent();
        }

        private void btnDrucken_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new PrintDialog();
            if (dialog.ShowDialog() == true)
            {
                // The cast requires the viewer's document to implement IDocumentPaginatorSource,
                // as FlowDocument does; the window title becomes the print job's description, and
                // nothing is printed when the dialog is cancelled.
                dialog.PrintDocument(((IDocumentPaginatorSource)viewer.Document).DocumentPaginator, Title);
            }
        }
    }
}
