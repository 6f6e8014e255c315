namespace Dorneno.Zgw.Drc.Interfaces
{
    /// <summary>The answer to a lock: the key that unlocks and updates the document.</summary>
    public class LockEnkelvoudigInformatieObject
    {
        public string Lock { get; set; }
    }
}
