/*
 * Defines a plain data holder with nine public, settable string properties and no behaviour of its
 * own.
 */
namespace OBNELIO
{
    public class Polozka
    {
        /// <summary>
        /// Nothing here parses or checks values, so any property left unset stays null.
        /// </summary>
        public string Nazev { get; set; }
        public string Sestava { get; set; }
        public string Sila { get; set; }
        public string Jakost { get; set; }
        public string Delka { get; set; }
        public string Sirka { get; set; }
        public string Hmotnost { get; set; }
        public string Kusy { get; set; }
        public string Poznamka { get; set; }
    }
}
