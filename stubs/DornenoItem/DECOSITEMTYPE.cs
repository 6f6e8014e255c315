// Stand-in for the platform's item type names.
namespace Dorneno.DornenoItem
{
    public static class DECOSITEMTYPE
    {
        public const string FOLDER = "FOLDER";
        public const string DOCUMENT = "DOCUMENT";
        public const string BLOB = "BLOB";
        public const string CONTAINER = "CONTAINER";
    }
}
