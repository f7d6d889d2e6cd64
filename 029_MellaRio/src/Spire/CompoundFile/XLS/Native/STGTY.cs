/*
 * Storage element kinds start at 1, from STORAGE 1 to PROPERTY 4.
 */
namespace Spire.CompoundFile.XLS.Native
{
    internal enum STGTY
    {
        STGTY_STORAGE = 1,
        STGTY_STREAM = 2,
        STGTY_LOCKBYTES = 3,
        STGTY_PROPERTY = 4
    }

}
