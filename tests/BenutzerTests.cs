/*
 * Covers storing an Abfragen evaluation and building repeat catalogues from it by knowledge state,
 * the per-user key-value data with its defaults, and how the chosen group sets
 * ZielScheinDescription.
 */
using System;
using System.Linq;

using FragenLernsoftware.Auswahldefinition;
using FragenLernsoftware.Benutzer;
using Fragenlernsoftware.Common.Auswertung;
using Fragenlernsoftware.Common.Fragen;
using Fragenlernsoftware.Database.Gruppen;
using Fragenlernsoftware.FragenkatalogTools;
using Fragenlernsoftware.Statistic.Manager;

using Xunit;

namespace Fragenlernsoftware.Tests
{
    public class BenutzerTests
    {
        [Fact]
        public void AbfragenStoresTheStandAndWiederholungTakesItsKenntnisstand()
        {
            var definition = new Fragendefinition();
            definition.ThemenNr.Add(2);
            FragenKatalog katalog = FragenkatalogGenerator.CreateFragenkatalog("Abfrage", definition, eFragenControlMode.Abfragen);
            // Even indexes are marked known, so of theme 2's questions 5 to 8, questions 5 and 7
            // are known and 6 and 8 are not.
            for (int i = 0; i < katalog.AnzahlFragen; i++)
            {
                katalog.AlleFragen[i].Gewusst = i % 2 == 0;
            }
            AuswertungsStand stand = katalog.GetAuswertungsstand();
            AuswertungsstandManager.Instance.Add(stand);
            // Add appends, so the new state is the last one in AuswertungsStaende.
            Assert.Same(stand, AuswertungsstandManager.Instance.AuswertungsStaende.Last());

            // A freshly taken evaluation gives the same selection as the stored one: the not-known
            // questions 6 and 8.
            Assert.Equal(new[] { 6, 8 }, AuswahlTests.Nummern(FragenkatalogGeneratorWiederholung.CreateFragenKatalog(katalog.GetAuswertungsstand(), eKenntnisstandAuswahl.NichtGewusst, eFragenControlMode.Abfragen)));
            Assert.Equal(new[] { 5, 7 }, AuswahlTests.Nummern(FragenkatalogGeneratorWiederholung.CreateFragenKatalog(stand, eKenntnisstandAuswahl.Gewusst, eFragenControlMode.Lernen)));
            FragenKatalog alle = FragenkatalogGeneratorWiederholung.CreateFragenKatalog(stand, eKenntnisstandAuswahl.Alle, eFragenControlMode.Lernen);
            Assert.Equal(new[] { 5, 6, 7, 8 }, AuswahlTests.Nummern(alle));
            Assert.Equal(eFragenControlMode.Lernen, alle.Mode);
            // A repeat catalogue starts with every Gewusst reset to null, whatever the evaluation
            // recorded.
            Assert.All(alle.AlleFragen, frage => Assert.Null(frage.Gewusst));
        }

        [Fact]
        public void Mp3SettingsGiveTheDefaultOrTheSavedValue()
        {
            Benutzerdaten data = Benutzerverwaltung.Instance.Benutzerdaten;
            string key = "SETTING_Test_" + Guid.NewGuid();
            // A key that was never saved returns the given default.
            Assert.Equal(1, data.GetDaten(key, 1));

            data.SaveDaten(key, 4);
            Assert.Equal(4, data.GetDaten(key, 1));
            // The "_vok" key is stored separately and does not affect the first key.
            data.SaveDaten(key + "_vok", false);
            Assert.False(data.GetDaten(key + "_vok", true));
            // Reading the saved int 4 with a bool default yields true.
            Assert.True(data.GetDaten(key, true));
        }

        [Fact]
        public void OptionenZielScheinFollowsTheChosenGruppe()
        {
            // Group 2 gives "Aufbaukurs", while the unknown number 99 falls back to "Grundkurs".
            Gruppenverwaltung.Instance.GruppeNr = 2;
            Assert.Equal("Aufbaukurs", Gruppenverwaltung.Instance.ZielScheinDescription);
            Gruppenverwaltung.Instance.GruppeNr = 99;
            Assert.Equal("Grundkurs", Gruppenverwaltung.Instance.ZielScheinDescription);
        }
    }
}
