/*
 * Stores the enabled flag, value array and count given at construction in the base's fields.
 */
using LanvoDex;

internal class DecodeOptions :  FontProgramBase
{

    public DecodeOptions (ExecutionContext context, bool enabled, int[] values, int count)
        : base (context)
    {
        oxo = enabled;
        oxq = values;
        oxp = count;
    }
}
