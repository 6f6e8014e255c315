/*
 * Records the kind of signing and, optionally, its date.
 */
using System;

namespace Dorneno.Zgw.Drc.Interfaces
{
    public class Ondertekening
    {
        public OndertekeningSoort Soort { get; set; }
        public DateTime? Datum { get; set; }
    }
}
