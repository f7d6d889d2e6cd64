/*
 * Reads the image directory at offset hes, checks and normalizes its entries, and loads their
 * values into the directory state held in hee and the flags in hec. Entries pass through four
 * loops over the same array. The first loop byte-swaps entries and handles SAMPLESPERPIXEL. The
 * second matches entries against the sorted field table hfg and stores layout and compression tags
 * at once. The third registers tags missing from hfg. The last loop reads every remaining value.
 * Strip or tile counts are computed between the second and last loops, because offset and
 * byte-count arrays are sized by hee.arqa.
 */
using System;
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using LanvoDex.General.Render.Decode.Tiff.Internal;

internal partial class PdfByteHelper : IDisposable
{
    public bool ParseDirectory()
    {
        TiffEntry[] entries;
        short entryCount;
        TiffEntry entry;
        short swapped;
        int fieldIndex;
        bool orderWarned;
        bool hasUnknownTags;
        int i;
        int s;
        int w;
        int stripIndex;
        TiffValue field;
        bool ignored;
        int expectedCount;
        int entryIndex;
        TiffTag tag;
        int colorCount;
        byte[] buffer;
        FileType subFileType;
        int stringKey = 14;

        // hed keeps the offset of the directory being read. hes is overwritten with the following
        // offset at the read below. In TIFF a zero offset ends the directory chain, so nothing is
        // read.
        hed = hes;
        if (hed == 0)
            return false;
        if (!this.hfr(hes))
            return false;

        hej.__n59e19706d51d39f66711c265();
        // hez is incremented before the read, so it advances even when this directory later turns
        // out to be empty or invalid.
        hez++;
        /* Read in the directory. */
        entryCount = this.hfr(hes, out entries, out hes);
        if (entryCount == 0)
        {
            hfv(this, hep, PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), new object[] { hea, hes });
            return false;
        }

        // hgs and hfz run after the BEENWRITING flag is cleared and before any tag is stored.
        hec &= ~TiffFlags.BEENWRITING;
        hgs();
        this.hfz();
        // PLANARCONFIG is preset to CONTIG so a directory without that tag still has a layout. An
        // explicit PLANARCONFIG entry in the second loop overrides it.
        this.hfr(TiffTag.PLANARCONFIG, new object[] { PlanarConfig.CONTIG });

        // Within the entry loop, the four fields of each entry are byte-swapped only when SWAB is
        // set in hec. The order matters: tag, then type, then kdl, then kdm.
        for (int c = 0; c < entryCount; c++)
        {
            entry = entries[c];
            if ((hec & TiffFlags.SWAB) == TiffFlags.SWAB)
            {
                swapped = (short)entry.kdj;
                hfr(ref swapped);
                entry.kdj = (TiffTag)(ushort)swapped;
                swapped = (short)entry.kdk;
                hfr(ref swapped);
                entry.kdk = (TiffType)swapped;
                hft(ref entry.kdl);
                hfr(ref entry.kdm);
            }
            // SAMPLESPERPIXEL is stored in this first loop, ahead of the tag-order loop, so it is
            // in place before any other entry is checked or stored. Marking it IGNORE keeps later
            // loops from storing it twice.
            if (entry.kdj == TiffTag.SAMPLESPERPIXEL)
            {
                if (!this.hfv(entries[c]))
                    return false;
                entry.kdj = TiffTag.IGNORE;
            }
        }

