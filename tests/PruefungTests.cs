/*
 * Checks that an exam catalogue takes the sheet's title, Abfragen mode and exactly that sheet's
 * questions, here 2, 4, 6 and 8.
 */
using Fragenlernsoftware.Common.Fragen;
using Fragenlernsoftware.Pruefung;

using Xunit;

namespace Fragenlernsoftware.Tests
{
    public class PruefungTests
    {
        [Fact]
        public void PruefungTakesTheSheetsQuestionsUnderItsName()
        {
            FragenKatalog katalog = PruefungsRun.CreatePruefungsFragenkatalog(2);
            Assert.Equal("Prüfungsbogen 2", katalog.Titel);
            Assert.Equal(eFragenControlMode.Abfragen, katalog.Mode);
            Assert.Equal(new[] { 2, 4, 6, 8 }, AuswahlTests.Nummern(katalog));
        }
    }
}
