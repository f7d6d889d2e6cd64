/*
 * Writes XML pieces for chart shape formatting: line join elements, picture fills and gradient
 * stop lists, all in the namespace held in _constElmPrefixA. WriteFillPicture finds the image,
 * either the fill's own picture or a built-in texture rebuilt from resource bytes, and hands it to
 * WriteBlipFill. WriteBlipFill stores the image in the workbook data holder, registers a
 * relationship id for it and writes blipFill with an embedded blip. It then adds either a tile or
 * a stretch element. WriteGradientFill picks the current or the preserved gradient stops and
 * passes them to GradientStopsSerializer.
 */
using System;
using System.IO;
using System.Drawing;
using System.Xml;
using System.Drawing.Drawing2D;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;


internal partial class ChartTextAreaWriter
{

	#region * Methods

    /// <summary>
    /// Writes one empty element named after the join style: Round, Bevel and Mitter map to round,
    /// bevel and miter; any other value writes nothing.
    /// </summary>
    private static void WriteLineJoin(XmlWriter writerFlag, XLSXBorderJoinType type)
    {
        string tag = null;

        XLSXBorderJoinType typeTmp = type;
        switch (typeTmp)
        {
            case XLSXBorderJoinType.Round:
                tag = "round";
                break;
            case XLSXBorderJoinType.Bevel:
                tag = "bevel";
                break;
            case XLSXBorderJoinType.Mitter:
                tag = "miter";
                break;

            default:
                break;
        }
        if (writerFlag == null)
            throw new ArgumentNullException(OfficeKeyWord.ARG_WRITER);
        // Unmapped join types leave tag null, so nothing is written, but a null writer has already
        // thrown above.
        if (tag == null)
            return;

        writerFlag.WriteElementString(tag, _constElmPrefixA, string.Empty);
    }

