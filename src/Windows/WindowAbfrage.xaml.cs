/*
 * Steps through a catalogue one question at a time. In Abfragen mode the back and next buttons are
 * hidden and the answer stays hidden until requested; known or not known then writes Gewusst into
 * the question and moves on. Answering the last question sets BeendetMitAuswertung and closes the
 * window, which PruefungsRun checks. Every other mode lets the user move freely with the answer
 * visible.
 */
using System.Windows;
using System.Windows.Forms;

using CommonLib.Generics;

using Fragenlernsoftware.Common.Fragen;
using Fragenlernsoftware.Design;

namespace Fragenlernsoftware.Windows
{
    /// <summary>
    /// Lernen: question and answer, back and next. Abfragen: the question, the answer on request,
    /// then known or not known, up to the last question.
    /// </summary>
    public partial class WindowAbfrage : Window
    {
        /// <summary>
        /// Results are written into this catalogue's Frage objects, so the caller reads them from
        /// the same catalogue after the dialog closes.
        /// </summary>
        private readonly FragenKatalog _katalog;
        private readonly bool _abfragen;
        /// <summary>
        /// Position in AlleFragen, kept between 0 and AnzahlFragen - 1 by the buttons and the
        /// last-question checks.
        /// </summary>
        private int _index;

        public WindowAbfrage(FragenKatalog katalog)
        {
            InitializeComponent();
            KundenDesignLoader.SetWindowIcon(this);
            _katalog = katalog;
            // Only Abfragen counts; every other mode, None included, gets the Lernen layout.
            _abfragen = katalog.Mode == eFragenControlMode.Abfragen;
            DataContext = katalog;
            Title = katalog.Titel;
            // With back and next hidden in Abfragen, answering is the only way forward.
            btnZurueck.Visibility = _abfragen ? Visibility.Collapsed : Visibility.Visible;
            btnWeiter.Visibility = btnZurueck.Visibility;
        }

        /// <summary>
        /// True once every question of an Abfragen run is answered; false when closed before.
        /// </summary>
        public bool BeendetMitAuswertung { get; private set; }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // ShowFrage reads AlleFragen[0], which an empty catalogue lacks, so the window closes
            // first, and BeendetMitAuswertung stays false.
            if (_katalog.AnzahlFragen == 0)
            {
                NewMessageBox.Show("Die Auswahl enthält keine Fragen.", Title, MessageBoxIcon.Information);
                Close();
                return;
            }
            ShowFrage();
        }

        private void ShowFrage()
        {
            Frage frage = _katalog.AlleFragen[_index];
            bool letzte = _index == _katalog.AnzahlFragen - 1;
            // For example, the third of ten questions with number 42 shows "Frage 3 von 10 (Nr.
            // 42)".
            textPosition.Text = string.Format("Frage {0} von {1} (Nr. {2})", _index + 1, _katalog.AnzahlFragen, frage.Nummer);
            textFrage.Text = frage.Text;
            textAntwort.Text = frage.Antwort;
            // Hidden, unlike Collapsed, keeps the answer's space in the layout, so nothing moves
            // when it is revealed.
            textAntwort.Visibility = _abfragen ? Visibility.Hidden : Visibility.Visible;
            btnAntwort.Visibility = _abfragen ? Visibility.Visible : Visibility.Collapsed;
            // Both rating buttons are hidden again for each question until the answer is
            // requested.
            btnGewusst.Visibility = Visibility.Collapsed;
            btnNichtGewusst.Visibility = Visibility.Collapsed;
            btnZurueck.IsEnabled = _index > 0;
            // On the last question the next button reads "Beenden" and closes the window instead
            // of moving on.
            btnWeiter.Content = letzte ? "Beenden" : "Weiter";
        }

        private void btnZurueck_Click(object sender, RoutedEventArgs e)
        {
            _index--;
            ShowFrage();
        }

        private void btnWeiter_Click(object sender, RoutedEventArgs e)
        {
            // Leaving through this button never sets BeendetMitAuswertung, so a Lernen run
            // produces no evaluation.
            if (_index == _katalog.AnzahlFragen - 1)
            {
                Close();
                return;
            }
            _index++;
            ShowFrage();
        }

        private void btnAntwort_Click(object sender, RoutedEventArgs e)
        {
            textAntwort.Visibility = Visibility.Visible;
            btnAntwort.Visibility = Visibility.Collapsed;
            btnGewusst.Visibility = Visibility.Visible;
            btnNichtGewusst.Visibility = Visibility.Visible;
        }

        private void btnGewusst_Click(object sender, RoutedEventArgs e)
        {
            Beantworten(true);
        }

        private void btnNichtGewusst_Click(object sender, RoutedEventArgs e)
        {
            Beantworten(false);
        }

        private void Beantworten(bool gewusst)
        {
            // The rating is stored before the last-question check, so the final answer is included
            // in the evaluation.
            _katalog.AlleFragen[_index].Gewusst = gewusst;
            if (_index == _katalog.AnzahlFragen - 1)
            {
                BeendetMitAuswertung = true;
                Close();
                return;
            }
            _index++;
            ShowFrage();
        }
    }
}
