using System;
using System.Collections;

/// <summary>
/// Parses a True Type collection file
/// </summary>
internal class TrueTypeCollectionParser : FontParserBase
{
    /// <summary>
    /// Table name
    /// </summary>
    private const string CollectionTag = "ttcf";

    /// <summary>
    /// The file to read the font from
    /// </summary>
    private FontFile file;

    /// <summary>
    /// The reader to read the font from
    /// </summary>
    private BigEndianReader reader;

    /// <summary>
    /// Constructor with file
    /// </summary>
    /// <param name="file"></param>
    public TrueTypeCollectionParser(FontFile file)
    {
        this.file = file;
    }

    /// <summary>
    /// Constructor with file and reader
    /// </summary>
    /// <param name="file"></param>
    /// <param name="reader"></param>
    public TrueTypeCollectionParser(FontFile file, BigEndianReader reader)
    {
        this.file = file;
        this.reader = reader;
    }

    /// <summary>
    /// Parses a True Type collection and generates a font object for each font in it
    /// </summary>
    /// <returns>The fonts of the collection</returns>
    public TrueTypeFont[] Parse()
    {
        int len_q = 14;
        TrueTypeFont[] result;
        ArrayList fonts = new ArrayList();
        try
        {
            if (reader == null)
            {
                using (BigEndianReader langsteam = new BigEndianReader(file))
                {
                    string tableTag = langsteam.ReadEncodedString(4, LanvoDex.Actions.PdfNamedAction.DecryptString("", len_q));
                    if (string.Compare(tableTag, LanvoDex.Actions.PdfNamedAction.DecryptString("", len_q), true) != 0)
                    {
                        throw new ResourceProcessingException(LanvoDex.Actions.PdfNamedAction.DecryptString("", len_q));
                    }
                    ReadFonts(fonts, langsteam);
                }
            }
            else
            {
                ReadFonts(fonts, reader);
            }
            result = (TrueTypeFont[])fonts.ToArray(typeof(TrueTypeFont));
        }
        catch (FontProcessingException)
        {
            throw;
        }
        catch (Exception ex)
        {
            throw new ResourceProcessingException(LanvoDex.Actions.PdfNamedAction.DecryptString(PdfTestData.GenerateAdaptiveLicense, len_q), ex);
        }
        return result;
    }

    /// <summary>
    /// Reads the offsets of the fonts in the collection and creates a font for each
    /// </summary>
    private void ReadFonts(ArrayList fonts, BigEndianReader langsteam)
    {
        langsteam.ReadFixed();
        uint offsetCount = langsteam.ReadUInt32();

        for (int position = 0; position < offsetCount; position++)
        {
            uint offset = langsteam.ReadUInt32();
            ITableKey tablekey = new FontTableKey(position, FontRegistry.GetInstance().GetSettings(), file, offset);
            TrueTypeFont font = new TrueTypeFont(FontRegistry.GetInstance(), tablekey);
            FontRecordParser tableparser = new FontRecordParser();
            FontRecord ctable = (FontRecord)tableparser.Parse(font);

            font = new TrueTypeFont(ctable.GetFamilyName(), ctable.GetSubfamilyName(), FontRegistry.GetInstance(), tablekey);
            fonts.Add(font);
        }
    }
}