        // The second loop walks entries and hfg together. Both are expected in ascending tag
        // order, so fieldIndex normally only moves forward.
        fieldIndex = 0;
        orderWarned = false;
        hasUnknownTags = false;
        for (i = 0; i < entryCount; i++)
        {
            if (entries[i].kdj == TiffTag.IGNORE)
                continue;

            if (fieldIndex >= hfh)
                fieldIndex = 0;
            // An entry tag below the current field's tag means the directory is unsorted. For
            // example, with tags 256, 258, 257, fieldIndex sits on 258's field when 257 arrives,
            // so the search restarts from 0. The warning is issued only once per directory.
            if (entries[i].kdj < hfg[fieldIndex].vbm())
            {
                if (!orderWarned)
                {
                    hfr(this, hep, PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), new object[] { hea });
                    orderWarned = true;
                }
                fieldIndex = 0;
            }
            while (fieldIndex < hfh && hfg[fieldIndex].vbm() < entries[i].kdj)
                fieldIndex++;
            // The unmatched entry stays live and is handled by the third loop, which runs only
            // when hasUnknownTags is set.
            if (fieldIndex >= hfh || hfg[fieldIndex].vbm() != entries[i].kdj)
            {
                hasUnknownTags = true;
                continue;
            }
            // Entries whose field reports vbq() of 0 are dropped instead of stored.
            if (hfg[fieldIndex].vbq() == 0)
            {
                entries[i].kdj = TiffTag.IGNORE;
                continue;
            }

