/*
 * Checks the database layer and the catalogue generator against the test data: the themes, exam
 * sheets, number range and settings row; how a selection combines themes or exams, a number range
 * and explicit numbers; and the word search. Nummern reduces a catalogue to its question numbers,
 * and other test classes reuse it.
 */
using System.Data;
using System.Linq;

using FlCommon.Generics;

using FragenLernsoftware.Auswahldefinition;
using FragenLernsoftware.Datenbank;
using Fragenlernsoftware.Common.Fragen;
using Fragenlernsoftware.FragenkatalogTools;

using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Fragenlernsoftware.Tests
{
    public class AuswahlTests
    {
        /// <summary>
        /// Internal, so that BenutzerTests and PruefungTests can reuse it.
        /// </summary>
        internal static int[] Nummern(FragenKatalog katalog)
        {
            return katalog.AlleFragen.Select(frage => frage.Nummer).ToArray();
        }

        [Fact]
        public void StartReadsThemenPruefungenRangeAndEinstellungen()
        {
            Datenbankverwaltung datenbank = Datenbankverwaltung.GetInstance();
            Assert.False(datenbank.IsVokabelEnabled);
            Assert.Equal(new[] { "Erste Hilfe", "Brandschutz" }, datenbank.GetThemen().Cast<DataRowView>().Select(thema => thema.Row.GetDataAsString("Bezeichnung")));
            Assert.Equal(2, datenbank.GetPruefungen().Count);
            Assert.Equal(1, datenbank.GetMinimaleFragenNr());
            Assert.Equal(8, datenbank.GetMaximaleFragenNr());

            DataRow row = datenbank.GetEinstellungenRow();
            Assert.Equal(5, row.GetDataAsInt("TabExtraPos"));
            Assert.Equal("Theorie", row.GetDataAsString("TabExtraName"));
        }

        [Fact]
        public void FragenauswahlTakesThemenOrPruefungenInRangeAndGivenNummernWin()
        {
            // Theme 1 limited to numbers 2 to 3 yields exactly questions 2 and 3.
            var themaImBereich = new Fragendefinition { VonNr = 2, BisNr = 3 };
            themaImBereich.ThemenNr.Add(1);
            Assert.Equal(new[] { 2, 3 }, Nummern(FragenkatalogGenerator.CreateFragenkatalog("", themaImBereich, eFragenControlMode.Lernen)));

            var pruefung = new Fragendefinition { VonNr = 1, BisNr = 8 };
            pruefung.PruefungenNr.Add(2);
            // Exam 2 over the full range 1 to 8 holds the even numbers only.
            Assert.Equal(new[] { 2, 4, 6, 8 }, Nummern(FragenkatalogGenerator.CreateFragenkatalog("", pruefung, eFragenControlMode.Lernen)));

            // Given numbers take precedence over theme and range: 5 and 7 belong to theme 2 and
            // lie outside 2 to 3, yet both are returned, in ascending order although 7 was added
            // first.
            themaImBereich.Nummern.AddRange(new[] { 7, 5 });
            Assert.Equal(new[] { 5, 7 }, Nummern(FragenkatalogGenerator.CreateFragenkatalog("", themaImBereich, eFragenControlMode.Lernen)));

            // An empty definition selects no questions rather than all of them.
            Assert.Empty(FragenkatalogGenerator.CreateFragenkatalog("", new Fragendefinition(), eFragenControlMode.Lernen).AlleFragen);
        }

        [Fact]
        public void SucheNeedsEveryWordInAnyCase()
        {
            int count;
            string error;
            // Both words must occur, regardless of upper or lower case, and only question 5
            // contains them.
            DataTable result = Datenbankverwaltung.GetInstance().SearchFragen(new Suchdefinition { SearchString = "FEUERWEHR 112" }, out count, out error);
            Assert.Equal(1, count);

            // A search result table becomes a catalogue directly, and mode None is kept.
            FragenKatalog katalog = FragenkatalogGenerator.CreateFragenkatalog(string.Empty, result, eFragenControlMode.None);
            Assert.Equal(eFragenControlMode.None, katalog.Mode);
            Assert.Equal(new[] { 5 }, Nummern(katalog));
            Assert.Equal("Die 112.", katalog.AlleFragen[0].Antwort);

            // A search string of only white space returns null, and the error text is not empty.
            Assert.Null(Datenbankverwaltung.GetInstance().SearchFragen(new Suchdefinition { SearchString = " " }, out count, out error));
            Assert.NotEmpty(error);
        }
    }
}