    /// <summary>
    /// The caller must have an open parent element, because blipFill is started and closed here as
    /// one complete subtree.
    /// </summary>
    internal static void WriteBlipFill(XmlWriter writerFlag, Image pic,
        WorkbookDataHolder baseStreamFlag, RelationsCollection relsFlag, IShapeFill fillFlag)
    {
        if (writerFlag == null)
            throw new ArgumentNullException(OfficeKeyWord.ARG_WRITER);

        if (pic == null || baseStreamFlag == null || relsFlag == null)
            throw new ArgumentNullException(OfficeKeyWord.ARG_WRITER);

        // The image is added to the workbook store first, because the path it returns becomes the
        // relationship target.
        string imgPath = baseStreamFlag.AddImage(pic, null);
        string relID = relsFlag.GenerateRelationId();

        // The relationship target is the stored image path prefixed with '/', keyed by the new id
        // that the blip's embed attribute refers to.
        relsFlag[relID] = new NamedFlag(Path.AltDirectorySeparatorChar + imgPath, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
        writerFlag.WriteStartElement(SharedKeyWords.ELEMENT_BLIPFILL, _constElmPrefixA);
        writerFlag.WriteStartElement(OfficeKeyWord.ELEMENT_BLIP, _constElmPrefixA);
        writerFlag.WriteAttributeString(SharedKeyWords.ATTR_RELEMBED, _constOfficeRelationPrefix, relID);
        // Closes blip before tile or stretch is written, so those become siblings of blip inside
        // blipFill.
        writerFlag.WriteEndElement();

        XlsShapeFill fill = fillFlag as XlsShapeFill;

        // Only an XlsShapeFill carries tiling or stretch data. Any other fill, or a null one,
        // yields blipFill with just the blip.
        if (null != fill)
        {
            // Tiling is used only when Tile is set and PicTile exists; otherwise stretch is
            // written if PicStretch exists, and otherwise neither is.
            if (fill.Tile && null != fill.PicTile)
                ChartTextAreaWriter.WriteTile(writerFlag, fill.PicTile);
            else if (null != fill.PicStretch)
                ChartTextAreaWriter.WriteStretch(writerFlag, fill.PicStretch);
        }

        writerFlag.WriteEndElement();

    }

    /// <summary>
    /// Zero offsets and scales are left out entirely. Each value is truncated to an int before it
    /// is multiplied.
    /// </summary>
    private static void WriteTile(XmlWriter writerFlag, MellaRio.Core.Spreadsheet.Shapes.PicTile picTileFlag)
    {
        writerFlag.WriteStartElement(OfficeKeyWord.ELEMENT_TILE, _constElmPrefixA);

        // An offset of 2 is written as 25400, and 2.7 also gives 25400 because the cast happens
        // before the multiply.
        if (picTileFlag.OffsetX != 0)
            writerFlag.WriteAttributeString(OfficeKeyWord.ATTR_TX, ((int)picTileFlag.OffsetX * 12700).ToString(System.Globalization.CultureInfo.InvariantCulture));
        if (picTileFlag.OffsetY != 0)
            writerFlag.WriteAttributeString(OfficeKeyWord.ATTR_TY, ((int)picTileFlag.OffsetY * 12700).ToString(System.Globalization.CultureInfo.InvariantCulture));

        // A scale of 50 is written as 50000.
        if (picTileFlag.ScaleX != 0)
            writerFlag.WriteAttributeString(OfficeKeyWord.ATTR_SX, ((int)(picTileFlag.ScaleX) * 1000).ToString(System.Globalization.CultureInfo.InvariantCulture));
        if (picTileFlag.ScaleY != 0)
            writerFlag.WriteAttributeString(OfficeKeyWord.ATTR_SY, ((int)(picTileFlag.ScaleY) * 1000).ToString(System.Globalization.CultureInfo.InvariantCulture));

        string strFlip = string.Empty;
        TileFlipMode flipMode = picTileFlag.TileFlipMode;
        switch (flipMode)
        {
            // None, and any flip mode not listed, leaves the flip value as an empty string.
            case TileFlipMode.None:
                strFlip = string.Empty;
                break;

            case TileFlipMode.Horizonal:
               strFlip = SharedKeyWords.ATTR_VALUE_X;
                break;
            case TileFlipMode.Vertical:
                strFlip = SharedKeyWords.ATTR_VALUE_Y;
                break;
            case TileFlipMode.Both:
                strFlip = SharedKeyWords.ATTR_VALUE_XY;
                break;
            default:
                break;
        }
        if (strFlip != null)
            writerFlag.WriteAttributeString(SharedKeyWords.ATTR_FLIP, strFlip);

        string alignTag = string.Empty;
        RectAlignmentType align = picTileFlag.RectAlignmentType;
        switch (align)
        {
            case RectAlignmentType.Bottom:
                alignTag = OfficeKeyWord.VALUE_B;
                break;
            case RectAlignmentType.BottomLeft:
                alignTag = OfficeKeyWord.VALUE_BL;
                break;
            case RectAlignmentType.BottomRight:
                alignTag = OfficeKeyWord.VALUE_BR;
                break;
            case RectAlignmentType.Center:
                alignTag = OfficeKeyWord.VALUE_CTR;
                break;
            case RectAlignmentType.Left:
                alignTag = OfficeKeyWord.VALUE_L;
                break;
            case RectAlignmentType.Right:
                alignTag = OfficeKeyWord.VALUE_R;
                break;
            case RectAlignmentType.Top:
                alignTag = OfficeKeyWord.VALUE_T;
                break;
            case RectAlignmentType.TopLeft:
                alignTag = OfficeKeyWord.VALUE_TL;
                break;
            case RectAlignmentType.TopRight:
                alignTag = OfficeKeyWord.VALUE_TR;
                break;
            // Any alignment not listed falls back to the string returned by
            // RecordTableEnumerator.b.
            default:
                alignTag = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4);
                break;
        }
        writerFlag.WriteAttributeString(OfficeKeyWord.ATTR_ALGN, alignTag);

        writerFlag.WriteEndElement();

    }