            field = hfg[fieldIndex];
            ignored = false;
            // hfg may hold consecutive fields for one tag with different types, and this loop
            // advances to the one matching the entry's type. A field whose vbp() is 0 ends the
            // search with that field. Reaching a field of another tag means no type matched, so
            // the entry is dropped with a warning naming the previous field.
            while (entries[i].kdk != field.vbp() && fieldIndex < hfh)
            {
                if (field.vbp() == 0)
                    break;
                field = hfg[++fieldIndex];
                if (fieldIndex >= hfh || field.vbm() != entries[i].kdj)
                {
                    hfr(this, hep, PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), new object[] { hea, entries[i].kdk, hfg[fieldIndex - 1].vbt() });
                    entries[i].kdj = TiffTag.IGNORE;
                    ignored = true;
                    break;
                }
            }
            if (ignored)
                continue;

            // vbn() is the count the entry must have. -1 and -3 skip the check, and -2 takes the
            // count from hee.arpi. A failed check drops only this entry, not the directory.
            if (field.vbn() != -1 && field.vbn() != -3)
            {
                expectedCount = field.vbn();
                if (expectedCount == -2)
                    expectedCount = hee.arpi;
                if (!this.hfr(entries[i], expectedCount))
                {
                    entries[i].kdj = TiffTag.IGNORE;
                    continue;
                }
            }

            tag = entries[i].kdj;
            switch (tag)
            {
                // Layout tags are stored now and consumed. The strip or tile count computed after
                // this loop is derived from them, and the offset arrays read later are sized by
                // that count.
                case TiffTag.IMAGEWIDTH:
                case TiffTag.IMAGELENGTH:
                case TiffTag.IMAGEDEPTH:
                case TiffTag.TILELENGTH:
                case TiffTag.TILEWIDTH:
                case TiffTag.TILEDEPTH:
                case TiffTag.PLANARCONFIG:
                case TiffTag.ROWSPERSTRIP:
                case TiffTag.EXTRASAMPLES:
                    if (!this.hfv(entries[i]))
                        return false;
                    entries[i].kdj = TiffTag.IGNORE;
                    break;
                // Offset and byte-count entries only record hgl with the field's vbq() here. Their
                // values are read in the last loop, once hee.arqa is known, so they are not marked
                // IGNORE.
                case TiffTag.STRIPOFFSETS:
                case TiffTag.STRIPBYTECOUNTS:
                case TiffTag.TILEOFFSETS:
                case TiffTag.TILEBYTECOUNTS:
                    hgl((int)field.vbq());
                    break;
                // A single-valued compression entry is read through hfs. Otherwise it is read as
                // an int for LONG type and as a short for any other type.
                case TiffTag.COMPRESSION:
                    if (entries[i].kdl == 1)
                    {
                        int compression = this.hfs(entries[i]);
                        if (!this.hfr(entries[i].kdj, new object[] { compression }))
                            return false;
                        break;
                    }
                    if (entries[i].kdk == TiffType.LONG)
                    {
                        int longValue;
                        if (!this.hfr(entries[i], out longValue))
                            return false;
                        if (!this.hfr(entries[i].kdj, new object[] { longValue }))
                            return false;
                    }
                    else
                    {
                        short shortValue;
                        if (!this.hfr(entries[i], out shortValue))
                            return false;
                        if (!this.hfr(entries[i].kdj, new object[] { shortValue }))
                            return false;
                    }
                    entries[i].kdj = TiffTag.IGNORE;
                    break;
            }
        }

        if (hasUnknownTags)
        {
            fieldIndex = 0;
            // Each unmatched entry gets a new field built from its tag and type, registered
            // through hfv. The search then restarts from 0 because fieldIndex is not kept across
            // the registration.
            for (s = 0; s < entryCount; s++)
            {
                if (entries[s].kdj == TiffTag.IGNORE)
                    continue;

                if (fieldIndex >= hfh || entries[s].kdj < hfg[fieldIndex].vbm())
                    fieldIndex = 0;
                while (fieldIndex < hfh && hfg[fieldIndex].vbm() < entries[s].kdj)
                    fieldIndex++;
                if (fieldIndex >= hfh || hfg[fieldIndex].vbm() != entries[s].kdj)
                {
                    hfr(this, hep, PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), new object[] { hea, (ushort)entries[s].kdj, (ushort)entries[s].kdj });
                    TiffValue[] newFields = new TiffValue[1];
                    newFields[0] = hfr(entries[s].kdj, entries[s].kdk);
                    this.hfv(newFields, 1);
                    fieldIndex = 0;
                    while (fieldIndex < hfh && hfg[fieldIndex].vbm() < entries[s].kdj)
                        fieldIndex++;
                }

                // This is the same type-matching loop as in the second pass, and it drops entries
                // whose type fits no field of their tag.
                field = hfg[fieldIndex];
                while (entries[s].kdk != field.vbp() && fieldIndex < hfh)
                {
                    if (field.vbp() == 0)
                        break;
                    field = hfg[++fieldIndex];
                    if (fieldIndex >= hfh || field.vbm() != entries[s].kdj)
                    {
                        hfr(this, hep, PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), new object[] { hea, entries[s].kdk, hfg[fieldIndex - 1].vbt() });
                        entries[s].kdj = TiffTag.IGNORE;
                        break;
                    }
                }
            }
        }

        // For OJPEG with SEPARATE planes, a single strip offset and a single byte count can only
        // describe one plane. Planar config is therefore switched to CONTIG with a warning.
        if (hee.arpd == Compression.OJPEG && hee.arpr == PlanarConfig.SEPARATE)
        {
            // hfr over the entry array returns the index of the given tag, or -1 when it is
            // absent.
            entryIndex = hfr(entries, entryCount, TiffTag.STRIPOFFSETS);
            if (entryIndex != -1 && entries[entryIndex].kdl == 1)
            {
                entryIndex = hfr(entries, entryCount, TiffTag.STRIPBYTECOUNTS);
                if (entryIndex != -1 && entries[entryIndex].kdl == 1)
                {
                    hee.arpr = PlanarConfig.CONTIG;
                    hfr(this, hep, PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), new object[0]);
                }
            }
        }

        // hgk(1) must hold, or the directory is rejected.
        if (!hgk(1))
        {
            this.hft(PdfNamedAction.b("", stringKey));
            return false;
        }

        // hgk(2) chooses the tiled path, which counts tiles with hgr and sets ISTILED. The strip
        // path counts with hgh, clears ISTILED, and copies arou, arpj and arow into arox, aroy and
        // aroz.
        if (hgk(2))
        {
            hee.arqa = hgr();
            hec |= TiffFlags.ISTILED;
        }
        else
        {
            hee.arqa = hgh();
            hee.arox = hee.arou;
            hee.aroy = hee.arpj;
            hee.aroz = hee.arow;
            hec &= ~TiffFlags.ISTILED;
        }

        // A zero strip or tile count cannot address any data, so the directory fails. The message
        // text depends on hgw().
        if (hee.arqa == 0)
        {
            hfv(this, hep, PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), new object[] { hea, hgw() ? PdfNamedAction.b("", stringKey) : PdfNamedAction.b("", stringKey) });
            return false;
        }

        // arpz is the count per plane. For example, with SEPARATE planes, arqa of 6 and arpi of 3,
        // arpz is 2.
        hee.arpz = hee.arqa;
        if (hee.arpr == PlanarConfig.SEPARATE)
            hee.arpz /= hee.arpi;

        // A missing hgk(25) is tolerated only for OJPEG when hgw() is false and there is exactly
        // one strip; hgl(25) is then called. Every other case fails.
        if (!hgk(25))
        {
            if (hee.arpd == Compression.OJPEG && !hgw() && hee.arqa == 1)
            {
                hgl(25);
            }
            else
            {
                this.hft(hgw() ? PdfNamedAction.b("", stringKey) : PdfNamedAction.b("", stringKey));
                return false;
            }
        }

        // The last loop reads every entry still live after the earlier loops.
        for (w = 0; w < entryCount; w++)
        {
            if (entries[w].kdj == TiffTag.IGNORE)
                continue;

            tag = entries[w].kdj;
            switch (tag)
            {
                // OSUBFILETYPE is mapped onto SUBFILETYPE. Only REDUCEDIMAGE and PAGE produce a
                // value. Any other value leaves subFileType at 0, and nothing is stored.
                case TiffTag.OSUBFILETYPE:
                    subFileType = 0;
                    switch ((OFileType)this.hfs(entries[w]))
                    {
                        case OFileType.REDUCEDIMAGE:
                            subFileType = FileType.REDUCEDIMAGE;
                            break;
                        case OFileType.PAGE:
                            subFileType = FileType.PAGE;
                            break;
                    }
                    if (subFileType != 0)
                        this.hfr(TiffTag.SUBFILETYPE, new object[] { subFileType });
                    break;
                case TiffTag.BITSPERSAMPLE:
                case TiffTag.MINSAMPLEVALUE:
                case TiffTag.MAXSAMPLEVALUE:
                case TiffTag.SAMPLEFORMAT:
                case TiffTag.DATATYPE:
                    // A single value goes through hfs. A multi-valued BITSPERSAMPLE of LONG type
                    // is read as int, and every other multi-valued case is read as short.
                    if (entries[w].kdl == 1)
                    {
                        int value = this.hfs(entries[w]);
                        if (!this.hfr(entries[w].kdj, new object[] { value }))
                            return false;
                    }
                    else if (entries[w].kdj == TiffTag.BITSPERSAMPLE && entries[w].kdk == TiffType.LONG)
                    {
                        int longValue;
                        if (!this.hfr(entries[w], out longValue))
                            return false;
                        if (!this.hfr(entries[w].kdj, new object[] { longValue }))
                            return false;
                    }
                    else
                    {
                        short shortValue;
                        if (!this.hfr(entries[w], out shortValue))
                            return false;
                        if (!this.hfr(entries[w].kdj, new object[] { shortValue }))
                            return false;
                    }
                    break;
                case TiffTag.SMINSAMPLEVALUE:
                case TiffTag.SMAXSAMPLEVALUE:
                    double doubleValue;
                    if (!this.hfr(entries[w], out doubleValue))
                        return false;
                    if (!this.hfr(entries[w].kdj, new object[] { doubleValue }))
                        return false;
                    break;
                case TiffTag.STRIPOFFSETS:
                case TiffTag.TILEOFFSETS:
                    // The array is read with arqa as its length into arqb, and byte counts go into
                    // arqc. This is why arqa had to be computed first.
                    if (!this.hfr(entries[w], hee.arqa, ref hee.arqb))
                        return false;
                    break;
                case TiffTag.STRIPBYTECOUNTS:
                case TiffTag.TILEBYTECOUNTS:
                    if (!this.hfr(entries[w], hee.arqa, ref hee.arqc))
                        return false;
                    break;
                case TiffTag.COLORMAP:
                case TiffTag.TRANSFERFUNCTION:
                    // colorCount is 2 to the power arpb; for example, arpb of 8 gives 256. A
                    // COLORMAP, or a TRANSFERFUNCTION whose count is not colorCount, must pass the
                    // check against 3 * colorCount, or it is skipped without storing.
                    colorCount = 1 << hee.arpb;
                    if (entries[w].kdj == TiffTag.COLORMAP || entries[w].kdl != colorCount)
                    {
                        if (!this.hfr(entries[w], 3 * colorCount))
                            break;
                    }
                    // The buffer holds two bytes per value, kdl * 2 in all.
                    buffer = new byte[entries[w].kdl * 2];
                    if (this.hfv(entries[w], buffer) != 0)
                    {
                        int colorEntries = 1 << hee.arpb;
                        // A table with exactly 2^arpb values is shared by all three channels.
                        // Otherwise the buffer is split into three equal parts. With arpb of 8,
                        // colorCount becomes 512, and the parts start at 0, 512 and 1024.
                        if (entries[w].kdl == colorEntries)
                        {
                            short[] values = hft(buffer, 0, entries[w].kdl * 2);
                            this.hfr(entries[w].kdj, new object[] { values, values, values });
                        }
                        else
                        {
                            colorCount *= 2;
                            short[] red = hft(buffer, 0, colorCount);
                            short[] green = hft(buffer, colorCount, colorCount);
                            short[] blue = hft(buffer, 2 * colorCount, colorCount);
                            this.hfr(entries[w].kdj, new object[] { red, green, blue });
                        }
                    }
                    break;
                case TiffTag.PAGENUMBER:
                case TiffTag.HALFTONEHINTS:
                case TiffTag.YCBCRSUBSAMPLING:
                case TiffTag.DOTRANGE:
                    // Paired-value tags go through hft, REFERENCEBLACKWHITE through hfr, and every
                    // other tag through hfv.
                    this.hft(entries[w]);
                    break;
                case TiffTag.REFERENCEBLACKWHITE:
                    this.hfr(entries[w]);
                    break;
                default:
                    this.hfv(entries[w]);
                    break;
            }
        }

        // OJPEG directories get defaults where tags are missing. Photometric becomes YCBCR, and an
        // explicit RGB is rewritten to YCBCR. BITSPERSAMPLE becomes 8. SAMPLESPERPIXEL becomes 3
        // for RGB or YCbCr and 1 for photometric 0 or MINISBLACK. Each default is announced by a
        // warning.
        if (hee.arpd == Compression.OJPEG)
        {
            if (!hgk(8))
            {
                hfr(this, hep, PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), new object[0]);
                if (!this.hfr(TiffTag.PHOTOMETRIC, new object[] { Photometric.YCBCR }))
                    return false;
            }
            else if (hee.arpe == Photometric.RGB)
            {
                hee.arpe = Photometric.YCBCR;
                hfr(this, hep, PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), new object[0]);
            }

            if (!hgk(6))
            {
                hfr(this, hep, PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), new object[0]);
                if (!this.hfr(TiffTag.BITSPERSAMPLE, new object[] { 8 }))
                    return false;
            }

            if (!hgk(16))
            {
                if (hee.arpe == Photometric.RGB || hee.arpe == Photometric.YCBCR)
                {
                    hfr(this, hep, PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), new object[0]);
                    if (!this.hfr(TiffTag.SAMPLESPERPIXEL, new object[] { 3 }))
                        return false;
                }
                else if (hee.arpe == 0 || hee.arpe == Photometric.MINISBLACK)
                {
                    hfr(this, hep, PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), new object[0]);
                    if (!this.hfr(TiffTag.SAMPLESPERPIXEL, new object[] { 1 }))
                        return false;
                }
            }
        }

        // A PALETTE image without hgk(26) is rejected.
        if (hee.arpe == Photometric.PALETTE && !hgk(26))
        {
            this.hft(PdfNamedAction.b("", stringKey));
            return false;
        }

        if (hee.arpd != Compression.OJPEG)
        {
            if (!hgk(24))
            {
                // Missing byte counts are estimated by hfv over the entries only when each plane
                // has a single strip. Example: CONTIG with 2 strips, or SEPARATE with 4 strips and
                // arpi of 3, is rejected instead.
                if ((hee.arpr == PlanarConfig.CONTIG && hee.arqa > 1) ||
                    (hee.arpr == PlanarConfig.SEPARATE && hee.arqa != hee.arpi))
                {
                    this.hft(PdfNamedAction.b("", stringKey));
                    return false;
                }
                hfr(this, hep, PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), new object[] { hea, this.hft(TiffTag.STRIPBYTECOUNTS).vbt() });
                if (!this.hfv(entries, entryCount))
                    return false;
            }
            else if (hee.arqa == 1 && hee.arqb[0] != 0 && this.hft(hee))
            {
                hfr(this, hep, PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), new object[] { hea, this.hft(TiffTag.STRIPBYTECOUNTS).vbt() });
                if (!this.hfv(entries, entryCount))
                    return false;
            }
            else if (hee.arpr == PlanarConfig.CONTIG && hee.arqa > 2 &&
                hee.arpd == Compression.NONE && hee.arqc[0] != hee.arqc[1])
            {
                hfr(this, hep, PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), new object[] { hea, this.hft(TiffTag.STRIPBYTECOUNTS).vbt() });
                if (!this.hfv(entries, entryCount))
                    return false;
            }
        }

        // The entry array is no longer needed after the byte-count estimation above.
        entries = null;

        if (!hgk(19))
            hee.arpl = (short)((1 << hee.arpb) - 1);

        if (hee.arqa > 1)
        {
            // arqd stays true only while offsets never decrease from one strip to the next. With
            // one strip this loop does not run.
            hee.arqd = true;
            for (stripIndex = 1; stripIndex < hee.arqa; stripIndex++)
            {
                if (hee.arqb[stripIndex - 1] > hee.arqb[stripIndex])
                {
                    hee.arqd = false;
                    break;
                }
            }
        }

        if (!hgk(7))
            this.hfr(TiffTag.COMPRESSION, new object[] { Compression.NONE });

        // hga runs only for a single uncompressed strip in a stripped image with STRIPCHOP set.
        if (hee.arqa == 1 && hee.arpd == Compression.NONE &&
            (hec & TiffFlags.STRIPCHOP) == TiffFlags.STRIPCHOP &&
            (hec & TiffFlags.ISTILED) != TiffFlags.ISTILED)
        {
            this.hga();
        }

        // The -1 values are reset before hgm, so nothing from a previous directory carries over.
        hef = -1;
        heg = -1;
        hfe = -1;
        heh = -1;
        hei = -1;
        hek = hgm();
        if (hek == 0)
        {
            hfv(this, hep, PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), new object[] { hea });
            return false;
        }

        // The last step depends on hgw(). Success needs a nonzero result from hfq, which is kept
        // in hei, or from hgp. Otherwise the directory fails with an error.
        if (hgw())
        {
            hei = hfq();
            if (hei != 0)
                return true;
        }
        else
        {
            if (hgp() != 0)
                return true;
        }

        hfv(this, hep, PdfNamedAction.b("", stringKey), PdfNamedAction.b("", stringKey), new object[] { hea });
        return false;
    }
}
