/*
 * Handles the JPEG table, quality, color mode, tables mode, subsampling and fax tags for a TIFF
 * whose codec state in tiff.dww is a DocumentContext4. SetField writes these values onto that
 * state. For the tables and fax tags it also marks the tag's field as set and flags the directory
 * dirty. GetField reads the same values back, and PrintDir writes the ones whose numbered flags,
 * 66 to 70, are on. Before returning subsampling, GetField runs FixupTestSubsampling, which can
 * fill in that tag once from the state's jig and jih values.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using LanvoDex.General.Render.Decode.Tiff.Internal;

internal class TiffJpegCodec : TiffTagHandler
{
    /// <summary>
    /// Cases that return inside the switch finish there; cases that break (tables and the four fax
    /// tags) go on to the code below the switch.
    /// </summary>
    public override bool SetField(ErrorLogger2 tiff, TiffTag tag, Variant[] data)
    {
        DocumentContext4 state = tiff.dww as DocumentContext4;

        switch (tag)
        {
            // The base stores the value first, then jjg is called on the state, as JPEGCOLORMODE
            // also does.
            case (TiffTag.PHOTOMETRIC):
                bool result = base.SetField(tiff, tag, data);
                state.jjg();
                return result;
            case (TiffTag.JPEGTABLES):
                // data[0] holds the byte count and data[1] the bytes. The count must be positive
                // and no larger than the array: count 3 with 5 bytes copies the first 3, and count
                // 6 returns false with nothing stored.
                int count = data[0].ToInt32();
                if (count <= 0)
                {
                    return false;
                }
                byte[] tables = data[1].ToByteArrayElementwise();
                if (tables == null || count > tables.Length)
                {
                    return false;
                }
                // Copying into a new array keeps later changes to the caller's array out of the
                // state.
                state.jii = new byte[count];
                Buffer.BlockCopy(tables, 0, state.jii, 0, count);
                state.jij = count;
                // Flag 66 is the one PrintDir tests before printing the table count.
                tiff.dyy(66);
                break;
            case (TiffTag.YCBCRSUBSAMPLING):
                // Recording that subsampling was given makes FixupTestSubsampling return early
                // instead of setting it.
                state.jin = true;
                return base.SetField(tiff, tag, data);
            case (TiffTag.FAXRECVPARAMS):
                state.jio = data[0].ToInt32();
                break;
            case (TiffTag.FAXSUBADDRESS):
                ErrorLogger2.dye(out state.jip, data[0].ToString());
                break;
            case (TiffTag.FAXRECVTIME):
                state.jiq = data[0].ToInt32();
                break;
            case (TiffTag.FAXDCS):
                ErrorLogger2.dye(out state.jir, data[0].ToString());
                break;
            // These three return directly, so no field flag or dirty mark is set for them.
            case (TiffTag.JPEGQUALITY):
                state.jik = data[0].ToInt32();
                return true;
            case (TiffTag.JPEGCOLORMODE):
                state.jil = (JpegColorMode)data[0].ToInt16();
                state.jjg();
                return true;
            case (TiffTag.JPEGTABLESMODE):
                state.jim = (JpegTablesMode)data[0].ToInt16();
                return true;
            default:
                return base.SetField(tiff, tag, data);
        }

        // A tag with no field info makes the call return false even though its value was already
        // stored above.
        XrefEntry fieldInfo = tiff.dyg(tag);
        if (fieldInfo == null)
        {
            return false;
        }

        tiff.dyy((int)fieldInfo.mie());
        tiff.dwo |= TiffFlags.DIRTYDIRECT;
        return true;
    }

    /// <summary>
    /// JPEGTABLES yields two values, the count and then the bytes; each other tag handled here
    /// yields one value.
    /// </summary>
    public override Variant[] GetField(ErrorLogger2 tiff, TiffTag tag)
    {
        DocumentContext4 state = tiff.dww as DocumentContext4;
        Variant[] result = null;

        switch (tag)
        {
            case (TiffTag.JPEGTABLES):
                result = new Variant[2];
                result[0].SetValue(state.jij);
                result[1].SetValue(state.jii);
                break;
            case (TiffTag.YCBCRSUBSAMPLING):
                // Subsampling may be filled in here before the base reads it, so the caller gets
                // the filled-in value.
                FixupTestSubsampling(tiff);
                return base.GetField(tiff, tag);
            case (TiffTag.FAXRECVPARAMS):
                result = new Variant[1];
                result[0].SetValue(state.jio);
                break;
            case (TiffTag.FAXSUBADDRESS):
                result = new Variant[1];
                result[0].SetValue(state.jip);
                break;
            case (TiffTag.FAXRECVTIME):
                result = new Variant[1];
                result[0].SetValue(state.jiq);
                break;
            case (TiffTag.FAXDCS):
                result = new Variant[1];
                result[0].SetValue(state.jir);
                break;
            case (TiffTag.JPEGQUALITY):
                result = new Variant[1];
                result[0].SetValue(state.jik);
                break;
            case (TiffTag.JPEGCOLORMODE):
                result = new Variant[1];
                result[0].SetValue(state.jil);
                break;
            case (TiffTag.JPEGTABLESMODE):
                result = new Variant[1];
                result[0].SetValue(state.jim);
                break;
            default:
                return base.GetField(tiff, tag);
        }

        return result;
    }

    public override void PrintDir(ErrorLogger2 tiff, Stream fd, TiffPrintFlags flags)
    {
        DocumentContext4 state = tiff.dww as DocumentContext4;
        int length = 13;

        // Each value is written only when its numbered flag is on; flags 66 to 70 pair with jij,
        // jio, jip, jiq and jir in that order.
        if (tiff.dyx(66))
        {
            ErrorLogger2.dye(fd, PdfNamedAction.b("", length), new object[] { state.jij });
        }

        if (tiff.dyx(67))
        {
            ErrorLogger2.dye(fd, PdfNamedAction.b("", length), new object[] { state.jio });
        }

        if (tiff.dyx(68))
        {
            ErrorLogger2.dye(fd, PdfNamedAction.b("", length), new object[] { state.jip });
        }

        if (tiff.dyx(69))
        {
            ErrorLogger2.dye(fd, PdfNamedAction.b("", length), new object[] { state.jiq });
        }

        if (tiff.dyx(70))
        {
            ErrorLogger2.dye(fd, PdfNamedAction.b("", length), new object[] { state.jir });
        }
    }

    private static void FixupTestSubsampling(ErrorLogger2 tiff)
    {
        DocumentContext4 state = tiff.dww as DocumentContext4;
        state.__n9400f1b21cb527d7fa3d3eab(false, false);

        // The fixup stops early when jif's test fails, when subsampling is already recorded, or
        // when photometric is not YCbCr.
        if (!state.jif.__nf74efabef12ea619e30b79bd())
        {
            return;
        }

        if (state.jin)
        {
            return;
        }

        if (tiff.dwq.aczd != Photometric.YCBCR)
        {
            return;
        }

        // Set before the read below, so the fixup is tried at most once, even when that read
        // fails.
        state.jin = true;

        // dzj chooses between dyq(0) and dyp(0); a false result from either leaves subsampling
        // unset.
        if (tiff.dzj())
        {
            if (!tiff.dyq(0))
            {
                return;
            }
        }
        else
        {
            if (!tiff.dyp(0))
            {
                return;
            }
        }

        // Reached only after every check and the read succeed.
        tiff.dye(TiffTag.YCBCRSUBSAMPLING, new object[] { state.jig, state.jih });
        tiff.dws = -1;
    }
}
