/*
 * Turns one header or footer section of a worksheet page into text segments and images on a
 * PageSectionStack. The constructor builds six NameResolver handlers, each given this renderer,
 * makes the content handler active, copies the document's default font into Writer and works out
 * the page size. ResolveReference keeps passing the text to the active handler and then flushes
 * any pending CurrentText through EmitRange, which adds a scaled, font-checked segment to Options.
 * ApplyPageSize finds the picture for the current section and adds its image stream. Image streams
 * are cached by index in the Hashtable passed to the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

internal partial class SheetImageRenderer
{
    /// <summary>
    /// The handler fields are set only in the constructor; ActiveHandler starts as
    /// ContentHandlerField and is the one ResolveReference calls.
    /// </summary>
    public NameResolver ContentHandlerField;
    public NameResolver CellHandlerField;
    public NameResolver ShapeHandlerField;
    public NameResolver ChartHandlerField;
    public NameResolver PictureHandlerField;
    public NameResolver TextHandlerField;
    public NameResolver ActiveHandler;
    /// <summary>
    /// Text gathered but not yet emitted; EmitRange hands it to a segment and resets it to empty.
    /// </summary>
    public string CurrentText;
    /// <summary>
    /// Current font state: ParseEntry changes it, and EmitRange copies it into each new segment.
    /// </summary>
    public FontInfo2 Writer;
    public Worksheet2 Context;
    public int FirstIndex;
    public int LastIndex;
    public float PageWidth;
    public float PageHeight;
    public float IndentWidth;
    public PageSectionStack Options;
    private Hashtable imageCache;
    private PageSetup2 pageSetup;
    /// <summary>
    /// Taken from Options.Dimensions: index 0 scales widths, and index 1 scales heights and font
    /// sizes.
    /// </summary>
    public double[] Scale;

    public SheetImageRenderer(PageSectionStack options, Worksheet2 context, Hashtable images, int firstIndex, int lastIndex)
    {
        ContentHandlerField = new LineEndingParser(this);
        CellHandlerField = new PathTokenParser(this);
        ShapeHandlerField = new NameSegmentParser(this);
        ChartHandlerField = new PrefixSkipParser(this);
        TextHandlerField = new DateTokenParser(this);
        PictureHandlerField = new ColorTokenParser(this);
        Context = context;
        // Writer starts as a copy of the document's default font, so a section with no font entry
        // uses that font.
        Writer = new FontInfo2(context.Records(), null);
        Writer.CopyFrom(Context.Document().PageLayout.amjl());
        ActiveHandler = ContentHandlerField;
        imageCache = images;
        Options = options;
        FirstIndex = firstIndex;
        LastIndex = lastIndex;
        Scale = Options.Dimensions;
        pageSetup = Context.ActiveCell();
        CurrentText = "";

        double width, height;
        ColorConverter2.GetPaperSize(context.ActiveCell(), out width, out height);
        // The paper size is multiplied by 72, so a width of 8.5 becomes 612.
        PageWidth = (float)width * 72f;
        PageHeight = (float)height * 72f;

        ItemKind kind = Options.Alignment;
        // IndentWidth is set only for Center, Left and Right, to 80% of the page width (612 gives
        // 489.6); for any other alignment it stays 0.
        if (kind == ItemKind.Center || kind == ItemKind.Left || kind == ItemKind.Right)
        {
            IndentWidth = PageWidth * 0.8f;
        }

        // For chart sheets the page setup comes from the first child rather than from ActiveCell.
        if (Context.PrintMode() == BoundSheetType.Chart)
        {
            pageSetup = Context.Children()[0].PageSetup;
        }

        ResetState();
    }

    /// <summary>
    /// Reads an entry of the form "name,style words". With no comma the whole entry becomes the
    /// font name and the bold and italic flags are left as they are.
    /// </summary>
    public void ParseEntry(string entry)
    {
        int commaIndex = entry.IndexOf(',');
        if (commaIndex == -1)
        {
            Writer.SetFontName(entry);
            return;
        }

        Writer.SetFontName(entry.Substring(0, commaIndex));
        // A name that starts with this keyword is replaced by the document's default font name.
        if (Writer.FontName().StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8)))
        {
            Writer.SetFontName(Context.Document().PageLayout.amjl().FontName());
        }

        entry = entry.Substring(commaIndex + 1);
        // Words are split on single spaces, and any word not found in the keyword table is
        // skipped.
        string[] words = entry.Split(new char[] { ' ' });
        for (int i = 0; i < words.Length; i++)
        {
            string word = words[i];
            if (word == null)
            {
                continue;
            }

            // The table is built once, on first use, and kept in the static LookupTables, so later
            // calls reuse it. It maps seven keywords to the codes 0 to 6, and Dictionary.Add
            // throws if two keys are equal.
            if (LookupTables.LookupTable103 == null)
            {
                Dictionary<string, int> keywords = new Dictionary<string, int>(7);
                keywords.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8), 0);
                keywords.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8), 1);
                keywords.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8), 2);
                keywords.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8), 3);
                keywords.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8), 4);
                keywords.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8), 5);
                keywords.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.GetString("", 8), 6);
                LookupTables.LookupTable103 = keywords;
            }

            int style;
            if (!LookupTables.LookupTable103.TryGetValue(word, out style))
            {
                continue;
            }

            // Codes 0 and 1 set bold, 2 and 3 set italic, 4 sets both, and 5 and 6 clear both.
            // Words apply in order, so bold followed by a code 5 word ends up plain.
            switch (style)
            {
                case 0:
                case 1:
                    Writer.SetIsBold(true);
                    break;
                case 2:
                case 3:
                    Writer.SetIsItalic(true);
                    break;
                case 4:
                    Writer.SetIsBold(true);
                    Writer.SetIsItalic(true);
                    break;
                case 5:
                case 6:
                    Writer.SetIsItalic(false);
                    Writer.SetIsBold(false);
                    break;
            }
        }
    }

    /// <summary>
    /// The loop stops when the text is used up or a handler returns anything but Continue. If a
    /// handler throws, the last result is returned and pending CurrentText is not emitted.
    /// </summary>
    public ParseResult ResolveReference(ref string text)
    {
        ParseResult result = ParseResult.Continue;
        try
        {
            while (text.Length > 0 && result == ParseResult.Continue)
            {
                result = ActiveHandler.ResolveName(ref text);
            }
        }
        catch
        {
            return result;
        }

        if (CurrentText.Length > 0)
        {
            EmitRange();
        }
        return result;
    }

    public void ResetState()
    {
    }

    public void FlushOptions()
    {
        Options.InitializeBlocks();
    }

    /// <summary>
    /// Uses PartCount() - 1 as the image index; the size is the picture's width and height in
    /// points, scaled by Scale[0] and Scale[1].
    /// </summary>
    public void ApplyPageSize()
    {
        PictureShape picture = FindHeaderPicture();
        Options.AddImage(GetImageStream(picture.PartCount() - 1),
            new SizeF((float)(picture.GetWidthPoints() * Scale[0]), (float)(picture.GetHeightPoints() * Scale[1])));
    }

    public void EmitRange()
    {
        Segment2 segment = new Segment2();
        segment.Token = new FontInfo2(Context.Records(), null);
        segment.Token.CopyFrom(Writer);
        // The font size is scaled by Scale[1] and rounded half up, with a floor of 1: size 10 at
        // 0.75 gives 7.5 + 0.5, which becomes 8, and size 1 at 0.3 gives 0, which is raised to 1.
        segment.Token.SetIntegerSize(Math.Max(1, (int)(segment.Token.IntegerSize() * Scale[1] + 0.5)));
        segment.Text = CurrentText;

        // When the font cannot show the text, it falls back first to the document default font,
        // then to a non-empty fallbackFontName from the save options, and last to
        // DefaultLabels.PrimaryLabel.
        if (!XlsWorkbookLoader.IsMatchingFont(segment.Token.FontName(), segment.Token.ToFontStyle(), segment.Text))
        {
            FontInfo2 defaultFont = Context.Document().PageLayout.amjl();
            if (XlsWorkbookLoader.IsMatchingFont(defaultFont.FontName(), segment.Token.ToFontStyle(), segment.Text))
            {
                segment.Token.SetFontName(defaultFont.FontName());
            }
            else if (Context.Document().SaveOptions().fallbackFontName != null && Context.Document().SaveOptions().fallbackFontName.Length > 0)
            {
                segment.Token.SetFontName(Context.Document().SaveOptions().fallbackFontName);
            }
            else
            {
                segment.Token.SetFontName(DefaultLabels.PrimaryLabel);
            }
        }

        Options.AddCell(segment);
        CurrentText = "";
    }

    private MemoryStream GetImageStream(int index)
    {
        // A cached stream is rewound and returned as is. Out-of-range indexes and records with no
        // bytes return a new empty stream, which is not cached.
        if (imageCache[index] != null)
        {
            MemoryStream cached = (MemoryStream)imageCache[index];
            cached.Seek(0L, SeekOrigin.Begin);
            return cached;
        }

        if (index >= pageSetup.HeaderFooterShapes.Chunks.EnsureStore().Count)
        {
            return new MemoryStream();
        }

        ImageData imageData = RecordList.CreateItemRecord(pageSetup.HeaderFooterShapes.Chunks.EnsureStore()[index]);
        MemoryStream stream = new MemoryStream();
        if (imageData.GetImageBytes() == null)
        {
            return new MemoryStream();
        }

        stream.Write(imageData.GetImageBytes(), 0, imageData.GetImageBytes().Length);
        stream.Seek(0L, SeekOrigin.Begin);
        Image image = Image.FromStream(stream);

        if (pageSetup.HeaderFooterShapes.Count > index)
        {
            CellStyle7 crop = pageSetup.HeaderFooterShapes[index].Handle();
            // The four values are crop fractions of the image. With a width of 200, a left crop of
            // 0.1 and a right crop of 0.2, x is 20 and the kept width is 140.
            double cropLeft = crop.Bottom();
            double cropRight = crop.Hanging();
            double cropTop = crop.Leading();
            double cropBottom = crop.Trailing();

            if (cropLeft > 0d || cropRight > 0d || cropTop > 0d || cropBottom > 0d)
            {
                float x = (float)(image.Size.Width * cropLeft);
                float y = (float)(image.Size.Height * cropTop);
                float width = (float)(image.Size.Width * (1d - cropLeft - cropRight));
                float height = (float)(image.Size.Height * (1d - cropTop - cropBottom));
                int sourceX = 0;
                if (cropLeft > 0d)
                {
                    sourceX = Convert.ToInt32(image.Size.Width * cropLeft);
                }
                int sourceY = Convert.ToInt32(image.Size.Height * cropTop);

                // The target rectangle is widened by half a pixel on each side, and the translate
                // by -x, -y moves the kept region to the bitmap's origin.
                RectangleF target = new RectangleF(x - 0.5f, y - 0.5f, width + 1f, height + 1f);
                Bitmap cropped = new Bitmap((int)width, (int)height, PixelFormat.Format24bppRgb);
                Graphics graphics = Graphics.FromImage(cropped);
                graphics.TranslateTransform(-x, -y);
                graphics.DrawImage(image, target, new Rectangle(sourceX, sourceY, (int)(width + 1f), (int)(height + 1f)), GraphicsUnit.Pixel);
                image = cropped;
            }
        }

        // An uncropped metafile is returned as the stream of its original bytes and is not stored
        // in imageCache.
        if (image is Metafile)
        {
            return stream;
        }

        stream = new MemoryStream();
        // Images smaller than 8 pixels on either side are saved as BMP; larger ones are put on a
        // white background and saved as JPEG at quality 90. Both are cached.
        if (image.Width < 8 || image.Height < 8)
        {
            ImageHelper.SaveAsBmp(image, stream);
        }
        else
        {
            image = ImageHelper.WhiteBackground(image);
            ImageHelper.SaveJpeg(image, stream, 90L);
            stream.Seek(0L, SeekOrigin.Begin);
        }

        imageCache[index] = stream;
        stream.Seek(0L, SeekOrigin.Begin);
        return stream;
    }

    /// <summary>
    /// Maps the alignment to a section (Left 0, Center 1, Right 2, any other 0) and treats a
    /// non-zero VerticalAlignment as the header. It reloads pageSetup from ActiveCell, replacing
    /// the chart child's setup chosen in the constructor. It returns null when there are no shapes,
    /// no image index or no shape at that index.
    /// </summary>
    private PictureShape FindHeaderPicture()
    {
        PictureShape picture = null;
        pageSetup = Context.ActiveCell();
        ShapeCollection shapes = pageSetup.GetExistingHeaderFooterShapes();
        int section = 0;
        ItemKind kind = Options.Alignment;
        if (kind == ItemKind.Center)
        {
            section = 1;
        }
        else if (kind == ItemKind.Left)
        {
            section = 0;
        }
        else if (kind == ItemKind.Right)
        {
            section = 2;
        }

        bool isHeader = Options.VerticalAlignment != 0;
        if (shapes == null)
        {
            return picture;
        }

        int shapeIndex = pageSetup.FindImageIndex(isHeader, section);
        if (shapeIndex < 0)
        {
            return null;
        }

        DrawingObject shape = shapes[shapeIndex];
        if (shape == null)
        {
            return picture;
        }

        picture = (PictureShape)(object)shape;
        return picture;
    }
}
