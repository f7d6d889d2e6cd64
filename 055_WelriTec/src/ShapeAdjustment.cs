/*
 * Stores a short adjustment value and a flag beside it as two independent fields; setting the
 * value does not enable it, and both start at 0 and false.
 */
using WelriTec.Core.DataStreamParser;
using WelriTec.Core.DataStreamParser.Escher;
using WelriTec.Documents;
using System.Runtime.CompilerServices;

internal class ShapeAdjustment
{
    private short adjustValue;
    private bool adjustEnabled;

    internal ShapeAdjustment()
    {
    }

    [SpecialName]
    internal short GetAdjustValue()
    {
        return this.adjustValue;
    }

    [SpecialName]
    internal void SetAdjustValue(short value)
    {
        this.adjustValue = value;
    }

    [SpecialName]
    internal bool GetAdjustEnabled()
    {
        return this.adjustEnabled;
    }

    [SpecialName]
    internal void SetAdjustEnabled(bool value)
    {
        this.adjustEnabled = value;
    }
}
