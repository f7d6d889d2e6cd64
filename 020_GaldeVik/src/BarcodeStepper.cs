/*
 * Before the base output is written, caps Source.QuietZoneTop at thirteen times
 * Source.NarrowBarWidth and leaves smaller values as they are.
 */
using System.ComponentModel.Design;

internal class BarcodeStepper : EncoderBase
{
    internal BarcodeStepper(BarcodeControl control) : base(control)
    {
    }

    internal override void WriteOutput()
    {
        if (Source.QuietZoneTop > Source.NarrowBarWidth * 13f)
        {
            Source.QuietZoneTop = Source.NarrowBarWidth * 13f;
        }

        base.WriteOutput();
    }
}
