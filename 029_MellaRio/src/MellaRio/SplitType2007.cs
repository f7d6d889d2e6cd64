/*
 * Split codes 0 to 3 that cast to SplitType: pos to Position through cust to Custom.
 */
namespace MellaRio
{
    public enum SplitType2007
    {
        pos,
        val,
        percent,
        cust
    }
}
