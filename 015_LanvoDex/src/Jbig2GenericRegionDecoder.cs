/*
 * Decodes a generic region segment. After the base region header, it reads a flags byte and then
 * the adaptive pixel offsets: none for MMR, four pairs for template 0, and one pair for other
 * templates. Next it finds the data length and decodes the region bitmap. When isImmediate is set,
 * the bitmap is combined into the page bitmap at RegionX, RegionY. Otherwise it is tagged with the
 * segment number and appended to ValueReader for later use.
 */
using LanvoDex.General.Render.Decode.JBIG2;

internal class Jbig2GenericRegionDecoder : JbigRegionDecoder
{
    #region Fields

    private bool isImmediate;
    private bool unknownLength;
    private GenericRegionFlags regionFlags = new GenericRegionFlags();

    #endregion Fields

    #region Constructors

    public Jbig2GenericRegionDecoder(JbigContext decoder, bool immediate)
        : base(decoder)
    {
        this.isImmediate = immediate;
    }

    #endregion Constructors

    #region Methods

    public override void DecodeRegion()
    {
        base.DecodeRegion();
        ReadFlags();

        bool useMmr = regionFlags.GetFlagValue("") != 0;
        int template = regionFlags.GetFlagValue("");
        short[] adaptiveX = new short[4];
        short[] adaptiveY = new short[4];

        if (!useMmr)
        {
            if (template == 0)
            {
                adaptiveX[0] = ReadAdaptivePixel();
                adaptiveY[0] = ReadAdaptivePixel();
                adaptiveX[1] = ReadAdaptivePixel();
                adaptiveY[1] = ReadAdaptivePixel();
                adaptiveX[2] = ReadAdaptivePixel();
                adaptiveY[2] = ReadAdaptivePixel();
                adaptiveX[3] = ReadAdaptivePixel();
                adaptiveY[3] = ReadAdaptivePixel();
            }
            else
            {
                adaptiveX[0] = ReadAdaptivePixel();
                adaptiveY[0] = ReadAdaptivePixel();
            }

            // Arithmetic statistics are reset for the template and the decoder is started only on
            // the non-MMR path. MMR data needs neither.
            Bitmap.ResetGenericStats(template, (Region)null);
            Bitmap.Start();
        }

        bool typicalPrediction = regionFlags.GetFlagValue("") != 0;
        int dataLength = ByteSource.GetDataLength();

        // A length of -1 means the data must be measured by scanning for a two-byte end marker,
        // which differs for MMR and arithmetic data.
        if (dataLength == -1)
        {
            // the data length is unknown, so scan ahead for the end marker
            unknownLength = true;

            short firstMarker;
            short secondMarker;
            if (useMmr)
            {
                firstMarker = 0;
                secondMarker = 0;
            }
            else
            {
                firstMarker = 255;
                secondMarker = 172;
            }

            int bytesRead = 0;
            while (true)
            {
                short first = ValueReader.ReadByte();
                bytesRead++;
                if (first != firstMarker)
                {
                    continue;
                }

                short second = ValueReader.ReadByte();
                bytesRead++;
                if (second == secondMarker)
                {
                    break;
                }
            }

            // The length excludes the two marker bytes. For example, if the marker is found after
            // 10 bytes were read, dataLength is 8 and the pointer moves back 10 to the start of
            // the region data.
            dataLength = bytesRead - 2;
            ValueReader.MovePointer(-bytesRead);
        }

        ArithmeticStateSet regionBitmap = new ArithmeticStateSet(Parameters, RegionHeight, Bitmap, Context, Pool);
        regionBitmap.Clear(0);
        // Non-MMR data passes dataLength - 18, while MMR passes 0.
        regionBitmap.ReadBitmap(
            useMmr,
            template,
            typicalPrediction,
            false,
            null,
            adaptiveX,
            adaptiveY,
            useMmr ? 0 : dataLength - 18);

        if (isImmediate)
        {
            PageInformation page = ValueReader.FindPageSegment(ByteSource.GetPageAssociation());
            ArithmeticStateSet pageBitmap = page.GetPageBitmap();
            int combinationOperator = enabled.GetFlagValue("");

            // A page height of -1 lets the page grow. For example, with RegionY 100, RegionHeight
            // 50 and a page bitmap 120 rows high, the page is expanded to 150 rows before
            // combining.
            if (page.GetPageBitmapHeight() == -1 && RegionY + RegionHeight > pageBitmap.GetHeight())
            {
                pageBitmap.Expand(RegionY + RegionHeight, page.GetPageFlags().GetFlagValue(""));
            }

            pageBitmap.Combine(regionBitmap, RegionX, RegionY, (long)combinationOperator);
        }
        else
        {
            regionBitmap.SegmentNumber = ByteSource.GetSegmentNumber();
            ValueReader.AppendBitmap(regionBitmap);
        }

        // Only a region whose length was found by scanning moves the pointer these extra 4 bytes.
        // A known-length region leaves it in place.
        if (unknownLength)
        {
            ValueReader.MovePointer(4);
        }
    }

    /// <summary>
    /// Reads one byte from ValueReader into regionFlags. DecodeRegion calls this right after the
    /// base header, so the flags byte must come next in the stream.
    /// </summary>
    private void ReadFlags()
    {
        short flagsByte = ValueReader.ReadByte();
        regionFlags.setFlags(flagsByte);
    }

    #endregion Methods
}
