/*
 * Storage format codes with explicit values 0, 3, 4 and 5.
 */
namespace Spire.CompoundFile.XLS.Native
{
    internal enum STGFMT
    {
        STGFMT_STORAGE = 0,
        STGFMT_FILE = 3,
        STGFMT_ANY = 4,
        STGFMT_DOCFILE = 5
    }

}
