using System.Collections.Generic;

namespace FragenLernsoftware.Auswahldefinition
{
    /// <summary>
    /// Which questions to take: the given Nummern when there are any, else those of the chosen
    /// themes or exam sheets whose number lies in VonNr..BisNr.
    /// </summary>
    public class Fragendefinition
    {
        public List<int> ThemenNr { get; } = new List<int>();

        public List<int> PruefungenNr { get; } = new List<int>();

        public int VonNr { get; set; }

        public int BisNr { get; set; } = int.MaxValue;

        public List<int> Nummern { get; } = new List<int>();
    }

    public class Suchdefinition
    {
        public string SearchString { get; set; }
    }
}
