/*
 * Builds a FlowDocument from a question catalogue and puts it into the viewer of a WindowPrinting,
 * whose print button then prints it.
 */
using System.Windows;
using System.Windows.Documents;

using Fragenlernsoftware.Common.Fragen;

namespace FLPrinting
{
    public static class PrintFactory
    {
        /// <summary>
        /// The catalogue as a document: its title, then each question with number and answer.
        /// </summary>
        public static void SetFragenkatalog(WindowPrinting window, FragenKatalog katalog)
        {
            // A PositiveInfinity column width keeps the text in one column across the page instead
            // of the narrow multiple columns a FlowDocument otherwise lays out.
            var document = new FlowDocument { ColumnWidth = double.PositiveInfinity, FontSize = 13 };
            document.Blocks.Add(new Paragraph(new Run(katalog.Titel)) { FontSize = 20, FontWeight = FontWeights.Bold });
            foreach (Frage frage in katalog.AlleFragen)
            {
                // The top margin of 10 separates one question from the previous answer, and the
                // answer below it is indented by 20.
                document.Blocks.Add(new Paragraph(new Bold(new Run(string.Format("{0}. {1}", frage.Nummer, frage.Text)))) { Margin = new Thickness(0, 10, 0, 2) });
                document.Blocks.Add(new Paragraph(new Run(frage.Antwort)) { Margin = new Thickness(20, 0, 0, 0) });
            }
            window.viewer.Document = document;
        }
    }
}
