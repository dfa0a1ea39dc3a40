/*
 * Exposes the groups table of Datenbankverwaltung and the user's chosen group, whose Nr is stored
 * under the key "Gruppe" in Benutzerdaten. Each read looks the stored Nr up in the table again and
 * falls back to the first row when none matches. That includes the case where nothing is stored
 * yet, which reads as 0.
 */
using System;
using System.Data;
using System.Linq;

using FlCommon.Generics;

using FragenLernsoftware.Benutzer;
using FragenLernsoftware.Datenbank;

namespace Fragenlernsoftware.Database.Gruppen
{
    /// <summary>
    /// The group the user learns for, kept in Benutzerdaten; the first group until one is chosen.
    /// </summary>
    public class Gruppenverwaltung
    {
        private const string KeyGruppe = "Gruppe";
        private static Gruppenverwaltung _instance;

        public static Gruppenverwaltung Instance
        {
            get { return _instance ?? (_instance = new Gruppenverwaltung()); }
        }

        public DataView Gruppen
        {
            // A new view over the shared table on each call.
            get { return new DataView(Datenbankverwaltung.GetInstance().Gruppen); }
        }

        public int GruppeNr
        {
            get { return GetGruppe().GetDataAsInt("Nr"); }
            // Stored without checking it against the table; an unknown Nr makes the getters fall
            // back to the first group.
            set { Benutzerverwaltung.Instance.Benutzerdaten.SaveDaten(KeyGruppe, value); }
        }

        public string ZielScheinDescription
        {
            get { return GetGruppe().GetDataAsString("Bezeichnung"); }
        }

        private DataRow GetGruppe()
        {
            DataTable gruppen = Datenbankverwaltung.GetInstance().Gruppen;
            if (gruppen == null || gruppen.Rows.Count == 0)
            {
                // Thrown both when the Gruppen table is absent and when it has no rows.
                throw new InvalidOperationException("Es ist keine Gruppe angelegt.");
            }
            int nr = Benutzerverwaltung.Instance.Benutzerdaten.GetDaten(KeyGruppe, 0);
            // Example: stored Nr 5 and groups with Nr 1 and 2 give the first row, so GruppeNr then
            // returns 1, not 5.
            return gruppen.Rows.Cast<DataRow>().FirstOrDefault(row => row.GetDataAsInt("Nr") == nr) ?? gruppen.Rows[0];
        }
    }
}