    /// <summary>
    /// Writes stretch containing a fillRect. Each nonzero edge is truncated to an int and
    /// multiplied by 1000, so Left 10 becomes l="10000", and zero edges are omitted.
    /// </summary>
    private static void WriteStretch(XmlWriter writerFlag, MellaRio.Core.Spreadsheet.Shapes.PicStretch pic)
    {
        writerFlag.WriteStartElement(SharedKeyWords.ELEMENT_STRETCH, _constElmPrefixA);

        writerFlag.WriteStartElement(SharedKeyWords.ELEMENT_FILLRECT, _constElmPrefixA);
        if( pic.Left != 0)
			writerFlag.WriteAttributeString(OfficeKeyWord.ATTR_L, ((int)pic.Left * 1000 ).ToString(System.Globalization.CultureInfo.InvariantCulture));
        if (pic.Top != 0)
            writerFlag.WriteAttributeString(OfficeKeyWord.ATTR_T, ((int)pic.Top * 1000).ToString(System.Globalization.CultureInfo.InvariantCulture));
        if (pic.Right != 0)
            writerFlag.WriteAttributeString(OfficeKeyWord.ATTR_R, ((int)pic.Right * 1000).ToString(System.Globalization.CultureInfo.InvariantCulture));
        if (pic.Bottom != 0)
            writerFlag.WriteAttributeString(OfficeKeyWord.ATTR_B, ((int)pic.Bottom * 1000).ToString(System.Globalization.CultureInfo.InvariantCulture));
        // The first end closes fillRect and the second closes stretch.
        writerFlag.WriteEndElement();

        writerFlag.WriteEndElement();

    }

    private static void WriteFillPicture(XmlWriter writerFlag, IShapeFill fillFlag,
        WorkbookDataHolder baseStreamFlag, RelationsCollection relsFlag)
    {
        if (writerFlag == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        if (fillFlag == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        if (baseStreamFlag == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));
        if (relsFlag == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8));

        Image pic;
        GradientTextureType texture = fillFlag.Texture;
        // A user-defined texture uses the fill's own Picture as is; every other texture value is
        // rebuilt from embedded resource data.
        if (texture == GradientTextureType.UserDefined)
        {
            pic = fillFlag.Picture;
        }
        else
        {
            string resName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
            // The resource name is the fixed prefix followed by the enum's numeric value.
            int textureIndex = (int)texture;
            byte[] resData = XlsShapeFill.GetResData(resName + textureIndex.ToString());
            // The first 25 bytes of the resource are skipped and the rest is image payload, so a
            // 1025-byte resource gives 1000 bytes. The resource must be at least 25 bytes long, or
            // the array allocation throws.
            byte[] imageData = new byte[resData.Length - 25];
            Array.Copy(resData, 25, imageData, 0, imageData.Length);
            MemoryStream stream = new MemoryStream();
            // A bitmap header built from the resource bytes goes into the stream ahead of the
            // payload, so the loader sees a complete bitmap.
            XlsShapeFill.WriteBitmapHeader(stream, resData);
            stream.Write(imageData, 0, imageData.Length);
            pic = UnitConverter.LoadImage(stream);
        }

        ChartTextAreaWriter.WriteBlipFill(writerFlag, pic, baseStreamFlag, relsFlag, fillFlag);
    }

    /// <summary>
    /// The fill must be an XlsShapeFill, or the cast throws InvalidCastException.
    /// </summary>
    private static void WriteGradientFill(XmlWriter writerFlag, IShapeFill fillFlag, IWorkbook book)
    {
        XlsShapeFill fill = (XlsShapeFill)fillFlag;
        GradientStops stops = fill.GradientStops;
        GradientStops preserved = fill.PreservedGradient;
        GradientStopsSerializer serializer = new GradientStopsSerializer();
        bool hasLargePosition = false;

        if (preserved != null)
        {
            // Flags the preserved stops if any position exceeds 10000. For example, positions 0
            // and 50000 set the flag.
            for (int i = 0; i < preserved.Count; i++)
            {
                if (preserved[i].Position > 10000)
                    hasLargePosition = true;
            }
        }

        // Preserved stops replace the current ones in two cases: there are no current stops and
        // the fill does not support gradients, or the preserved stops contain a large position.
        // IsGradientSupported is only read when stops is null.
        if (stops == null && !(fillFlag as FillFormat4).IsGradientSupported)
            stops = preserved;
        else if (preserved != null && hasLargePosition)
            stops = preserved;

        serializer.WriteGradientStops(writerFlag, stops, book);
    }

    private void WriteTextArea(XmlWriter writer, IChartTextArea textArea)
    {
        throw new Exception(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
    }

    #endregion
}
