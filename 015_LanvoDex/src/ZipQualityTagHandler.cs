/*
 * Handles the ZIPQUALITY tag for the TiffDirectory in PdfByteHelper.gvu, storing its value in vpg
 * and reading it back as a one-element Variant array; other tags go to the base handler.
 */
using LanvoDex.General.Render.Decode.Tiff.Enums;
using LanvoDex.Actions;

internal class ZipQualityTagHandler : TagHandlerBase
{
    public override bool __n5feceb66ffc86f38d952786c(PdfByteHelper A_0, TiffTag A_1, Variant[] A_2)
    {
        int symbol = 15;
        if (A_1 == TiffTag.ZIPQUALITY)
        {
            TiffDirectory text = A_0.gvu as TiffDirectory;
            // vpg is set before the check, so it keeps the new value even when false is returned.
            text.vpg = A_2[0].ToInt32();
            // The check runs only when bit value 2 of vph is set, e.g. vph 6 runs it, 4 skips it.
            if ((text.vph & 2) != 0 && text.vpf.jfs(text.vpg, 0) != 0)
            {
                PdfByteHelper.gxg(A_0, A_0.gwa, PdfNamedAction.b("", symbol), PdfNamedAction.b("", symbol), A_0.gvl, text.vpf.jfi);
                return false;
            }
            return true;
        }
        return base.__n5feceb66ffc86f38d952786c(A_0, A_1, A_2);
    }

    public override Variant[] __n5feceb66ffc86f38d952786c(PdfByteHelper A_0, TiffTag A_1)
    {
        TiffDirectory directory = A_0.gvu as TiffDirectory;
        if (A_1 == TiffTag.ZIPQUALITY)
        {
            Variant[] array = new Variant[1];
            array[0].SetValue(directory.vpg);
            return array;
        }
        return base.__n5feceb66ffc86f38d952786c(A_0, A_1);
    }
}
