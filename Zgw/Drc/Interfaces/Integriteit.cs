/*
 * Records a checksum: its algorithm, its value as text and a date.
 */
using System;

namespace Dorneno.Zgw.Drc.Interfaces
{
    public class Integriteit
    {
        public IntegriteitAlgoritme Algoritme { get; set; }
        public string Waarde { get; set; }
        public DateTimeOffset Datum { get; set; }
    }
}
