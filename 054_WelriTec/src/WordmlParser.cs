/*
 * One part of a partial WordprocessingML reader. It reads a styles stream whose root must be a
 * styles element, sends docDefaults, latentStyles and style children to their readers, and then
 * resolves base styles, style links and list styles. It also reads VML pictures from a shape and
 * its imagedata child into DocPicture objects keyed by id. It maps list pattern tokens to
 * ListPatternType values and sets a list style's type from its levels. Stream readers push the "w"
 * namespace before reading and pop it when done, and they share the reader field, document and
 * baseStyleNames.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using Spire.Layouting;

/// <summary>
/// Represents the Word Processing ML reader.
/// </summary>
internal partial class WordmlParser : IDisposable
{
	#region Methods

    /// <summary>
    /// Maps a fixed set of pattern tokens to ListPatternType values by exact, case-sensitive match.
    /// A null or unrecognized token falls back to Bullet, so this method never throws on bad input.
    /// </summary>
    ListPatternType ParseListPattern(string val)
    {
        if(val==null)
        {
            return ListPatternType.Bullet;
        }
        switch (val)
        {
            case "<listPattern0>":
                return ListPatternType.None;
            case "<listPattern1>":
                return ListPatternType.Arabic;
            case "<listPattern2>":
                return ListPatternType.UpRoman;
            case "<listPattern3>":
                return ListPatternType.LowRoman;
            case "<listPattern4>":
                return ListPatternType.UpLetter;
            case "<listPattern5>":
                return ListPatternType.LowLetter;
            case "<listPattern6>":
                return ListPatternType.Ordinal;
            case "<listPattern7>":
                return ListPatternType.OrdinalText;
            case "<listPattern8>":
                return ListPatternType.LeadingZero;
            case "<listPattern9>":
                return ListPatternType.CardinalText;
            case "<listPattern10>":
                return ListPatternType.AiueoFullWidth;
            case "<listPattern11>":
                return ListPatternType.Special;
            case "<listPattern12>":
                return ListPatternType.ChineseLegalSimplified;
            case "<listPattern13>":
                return ListPatternType.ChineseCountingThousand;
            case "<listPattern14>":
                return ListPatternType.IdeographTraditional;
            case "<listPattern15>":
                return ListPatternType.IdeographZodiac;
            case "<listPattern16>":
                return ListPatternType.IdeographZodiacTraditional;
            case "<listPattern17>":
                return ListPatternType.TaiwaneseCounting;
            case "<listPattern18>":
                return ListPatternType.IdeographLegalTraditional;
            case "<listPattern19>":
                return ListPatternType.TaiwaneseCountingThousand;
            case "<listPattern20>":
                return ListPatternType.TaiwaneseDigital;
            case "<listPattern21>":
                return ListPatternType.ChineseCounting;
            case "<listPattern22>":
                return ListPatternType.JapaneseCounting;
            case "<listPattern23>":
                return ListPatternType.JapaneseDigitalTenThousand;
            case "<listPattern24>":
                return ListPatternType.JapaneseLegal;
            case "<listPattern25>":
                return ListPatternType.DecimalEnclosedCircle;
            case "<listPattern26>":
                return ListPatternType.DecimalEnclosedCircleChinese;
            case "<listPattern27>":
                return ListPatternType.DecimalEnclosedFullstop;
            case "<listPattern28>":
                return ListPatternType.KoreanCounting;
            case "<listPattern29>":
                return ListPatternType.KoreanDigital;
            case "<listPattern30>":
                return ListPatternType.KoreanDigital2;
            case "<listPattern31>":
                return ListPatternType.KoreanLegal;
            case "<listPattern32>":
                return ListPatternType.Aiueo;
            case "<listPattern33>":
                return ListPatternType.Iroha;
            case "<listPattern34>":
                return ListPatternType.IdeographDigital;
            case "<listPattern35>":
                return ListPatternType.IrohaFullWidth;
            default:
                return ListPatternType.Bullet;
        }
    }

    /// <summary>
    /// Sets ListType from the levels: a style counts as Bulleted unless any level uses a non-Bullet
    /// pattern. For example, levels [Bullet, Arabic] give Numbered, an empty level list gives
    /// Bulleted, and a null Levels leaves ListType unchanged. A level with pattern None also counts
    /// as Numbered.
    /// </summary>
    private void ApplyListType(ListStyle listStyle)
    {
        if (listStyle.Levels == null)
            return;
        listStyle.ListType = ListType.Bulleted;
        foreach (ListLevel level in listStyle.Levels)
        {
            if (level.PatternType != ListPatternType.Bullet)
            {
                // One non-bullet level is enough to decide the type, so the scan stops here.
                listStyle.ListType = ListType.Numbered;
                break;
            }
        }
    }

    /// <summary>
    /// Gives the style a fresh GUID-based name on each call, so two list styles never share a
    /// generated name.
    /// </summary>
    private void GenerateListStyleName(ListStyle listStyle)
    {
        if ((listStyle.ListType) == ListType.Numbered)
        {
            listStyle.Name = "<guid>" + Guid.NewGuid().ToString();
        }
        else
        {
            listStyle.Name = "<guid>" + Guid.NewGuid().ToString();
        }
    }

    /// <summary>
    /// Reads the picture id from the current element, then moves to a v:shape and takes its style.
    /// It walks the shape's children until it reaches the element named shape again or end of file.
    /// Each imagedata child is loaded into a DocPicture and stored under the picture id.
    /// </summary>
    private void ReadPicture(XmlReader reader)
	{
		string picid = reader.GetAttribute("id", attributeNames["id"]);
		bool hasShape = MoveToElement(reader, "shape", "v");
		DocPicture pic = null;

        // With no shape there is nothing to load, so the picture is silently skipped.
        if (!hasShape)
            return;

        string style = ReadNameAttribute(reader);
        reader.Read();
        SkipWhitespaceNodes(reader);

        while (reader.LocalName != "shape" && !reader.EOF)
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                SkipWhitespaceNodes(reader);
                continue;
            }

            if (reader.LocalName == "imagedata")
            {
                string hex = ReadAttributeValue(reader);
                // An imagedata element without an id ends the whole read, and no picture is
                // registered.
                if (hex == null || hex.Length == 0)
                    return;

                pic = new DocPicture(document);
                LoadPictureImage(pic, hex, false, true);
                ApplyPictureSize(pic, style);

                // Only pictures with a non-empty id and a loaded image are registered. Otherwise
                // the method returns without adding anything.
                if (picid == string.Empty || pic.Image == null)
                    return;
                Pictures().Add(picid, pic);
            }

            reader.Read();
            SkipWhitespaceNodes(reader);
        }
    }

	/// <summary>
	/// Looks for "width:" and "height:" entries in a VML style string and applies each one to the
	/// picture through ParseLength. A null style leaves the picture's size unchanged.
	/// </summary>
	private void ApplyPictureSize(DocPicture pict, string style)
	{
        if (style == null) return;
		string[] datas;
        string size;

        style = style.Replace(";", string.Empty);
		datas = style.Split(';');

        for (int i = 0; i < datas.Length;i++)
        {
            size = datas[i];

            if (size.StartsWith("width:"))
            {
                size = size.Replace("width:", string.Empty);
                pict.Width = ParseLength(size);
                continue;
            }

            if (size.StartsWith("height:"))
            {
                size = size.Replace("height:", string.Empty);
                pict.Height = ParseLength(size);
                continue;
            }
        }
	}

	/// <summary>
	/// A value ending in "in" is treated as whole inches and converted to points. For example,
	/// "2in" parses to 2, which is then converted from inches to points. The inch number must be an
	/// integer, or int.Parse throws. Any other value has "pt" removed and is handed to
	/// ParseLength2.
	/// </summary>
	private float ParseLength(string val)
	{
        int inch;

        if (val.EndsWith("in"))
        {
            inch = int.Parse(val.Replace("in", string.Empty));
            return (float)(UnitsConvertor.GetInstance().ConvertUnits(inch, PrintUnits.Inch, PrintUnits.Point));
        }
        val = val.Replace("pt", string.Empty);
        return ParseLength2(val);
    }

    /// <summary>
    /// Requires the reader to be on an imagedata element, otherwise it throws. It returns the
    /// element's id attribute in the namespace held in attributeNames["id"], or null if there is
    /// none.
    /// </summary>
    private string ReadAttributeValue(XmlReader reader)
    {
		string hex;
        if (reader.LocalName != "imagedata")
        {
            throw new XmlException("imagedata");
        }
        hex = reader.GetAttribute("id", attributeNames["id"]);
		return hex;
	}

    /// <summary>
    /// Requires the reader to be on a shape element, otherwise it throws. It returns the shape's
    /// unqualified style attribute.
    /// </summary>
    private string ReadNameAttribute(XmlReader reader)
    {
		string style;

        if (reader.LocalName != "shape") throw new XmlException("shape");
        style = reader.GetAttribute("style");
		return style;
	}

    /// <summary>
    /// Rewinds the stream first, so the stream must be seekable. The new reader is kept in the
    /// reader field while the body is parsed.
    /// </summary>
    private void LoadFromStream3(Stream stream)
    {
        stream.Position = 0;
        reader = XmlReaderFactory.Create(stream);
        ReadDocumentBody(reader);
        reader.Close();
    }

    /// <summary>
    /// Reads only the docDefaults section of a styles stream, using its own reader. The namespace
    /// popped at the end is the "w" pushed here.
    /// </summary>
    private void ReadStyleStream(Stream stream)
    {
        stream.Position = 0;
        XmlReader styleReader = XmlReaderFactory.Create(stream);
        PushNamespace(styleReader, "w");
        if (MoveToElement(styleReader, "docDefaults", "w"))
            ReadDocumentDefaults(styleReader);
        styleReader.Close();
        PopNamespace();
    }

	/// <summary>
	/// Parses the styles root element and all of its children, then resolves the links between
	/// styles.
	/// </summary>
	void ReadDocumentBody(XmlReader reader)
	{
        if (reader == null)
            throw new ArgumentNullException("reader");

        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.LocalName != "styles")
            throw new XmlException("Unexpected element: " + reader.LocalName);

        // An empty styles element returns before any namespace is pushed, so nothing needs
        // popping.
        if (reader.IsEmptyElement)
            return;

        string rootName = reader.LocalName;
        PushNamespace(reader, "w");
        bool isRead = false;
        reader.Read();
        SkipWhitespaceNodes(reader);

        // The loop ends when the reader is back on an element named like the root, which is the
        // closing styles tag, or at end of file.
        while (reader.LocalName != rootName && !reader.EOF)
        {
            // isRead tells the loop whether a handler already moved the reader past its element.
            // Reading again after such a handler would skip the next sibling.
            isRead = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Skip();
                SkipWhitespaceNodes(reader);
                continue;
            }

            switch (reader.LocalName)
            {
                case "docDefaults":
                    ReadDocumentDefaults(reader);
                    break;
                case "latentStyles":
                    ReadLatentStyles(reader);
                    isRead = true;
                    break;
                case "style":
                    isRead = ReadStyle(reader);
                    break;
            }

            // Handlers that leave the reader on their element need one extra Read to move forward.
            if (!isRead)
                reader.Read();
            SkipWhitespaceNodes(reader);
        }

        // These steps run after the loop, once every style element has been read. PopNamespace
        // ends the push made before the loop.
        ApplyBaseStyles();
        LinkStyles();
        ApplyListStyles();
        PopNamespace();
	}

	/// <summary>
	/// baseStyleNames maps a style name to the name of its base style. Each style found in the
	/// document gets its base from StyleNameIds. For example, an entry Heading1 to Normal applies
	/// StyleNameIds()["Normal"] to Heading1.
	/// </summary>
	private void ApplyBaseStyles()
	{
        if (baseStyleNames == null)
            return;

        foreach (string styleid in baseStyleNames.Keys)
        {
            Style style = document.Styles.FindByName(styleid);
            if (style == null)
                continue;
            // A base name missing from StyleNameIds is skipped, so an unknown base leaves the
            // style as it is.
            if (!StyleNameIds().ContainsKey(baseStyleNames[styleid]))
                continue;
            style.ApplyBaseStyle(StyleNameIds()[baseStyleNames[styleid]]);
        }
	}

	#endregion
}
