/*
 * Shows, for each theme, how many questions were answered, known and not known. SetData stores the
 * theme view and draws at once, and becoming visible redraws with the current evaluation states.
 * Each question counts once, by its newest result.
 */
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using FlCommon.Generics;

using Fragenlernsoftware.Statistic.Manager;

namespace Fragenlernsoftware.Statistic.Controls
{
    /// <summary>
    /// Per theme: the questions answered, known and not known, each by its latest result.
    /// </summary>
    public partial class StatisticThema : UserControl
    {
        private DataView _themen;

        public StatisticThema()
        {
            InitializeComponent();
        }

        public void SetData(DataView themen)
        {
            _themen = themen;
            ShowStatistic();
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (IsVisible)
            {
                ShowStatistic();
            }
        }

        private void ShowStatistic()
        {
            // Sorting the states oldest first and taking Last of each question-number group keeps
            // the newest result, because GroupBy keeps source order: question 3 not known on one
            // day and known on a later day counts as known.
            var letzteErgebnisse = AuswertungsstandManager.Instance.AuswertungsStaende
                .OrderBy(stand => stand.Datum)
                .SelectMany(stand => stand.Ergebnisse)
                .GroupBy(ergebnis => ergebnis.Nummer)
                .Select(ergebnisse => ergebnisse.Last())
                .ToList();
            listThemen.ItemsSource = _themen.Cast<DataRowView>().Select(thema =>
            {
                // Results are matched to a theme through its Nr column; a theme without results
                // gets zero in every count.
                var ergebnisse = letzteErgebnisse.Where(ergebnis => ergebnis.ThemaNr == thema.Row.GetDataAsInt("Nr")).ToList();
                // Beantwortet always equals Gewusst plus NichtGewusst, since each result is
                // counted in exactly one of the two.
                return new
                {
                    Thema = thema.Row.GetDataAsString("Bezeichnung"),
                    Beantwortet = ergebnisse.Count,
                    Gewusst = ergebnisse.Count(ergebnis => ergebnis.Gewusst),
                    NichtGewusst = ergebnisse.Count(ergebnis => !ergebnis.Gewusst)
                };
            }).ToList();
        }
    }
}
