/*
 * Builds FragenKatalog objects from rows of the Fragen table. It takes either the rows a
 * Fragendefinition selects or every row of a given table, such as a search result. Each row
 * becomes a Frage, and the catalogue lists them by ascending number. The repeat variant turns a
 * stored evaluation into a definition of explicit numbers, so the choice comes from the evaluation
 * and the content comes fresh from the data.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;

using FlCommon.Generics;

using FragenLernsoftware.Auswahldefinition;
using FragenLernsoftware.Datenbank;
using Fragenlernsoftware.Common.Auswertung;
using Fragenlernsoftware.Common.Fragen;

namespace Fragenlernsoftware.FragenkatalogTools
{
    public static class FragenkatalogGenerator
    {
        public static FragenKatalog CreateFragenkatalog(string title, Fragendefinition definition, eFragenControlMode mode)
        {
            DataTable fragen = Datenbankverwaltung.GetInstance().Fragen;
            // The Where is lazy and runs only when AddRange enumerates the rows.
            return CreateFragenkatalog(title, fragen.Rows.Cast<DataRow>().Where(row => IsSelected(definition, row)), mode);
        }

        public static FragenKatalog CreateFragenkatalog(string title, DataTable fragen, eFragenControlMode mode)
        {
            return CreateFragenkatalog(title, fragen.Rows.Cast<DataRow>(), mode);
        }

        private static FragenKatalog CreateFragenkatalog(string title, IEnumerable<DataRow> rows, eFragenControlMode mode)
        {
            var katalog = new FragenKatalog { Titel = title, Mode = mode };
            katalog.AlleFragen.AddRange(rows
                .Select(row => new Frage
                {
                    Nummer = row.GetDataAsInt("Nummer"),
                    ThemaNr = row.GetDataAsInt("ThemaNr"),
                    Text = row.GetDataAsString("Frage"),
                    Antwort = row.GetDataAsString("Antwort")
                })
                .OrderBy(frage => frage.Nummer));
            return katalog;
        }

        private static bool IsSelected(Fragendefinition definition, DataRow row)
        {
            int nummer = row.GetDataAsInt("Nummer");
            // Explicit numbers replace the range, theme and exam-sheet conditions entirely.
            if (definition.Nummern.Count > 0)
            {
                return definition.Nummern.Contains(nummer);
            }
            // Example: VonNr 10, BisNr 20, ThemenNr {2} and no sheets take Nummer 15 with ThemaNr
            // 2, but neither Nummer 25 with ThemaNr 2 nor Nummer 15 with ThemaNr 3. With no theme
            // and no sheet chosen, nothing is taken.
            return nummer >= definition.VonNr && nummer <= definition.BisNr
                   && (definition.ThemenNr.Contains(row.GetDataAsInt("ThemaNr")) || definition.PruefungenNr.Contains(row.GetDataAsInt("PruefungNr")));
        }
    }

    public static class FragenkatalogGeneratorWiederholung
    {
        /// <summary>
        /// The questions of the stand that have the chosen knowledge level.
        /// </summary>
        public static FragenKatalog CreateFragenKatalog(AuswertungsStand stand, eKenntnisstandAuswahl auswahl, eFragenControlMode mode)
        {
            var definition = new Fragendefinition();
            // Alle keeps every result; otherwise Gewusst must match the choice, so NichtGewusst
            // keeps the results with Gewusst false.
            definition.Nummern.AddRange(stand.Ergebnisse
                .Where(ergebnis => auswahl == eKenntnisstandAuswahl.Alle || ergebnis.Gewusst == (auswahl == eKenntnisstandAuswahl.Gewusst))
                .Select(ergebnis => ergebnis.Nummer));
            // If no result matches, Nummern stays empty and the fallback check has no themes or
            // sheets, so the catalogue comes out empty.
            return FragenkatalogGenerator.CreateFragenkatalog(stand.Titel, definition, mode);
        }
    }
}
