/*
 * Turns a run's character formatting into one element of attributes, written through the context's
 * document writer. CollectAttributes resets a property bag and walks the effective attribute
 * collection. When a revision was stored under key 10010, it walks that revision's attributes as
 * well. Each known key is mapped to a string slot, and Index counts the entries that matter.
 * WriteStyleAttributes then opens one element, writes the slots in a fixed order, adds fonts built
 * from three slots to the font table, and closes the element. Both steps share the bag, so
 * collecting must happen before writing.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;

/// <summary>
/// Holds the bag from the most recent collection between the collect step and the write step. One
/// instance should therefore not interleave two runs.
/// </summary>
internal class RunFormatWriter
{
    /// <summary>
    /// Source of the writer, the document (for settings and new formats) and the font table used
    /// while writing.
    /// </summary>
    private readonly DocumentContext2 _context;

    /// <summary>
    /// Replaced on every CollectAttributes call and null before the first one. WriteStyleAttributes
    /// reads whatever the last collection left here.
    /// </summary>
    private PropertyBag2 _properties;

    internal RunFormatWriter(DocumentContext2 context)
    {
        _context = context;
    }

    /// <summary>
    /// Run path: forStyle is false, so the Checksum slot is written and no Encoding entry is
    /// counted.
    /// </summary>
    internal void WriteRun(IRunAttrSource runAttrSrc, CharacterFormat defValue)
    {
        WriteRunAttributes(runAttrSrc, defValue, false);
    }

    /// <summary>
    /// Writes nothing when Index is zero, meaning no recognised key had a non-null value and no
    /// extra counter fired. With forStyle true, ReadAttributes always adds one to Index, so a style
    /// always gets an element.
    /// </summary>
    internal void WriteRunAttributes(IRunAttrSource runAttrSrc, CharacterFormat defValue, bool forStyle)
    {
        CollectAttributes(runAttrSrc, defValue, forStyle);
        if (_properties.Index > 0)
        {
            WriteStyleAttributes(forStyle);
        }
    }

    /// <summary>
    /// Precondition: a collection must already have filled _properties. The attribute order is
    /// fixed and does not depend on which keys were present. Each slot is passed to the writer as
    /// it stands, even when it was never set.
    /// </summary>
    internal void WriteStyleAttributes(bool forStyle)
    {
        DocumentWriter writer = _context.GetWriter();
        writer.WriteStartElement(BookmarkStart.GetString("", 9));
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Theme);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Generator);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Platform);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Region);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.DocumentId);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Locale);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Language);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.ContentStatus);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Version);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.HyperlinksChanged);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.HyperlinkBase);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.SharedDocument);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.LinksChanged);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.ScaleCrop);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.HeadingPairs);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.TitlesOfParts);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Bytes);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Title);
        // Title, Author and Subject hold raw strings from keys 230, 235 and 270. Each non-null one
        // is also turned into a FontInfo for the document and added to the context's font table.
        if (_properties.Title != null)
        {
            FontInfo titleFont = new FontInfo((IDocument)_context.GetDocument(), _properties.Title);
            _context.GetFontTable().AddFont(titleFont);
        }
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Keywords);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Author);
        if (_properties.Author != null)
        {
            FontInfo authorFont = new FontInfo((IDocument)_context.GetDocument(), _properties.Author);
            _context.GetFontTable().AddFont(authorFont);
        }
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Category);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Subject);
        if (_properties.Subject != null)
        {
            FontInfo subjectFont = new FontInfo((IDocument)_context.GetDocument(), _properties.Subject);
            _context.GetFontTable().AddFont(subjectFont);
        }
        // When key 350 did not supply Comments, the Keywords slot (key 190) is written again at
        // this position instead.
        if (_properties.Comments != null)
        {
            writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Comments);
        }
        else
        {
            writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Keywords);
        }
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Company);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Manager);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Template);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.ModifiedText);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.PrintedText);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.EditMinutes);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Slides);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Notes);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.HiddenSlides);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.MultimediaClips);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Extra);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Footer);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Header);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Pages);
        // Pages is set only by the underline key 140. Without an underline, the Words, Lines,
        // Characters and Paragraphs group is skipped entirely.
        if (_properties.Pages != BookmarkStart.GetString("", 9) && _properties.Pages != null)
        {
            writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Words);
            writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Lines);
            writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Characters);
            // Paragraphs comes from the colour under key 450 and Bytes from the colour under key
            // 160. Paragraphs is written only when it is set and differs from Bytes; otherwise a
            // fixed string takes its place.
            if (_properties.Bytes != _properties.Paragraphs && _properties.Paragraphs != null)
            {
                writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Paragraphs);
            }
            else
            {
                writer.WriteAttribute(BookmarkStart.GetString("", 9), BookmarkStart.GetString("", 9));
            }
        }
        // The run path writes Checksum, which only paragraph property 1410 sets. The style path
        // writes a boolean only when the document's compatibility flag is on; otherwise it writes
        // nothing here.
        if (!forStyle)
        {
            writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Checksum);
        }
        else if (_context.GetDocument().Settings.CompatibilityFlag)
        {
            writer.WriteBooleanAttribute(BookmarkStart.GetString("", 9), _context.GetDocument().Settings.CompatibilityFlag);
        }
        // Signature and Custom are non-null only when paragraph property 1410 was true.
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Signature);
        writer.WriteAttribute(BookmarkStart.GetString("", 9), _properties.Custom);
        writer.WriteEndElement(BookmarkStart.GetString("", 9));
    }

    /// <summary>
    /// Runs the same collection as the run path without writing. It still replaces the bag, so a
    /// later WriteStyleAttributes(false) writes this result.
    /// </summary>
    internal bool HasRunAttributes(IRunAttrSource runAttrSrc, CharacterFormat defValue)
    {
        return CollectAttributes(runAttrSrc, defValue, false);
    }

    /// <summary>
    /// A fresh bag stops values from a previous run carrying over.
    /// </summary>
    private bool CollectAttributes(IRunAttrSource runAttrSrc, AttrCollection attrs, bool forStyle)
    {
        _properties = new PropertyBag2();
        ReadAttributes(runAttrSrc, attrs, forStyle);
        // The revision's attributes are read into the same bag, so its values overwrite matching
        // slots and Index adds up both passes. The steps after the loop also run again. For
        // example, with forStyle true and a revision present, Encoding adds 2 to Index rather than
        // 1.
        if (_properties.TableInfo != null)
        {
            ReadAttributes(runAttrSrc, (AttrCollection)_properties.TableInfo.GetAttributes(), forStyle);
        }
        return _properties.Index > 0;
    }

    /// <summary>
    /// Fills the shared bag from one attribute collection. The loop maps keys to slots, then
    /// paragraph, cell and style extras are added after it.
    /// </summary>
    private void ReadAttributes(IRunAttrSource runAttrSrc, AttrCollection attrs, bool forStyle)
    {
        // The paragraph reference is kept only for the property 1410 check after the loop.
        bool isParagraph = runAttrSrc is Paragraph;
        Paragraph paragraph = isParagraph ? (Paragraph)runAttrSrc : null;
        AttrCollection format = GetEffectiveFormat(runAttrSrc, attrs, forStyle);
        for (int i = 0; i < format.Count; i++)
        {
            int key = format.GetKeyAt(i);
            object value = format.GetValueAt(i);
            // Null values are skipped before counting, so they never raise Index.
            if (value == null)
            {
                continue;
            }
            // Counted up front. Branches that decide an entry does not matter undo the count.
            // Example: key 310 with TextEffect.None gives +1 then -1, a net 0, and the default
            // branch does the same for unknown keys.
            _properties.Index++;
            switch (key)
            {
                case 20:
                    _properties.ContentStatus = UnitConverter4.ToText((Color)value, false);
                    break;
                case 60:
                    // SelectValue returns its first string when the format reports the key and its
                    // second otherwise. Where the second is null, as in cases 80–120, the slot
                    // stays null when the key is absent. It receives null for format when format
                    // is not a CharacterFormat.
                    _properties.Slides = SelectValue(format as CharacterFormat, key, BookmarkStart.GetString("", 7), BookmarkStart.GetString("", 7));
                    break;
                case 70:
                    _properties.ScaleCrop = SelectValue(format as CharacterFormat, key, BookmarkStart.GetString("", 7), BookmarkStart.GetString("", 7));
                    break;
                case 80:
                    _properties.HyperlinkBase = SelectValue(format as CharacterFormat, key, BookmarkStart.GetString("", 7), null);
                    // Keys 80 and 300 share HyperlinkBase. Key 80 always assigns it, while key 300
                    // only fills it when it is still null.
                    if (_properties.HyperlinkBase == null)
                    {
                        _properties.HyperlinkBase = BookmarkStart.GetString("", 7);
                    }
                    break;
                case 90:
                    _properties.Language = SelectValue(format as CharacterFormat, key, BookmarkStart.GetString("", 7), null);
                    break;
                case 100:
                    _properties.DocumentId = SelectValue(format as CharacterFormat, key, BookmarkStart.GetString("", 7), null);
                    break;
                case 110:
                    _properties.LinksChanged = SelectValue(format as CharacterFormat, key, BookmarkStart.GetString("", 7), null);
                    break;
                case 120:
                    _properties.SharedDocument = SelectValue(format as CharacterFormat, key, BookmarkStart.GetString("", 7), null);
                    break;
                case 130:
                    _properties.Region = SelectValue(format as CharacterFormat, key, BookmarkStart.GetString("", 7), BookmarkStart.GetString("", 7));
                    break;
                case 140:
                    {
                        // One underline value fills two slots at once: a label in Pages and a text
                        // form in Lines.
                        UnderlineStyle underline = (UnderlineStyle)value;
                        _properties.Pages = CharacterCodes.UnderlineStyleToLabel(underline);
                        _properties.Lines = CharacterCodes.UnderlineStyleToText(underline);
                        // Words is set only for Double and WavyDouble, and Characters only for the
                        // Words style. These slots feed the group that WriteStyleAttributes writes
                        // only when Pages is set.
                        if (underline == UnderlineStyle.Double || underline == UnderlineStyle.WavyDouble)
                        {
                            _properties.Words = BookmarkStart.GetString("", 7);
                        }
                        if (underline == UnderlineStyle.Words)
                        {
                            _properties.Characters = BookmarkStart.GetString("", 7);
                        }
                        break;
                    }
                case 150:
                    _properties.Theme = UnitConverter4.ToPercentText(value);
                    break;
                case 160:
                    // An empty colour leaves Bytes null but still counts toward Index.
                    if ((Color)value != Color.Empty)
                    {
                        _properties.Bytes = UnitConverter4.ToText((Color)value);
                    }
                    break;
                case 170:
                    // Keys 170 and 180 both assign Locale, so whichever comes later in the
                    // collection wins. Keys 200 and 210 share Version the same way.
                    _properties.Locale = SelectValue(format as CharacterFormat, key, BookmarkStart.GetString("", 7), null);
                    break;
                case 180:
                    _properties.Locale = SelectValue(format as CharacterFormat, key, BookmarkStart.GetString("", 7), null);
                    break;
                case 190:
                    _properties.Keywords = UnitConverter4.ToText(value);
                    break;
                case 200:
                    // Requires format to be a CharacterFormat, since the cast to read FontSize
                    // fails otherwise. Case 350 has the same requirement.
                    _properties.Version = UnitConverter4.ToText(value, (object)((CharacterFormat)format).FontSize);
                    break;
                case 210:
                    _properties.Version = CharacterCodes.SubSuperScriptToName((SubSuperScript)value);
                    break;
                case 220:
                    _properties.Footer = BookmarkStart.GetString("", 7);
                    if ((float)value == 0f)
                    {
                        _properties.Footer = BookmarkStart.GetString("", 7);
                    }
                    break;
                case 230:
                    _properties.Title = (string)value;
                    break;
                case 235:
                    _properties.Author = (string)value;
                    break;
                case 250:
                    _properties.HiddenSlides = SelectValue(format as CharacterFormat, key, BookmarkStart.GetString("", 7), BookmarkStart.GetString("", 7));
                    break;
                case 260:
                    _properties.TitlesOfParts = SelectValue(format as CharacterFormat, key, BookmarkStart.GetString("", 7), BookmarkStart.GetString("", 7));
                    break;
                case 270:
                    _properties.Subject = (string)value;
                    break;
                case 290:
                    // The short value is formatted into a pattern string; a boxed value of another
                    // type fails this cast.
                    _properties.Generator = string.Format(BookmarkStart.GetString("", 7), (object)(short)value);
                    break;
                case 300:
                    _properties.HyperlinksChanged = SelectValue(format as CharacterFormat, key, BookmarkStart.GetString("", 7), null);
                    if (_properties.HyperlinkBase == null)
                    {
                        _properties.HyperlinkBase = BookmarkStart.GetString("", 7);
                    }
                    break;
                case 310:
                    if ((TextEffect)value != TextEffect.None)
                    {
                        _properties.Platform = BookmarkStart.GetString("", 7);
                    }
                    else
                    {
                        _properties.Index--;
                    }
                    break;
                case 340:
                    // The value is converted through its text, so int.Parse throws FormatException
                    // when that text is not an integer. When the locale result equals the given
                    // string, the entry is not counted.
                    _properties.CreatedText = CharacterCodes.LcidToLocale(int.Parse(value.ToString()));
                    if (_properties.CreatedText == BookmarkStart.GetString("", 7))
                    {
                        _properties.Index--;
                    }
                    break;
                case 350:
                    // Category comes from the format's FontSize, not from this key's value.
                    // Comments comes from the value.
                    _properties.Category = UnitConverter4.ToText((object)((CharacterFormat)format).FontSize);
                    _properties.Comments = UnitConverter4.ToText(value);
                    break;
                case 370:
                    _properties.ContentStatus = UnitConverter4.ToText((TabInfo)value);
                    break;
                case 380:
                    // Keys 380, 390 and 340 are turned into locale text in LastAuthor, Revision
                    // and CreatedText. These are not written directly; they are split into
                    // language and country after the loop.
                    _properties.LastAuthor = CharacterCodes.LcidToLocale((int)(short)value);
                    if (_properties.LastAuthor == BookmarkStart.GetString("", 7))
                    {
                        _properties.Index--;
                    }
                    break;
                case 390:
                    _properties.Revision = CharacterCodes.LcidToLocale((int)(short)value);
                    if (_properties.Revision == BookmarkStart.GetString("", 7))
                    {
                        _properties.Index--;
                    }
                    break;
                case 450:
                    _properties.Paragraphs = UnitConverter4.ToText((Color)value, false);
                    break;
                case 770:
                    _properties.Header = RowKindToText((RowKind)value);
                    break;
                case 780:
                    {
                        CharacterFlags flags = (CharacterFlags)value;
                        if (flags.HasPrimaryFlag())
                        {
                            _properties.Extra = BookmarkStart.GetString("", 7);
                        }
                        if (flags.HasSecondaryFlag())
                        {
                            _properties.MultimediaClips = BookmarkStart.GetString("", 7);
                        }
                        break;
                    }
                case 10010:
                    // Stored so that CollectAttributes can make a second pass over this revision's
                    // attributes. It counts as an entry here.
                    _properties.TableInfo = (FormatRevision2)value;
                    break;
                default:
                    _properties.Index--;
                    break;
            }
        }

        // Recomputed at the end of every pass from the three locale slots. After a second pass,
        // these reflect locales from either pass, with later values winning.
        _properties.Company = CharacterCodes.GetLanguage(_properties.LastAuthor);
        _properties.ModifiedText = CharacterCodes.GetCountry(_properties.LastAuthor);
        _properties.Manager = CharacterCodes.GetLanguage(_properties.Revision);
        _properties.PrintedText = CharacterCodes.GetCountry(_properties.Revision);
        _properties.Template = CharacterCodes.GetLanguage(_properties.CreatedText);
        _properties.EditMinutes = CharacterCodes.GetCountry(_properties.CreatedText);

        // For a non-paragraph object whose parent paragraph sits in a table cell, cell property
        // 3050 replaces MultimediaClips, which key 780 may have set. It adds one to Index when the
        // mapping yields a name.
        if (!isParagraph && runAttrSrc is DocumentObject)
        {
            DocumentObject docObject = (DocumentObject)runAttrSrc;
            if (docObject.ParentObject is Paragraph)
            {
                Paragraph owner = (Paragraph)docObject.ParentObject;
                object orientation = null;
                if (owner.IsInCell)
                {
                    // The paragraph is in a cell here, so its owning text body is cast to
                    // TableCell to read the cell's format.
                    orientation = ((TableCell)owner.OwnerTextBody).CellFormat.GetPropertyValue(3050);
                }
                if (orientation != null)
                {
                    _properties.MultimediaClips = CharacterCodes.OrientationToName((WelriTec.Fields.Shape.TextOrientation)orientation);
                    if (_properties.MultimediaClips != null)
                    {
                        _properties.Index++;
                    }
                }
            }
        }

        // Paragraph property 1410: true fills Checksum, Signature and Custom, while false fills
        // only Checksum. Either way Index goes up by one; when the property is absent, nothing
        // happens.
        if (paragraph != null)
        {
            object paraValue = paragraph.Format.GetPropertyValue(1410);
            if (paraValue != null)
            {
                if ((bool)paraValue)
                {
                    _properties.Checksum = BookmarkStart.GetString("", 7);
                    _properties.Signature = BookmarkStart.GetString("", 7);
                    _properties.Custom = BookmarkStart.GetString("", 7);
                    _properties.Index++;
                }
                else
                {
                    _properties.Checksum = BookmarkStart.GetString("", 7);
                    _properties.Index++;
                }
            }
        }

        // Always counted on the style path, which guarantees that WriteRunAttributes writes an
        // element for every style.
        if (forStyle)
        {
            _properties.Encoding = BookmarkStart.GetString("", 7);
            _properties.Index++;
        }
    }

    /// <summary>
    /// Chooses the collection to iterate. When the context asks for a separate format, a fresh
    /// CharacterFormat is built for the document, then attrs are copied onto it. Otherwise attrs is
    /// used directly.
    /// </summary>
    private AttrCollection GetEffectiveFormat(IRunAttrSource runAttrSrc, AttrCollection attrs, bool forStyle)
    {
        AttrCollection format = attrs;
        if (DocumentContext2.UseSeparateFormat(runAttrSrc, forStyle))
        {
            format = new CharacterFormat((IDocument)_context.GetDocument());
            // Iterates backwards so that RemoveAt does not shift the entries still to be visited.
            for (int i = format.Count - 1; i >= 0; i--)
            {
                // Dropping these keys from the fresh format means only attrs can supply the font
                // strings and locale values.
                if (IsExcludedKey(format.GetKeyAt(i)))
                {
                    format.RemoveAt(i);
                }
            }
            attrs.CopyTo(format);
        }
        return format;
    }

    /// <summary>
    /// Covers the string keys 230, 235 and 270, the locale keys 340, 380 and 390, and key 240.
    /// </summary>
    private static bool IsExcludedKey(int key)
    {
        return key == 230
            || key == 235
            || key == 240
            || key == 270
            || key == 380
            || key == 390
            || key == 340;
    }

    /// <summary>
    /// Casts key to short before the lookup. It reports only whether the key is present, never its
    /// value.
    /// </summary>
    public string SelectValue(CharacterFormat format, int key, string setValue, string unsetValue)
    {
        if (!format.HasKey((short)key))
        {
            return unsetValue;
        }
        return setValue;
    }

    /// <summary>
    /// Produces the Header slot for key 770. The four named RowKind values each have a case, and
    /// any other value falls through to the final return.
    /// </summary>
    private string RowKindToText(RowKind kind)
    {
        switch (kind)
        {
            case RowKind.Top:
                return BookmarkStart.GetString("", 14);
            case RowKind.Center:
                return BookmarkStart.GetString("", 14);
            case RowKind.Bottom:
                return BookmarkStart.GetString("", 14);
            case RowKind.Justify:
                return BookmarkStart.GetString("", 14);
        }
        return BookmarkStart.GetString("", 14);
    }
}
