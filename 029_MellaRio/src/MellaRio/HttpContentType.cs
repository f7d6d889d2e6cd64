/*
 * Download content kinds with implicit values 0 to 4, Excel97 first.
 */
namespace MellaRio
{
    public enum HttpContentType
    {
        Excel97,
        Excel2000,
        Excel2007,
        Excel2010,
        CSV
    }
}
