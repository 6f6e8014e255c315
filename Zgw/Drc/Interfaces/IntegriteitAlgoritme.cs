/*
 * Names the thirteen algorithms an Integriteit record can state.
 */
namespace Dorneno.Zgw.Drc.Interfaces
{
    public enum IntegriteitAlgoritme
    {
        crc_16, crc_32, crc_64, fletcher_4, fletcher_8, fletcher_16, fletcher_32, hmac, md5, sha_1, sha_256, sha_512, sha_3
    }
}
