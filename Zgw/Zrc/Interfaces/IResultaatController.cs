namespace Dorneno.Zgw.Zrc.Interfaces
{
    /// <summary>Marks the controller of one resource of the Zaken API.</summary>
    public interface IResultaatController
    {
    }
}
