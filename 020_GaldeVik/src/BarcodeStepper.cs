using System.ComponentModel.Design;

internal class BarcodeStepper : LinearBarcodeEncoder
{
    internal BarcodeStepper(BarcodeControl control) : base(control)
    {
    }

    internal override void Advance()
    {
        if (Source().QuietZoneTop > Source().NarrowBarWidth * 13f)
        {
            Source().QuietZoneTop = Source().NarrowBarWidth * 13f;
        }

        base.Advance();
    }
}
