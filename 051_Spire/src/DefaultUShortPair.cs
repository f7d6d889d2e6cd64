/*
 * Subclass of UShortPair that passes both values to the base unchanged.
 */
using Spire.DataExport.Common;

internal class DefaultUShortPair : UShortPair
{

    public DefaultUShortPair(ushort first, ushort second)
        : base(first, second)
    {
    }

}
