/*
 * Turns a run's character formatting into one element of attributes written through an
 * AttributeBuilder obtained from the WriterContext. ApplyRunAttributes first calls
 * CollectAttributes, which replaces the shared RunState field and fills it by walking the format's
 * key/value pairs, then does a second pass over a revision format if one was found.
 * WriteProperties runs only when that collection counted at least one attribute, and reads the
 * state fields back in a fixed order, registering a StyleReference for each font name it writes.
 * Because state is a single field replaced on every collect, WriteProperties must follow the
 * CollectAttributes call for the same run with no other collect, including HasAppliedAttributes,
 * in between.
 */
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields.Shape;

class RunPropertiesWriter
{
    /// <summary>
    /// Supplies the attribute builder, the current document and the reference list that font names
    /// are added to.
    /// </summary>
    private readonly WriterContext context;
    /// <summary>
    /// Rebuilt by every CollectAttributes call; holds the formatted strings that WriteProperties
    /// emits plus AppliedCount, the counter that decides whether anything is written.
    /// </summary>
    private RunState state;

    internal RunPropertiesWriter(WriterContext writerContext)
    {
        context = writerContext;
    }

    /// <summary>
    /// Non-marker form of ApplyRunAttributes.
    /// </summary>
    internal void Apply(IRunAttrSource source, CharacterFormat format)
    {
        this.ApplyRunAttributes(source, format, false);
    }

    /// <summary>
    /// isMarker is passed to both collecting and writing: during collection it changes how
    /// PrepareAttributes is chosen and adds one to AppliedCount, so a marker run always has a
    /// non-zero count and always gets an element written.
    /// </summary>
    internal void ApplyRunAttributes(IRunAttrSource source, CharacterFormat format, bool isMarker)
    {
        this.CollectAttributes(source, format, isMarker);

        // A zero count means no value was recognized, or every recognized value was discounted
        // again, so no element is started at all.
        if (state.AppliedCount > 0)
        {
            this.WriteProperties(isMarker);
        }
    }

    /// <summary>
    /// Emits attributes in this fixed order from whatever the last collection left in state; it
    /// does not reset state itself, so calling it twice writes the same element twice.
    /// </summary>
    internal void WriteProperties(bool isMarker)
    {
        AttributeBuilder builder = context.CreateBuilder();
        builder.StartElement(WelriTec.BookmarkStart.b("", 19));
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.Value150);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.Value290);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.TextEffect);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.Toggle130);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.Toggle100);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.Caps);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.Toggle90);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.Background);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.VerticalPosition);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.DoubleStrike);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.Strike);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.Toggle120);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.Toggle110);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.Toggle70);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.ExtraB);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.Toggle260);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.TextColor);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.FontName);
        // Each written font name also adds a StyleReference built from the document to the
        // context's reference list; the same check follows the far-east and bidi names.
        if (state.FontName != null)
        {
            StyleReference fontReference = new StyleReference(context.GetDocument(), state.FontName);
            context.GetReferences().Add(fontReference);
        }
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.FontSize);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.FarEastFontName);
        if (state.FarEastFontName != null)
        {
            StyleReference farEastReference = new StyleReference(context.GetDocument(), state.FarEastFontName);
            context.GetReferences().Add(farEastReference);
        }
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.ComplexFontSize);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.BidiFontName);
        if (state.BidiFontName != null)
        {
            StyleReference bidiReference = new StyleReference(context.GetDocument(), state.BidiFontName);
            context.GetReferences().Add(bidiReference);
        }
        // When key 350 was never seen, BidiFontSize stays null and the general FontSize string is
        // written in its place, so the bidi size falls back to the western size.
        if (state.BidiFontSize != null)
        {
            builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.BidiFontSize);
        }
        else
        {
            builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.FontSize);
        }
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.WesternLanguage);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.FarEastLanguage);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.BidiLanguage);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.WesternCountry);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.FarEastCountry);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.BidiCountry);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.Toggle60);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.ExtraA);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.Toggle250);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.Orientation);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.CombineLayout);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.Spacing);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.Emphasis);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.Underline);
        // The underline detail attributes are written only when an Underline value exists and
        // differs from this particular string; otherwise UnderlineDouble, UnderlineMode,
        // UnderlineWords and the colour are all left out.
        if (state.Underline != WelriTec.BookmarkStart.b("", 19) && state.Underline != null)
        {
            builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.UnderlineDouble);
            builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.UnderlineMode);
            builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.UnderlineWords);
            // The comparison is between formatted colour strings: a separate UnderlineColor is
            // written only when one was collected and it differs from TextColor, and a fixed
            // string is written instead in every other case.
            if (state.TextColor != state.UnderlineColor && state.UnderlineColor != null)
            {
                builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.UnderlineColor);
            }
            else
            {
                builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
            }
        }
        // Marker runs get the document's compatibility flag, and only when that setting is true;
        // non-marker runs get ParagraphMark instead. The two mark attributes below are written in
        // both cases.
        if (isMarker)
        {
            if (context.GetDocument().Settings.CompatibilityFlag)
            {
                builder.AddFlag(WelriTec.BookmarkStart.b("", 19), context.GetDocument().Settings.CompatibilityFlag);
            }
        }
        else
        {
            builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.ParagraphMark);
        }
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.ParagraphMarkFirst);
        builder.AddAttribute(WelriTec.BookmarkStart.b("", 19), state.ParagraphMarkSecond);
        builder.EndElement(WelriTec.BookmarkStart.b("", 19));
    }

    /// <summary>
    /// Runs the same collection as Apply but writes nothing, returning whether AppliedCount ended
    /// above zero; it still replaces state, so any pending WriteProperties would then see this
    /// source's values.
    /// </summary>
    internal bool HasAppliedAttributes(IRunAttrSource source, CharacterFormat format)
    {
        return this.CollectAttributes(source, format, false);
    }

    private bool CollectAttributes(IRunAttrSource source, FormatBase attributes, bool isMarker)
    {
        // A fresh state per call keeps values from a previous run from leaking into this one.
        state = new RunState();
        this.ReadAttributes(source, attributes, isMarker);
        // Revision is only set when key 10010 appears in the first pass. The second pass reads the
        // revision's format into the same state, so its values overwrite base values for the same
        // keys, its counts add to AppliedCount, and the paragraph and marker increments at the end
        // run again.
        if (state.Revision != null)
        {
            this.ReadAttributes(source, state.Revision.GetFormat(), isMarker);
        }
        return state.AppliedCount > 0;
    }

    private void ReadAttributes(IRunAttrSource source, FormatBase attributes, bool isMarker)
    {
        Paragraph paragraph = source as Paragraph;
        // For character sources this is a new CharacterFormat built by PrepareAttributes rather
        // than the format passed in; otherwise it is the given format itself.
        FormatBase attrCollection = this.PrepareAttributes(source, attributes, isMarker);
        for (int index = 0; index < attrCollection.Count; index++)
        {
            int key = attrCollection.GetKey(index);
            object value = attrCollection.GetValue(index);
            // Null values are skipped without being counted.
            if (value == null)
            {
                continue;
            }
            // The count is raised for every non-null value first; branches that decide the value
            // means nothing, and the default branch for unrecognized keys, lower it again, so the
            // net count equals the attributes that produced output.
            state.AppliedCount++;
            switch (key)
            {
                case 20:
                    {
                        state.Background = ValueConverter.FormatColor((Color)value, false);
                        break;
                    }
                case 60:
                    {
                        // ChooseByFormat yields its first string when the key is explicitly set on
                        // the format; these toggle branches need attrCollection to be a
                        // CharacterFormat, since the as-cast gives null otherwise and IsSet is
                        // then called on it.
                        state.Toggle60 = this.ChooseByFormat(attrCollection as CharacterFormat, key, WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
                        break;
                    }
                case 70:
                    {
                        state.Toggle70 = this.ChooseByFormat(attrCollection as CharacterFormat, key, WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
                        break;
                    }
                case 80:
                    {
                        // ChooseByFormat returns null here when the key is not set, so the
                        // fallback below makes sure Strike always ends with some value once key 80
                        // was seen.
                        state.Strike = this.ChooseByFormat(attrCollection as CharacterFormat, key, WelriTec.BookmarkStart.b("", 12), null);
                        if (state.Strike == null)
                        {
                            state.Strike = WelriTec.BookmarkStart.b("", 12);
                        }
                        break;
                    }
                case 90:
                    {
                        state.Toggle90 = this.ChooseByFormat(attrCollection as CharacterFormat, key, WelriTec.BookmarkStart.b("", 12), null);
                        break;
                    }
                case 100:
                    {
                        state.Toggle100 = this.ChooseByFormat(attrCollection as CharacterFormat, key, WelriTec.BookmarkStart.b("", 12), null);
                        break;
                    }
                case 110:
                    {
                        state.Toggle110 = this.ChooseByFormat(attrCollection as CharacterFormat, key, WelriTec.BookmarkStart.b("", 12), null);
                        break;
                    }
                case 120:
                    {
                        state.Toggle120 = this.ChooseByFormat(attrCollection as CharacterFormat, key, WelriTec.BookmarkStart.b("", 12), null);
                        break;
                    }
                case 130:
                    {
                        state.Toggle130 = this.ChooseByFormat(attrCollection as CharacterFormat, key, WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
                        break;
                    }
                case 140:
                    {
                        // One underline style drives up to four fields: Underline and
                        // UnderlineMode from the formatter, UnderlineDouble only for Double and
                        // WavyDouble, and UnderlineWords only for Words.
                        UnderlineStyle underlineStyle = (UnderlineStyle)value;
                        state.Underline = AlignmentFormatter.FormatUnderline(underlineStyle);
                        state.UnderlineMode = AlignmentFormatter.FormatUnderlineMode(underlineStyle);
                        if (underlineStyle == UnderlineStyle.Double || underlineStyle == UnderlineStyle.WavyDouble)
                        {
                            state.UnderlineDouble = WelriTec.BookmarkStart.b("", 12);
                        }
                        if (underlineStyle == UnderlineStyle.Words)
                        {
                            state.UnderlineWords = WelriTec.BookmarkStart.b("", 12);
                        }
                        break;
                    }
                case 150:
                    {
                        state.Value150 = ValueConverter.FormatValue(value);
                        break;
                    }
                case 160:
                    {
                        // Color.Empty leaves TextColor unset, yet the value was already counted
                        // above and is not discounted.
                        if ((Color)value != Color.Empty)
                        {
                            state.TextColor = ValueConverter.FormatColor((Color)value);
                        }
                        break;
                    }
                // Keys 170 and 180 both write Caps, so whichever comes later in the collection
                // decides the value.
                case 170:
                case 180:
                    {
                        state.Caps = this.ChooseByFormat(attrCollection as CharacterFormat, key, WelriTec.BookmarkStart.b("", 12), null);
                        break;
                    }
                case 190:
                    {
                        state.FontSize = ValueConverter.FormatSize(value);
                        break;
                    }
                case 200:
                    {
                        // The position is formatted relative to the collection's own FontSize,
                        // which needs attrCollection to be a CharacterFormat; key 210 also writes
                        // VerticalPosition, so the later of the two keys wins.
                        state.VerticalPosition = ValueConverter.FormatPosition(value, ((CharacterFormat)attrCollection).FontSize);
                        break;
                    }
                case 210:
                    {
                        state.VerticalPosition = AlignmentFormatter.FormatScript((SubSuperScript)value);
                        break;
                    }
                case 220:
                    {
                        state.Spacing = WelriTec.BookmarkStart.b("", 12);
                        if ((float)value == 0f)
                        {
                            state.Spacing = WelriTec.BookmarkStart.b("", 12);
                        }
                        break;
                    }
                case 230:
                    {
                        state.FontName = (string)value;
                        break;
                    }
                case 235:
                    {
                        state.FarEastFontName = (string)value;
                        break;
                    }
                case 250:
                    {
                        state.Toggle250 = this.ChooseByFormat(attrCollection as CharacterFormat, key, WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
                        break;
                    }
                case 260:
                    {
                        state.Toggle260 = this.ChooseByFormat(attrCollection as CharacterFormat, key, WelriTec.BookmarkStart.b("", 12), WelriTec.BookmarkStart.b("", 12));
                        break;
                    }
                case 270:
                    {
                        state.BidiFontName = (string)value;
                        break;
                    }
                case 290:
                    {
                        // The short value is formatted through a fixed format string.
                        state.Value290 = string.Format(WelriTec.BookmarkStart.b("", 12), (short)value);
                        break;
                    }
                case 300:
                    {
                        state.DoubleStrike = this.ChooseByFormat(attrCollection as CharacterFormat, key, WelriTec.BookmarkStart.b("", 12), null);
                        // Key 300 also sets Strike to a fixed string when key 80 has not already
                        // given it a value, so WriteProperties then emits both Strike and
                        // DoubleStrike.
                        if (state.Strike == null)
                        {
                            state.Strike = WelriTec.BookmarkStart.b("", 12);
                        }
                        break;
                    }
                case 310:
                    {
                        // TextEffect.None produces no output and is discounted.
                        if ((TextEffect)value != TextEffect.None)
                        {
                            state.TextEffect = WelriTec.BookmarkStart.b("", 12);
                        }
                        else
                        {
                            state.AppliedCount--;
                        }
                        break;
                    }
                case 340:
                    {
                        // The value is parsed from its string form, so a value whose ToString is
                        // not an integer throws FormatException here. When the formatted locale
                        // equals this particular string it is discounted, but the field keeps that
                        // string for the language and country split below.
                        state.BidiLocale = AlignmentFormatter.FormatLocale(int.Parse(value.ToString()));
                        if (state.BidiLocale == WelriTec.BookmarkStart.b("", 12))
                        {
                            state.AppliedCount--;
                        }
                        break;
                    }
                case 350:
                    {
                        // ComplexFontSize comes from the collection's FontSize property rather
                        // than from value, while value itself becomes BidiFontSize;
                        // WriteProperties writes the latter only when it is non-null.
                        state.ComplexFontSize = ValueConverter.FormatSize(((CharacterFormat)attrCollection).FontSize);
                        state.BidiFontSize = ValueConverter.FormatSize(value);
                        break;
                    }
                case 370:
                    {
                        // Keys 20 and 370 both write Background, one from a plain colour and one
                        // from cell shading, so the later key in the collection wins.
                        state.Background = ValueConverter.FormatShading((CellShading)value);
                        break;
                    }
                case 380:
                    {
                        state.WesternLocale = AlignmentFormatter.FormatLocale((short)value);
                        if (state.WesternLocale == WelriTec.BookmarkStart.b("", 12))
                        {
                            state.AppliedCount--;
                        }
                        break;
                    }
                case 390:
                    {
                        state.FarEastLocale = AlignmentFormatter.FormatLocale((short)value);
                        if (state.FarEastLocale == WelriTec.BookmarkStart.b("", 12))
                        {
                            state.AppliedCount--;
                        }
                        break;
                    }
                case 450:
                    {
                        state.UnderlineColor = ValueConverter.FormatColor((Color)value, false);
                        break;
                    }
                case 770:
                    {
                        state.Emphasis = this.GetEmphasisName((Emphasis)value);
                        break;
                    }
                case 780:
                    {
                        // A single layout value can set both CombineLayout and Orientation; a
                        // table-cell orientation found further down may replace Orientation.
                        ShadingSettings layout = (ShadingSettings)value;
                        if (layout.IsCombined())
                        {
                            state.CombineLayout = WelriTec.BookmarkStart.b("", 12);
                        }
                        if (layout.IsVertical())
                        {
                            state.Orientation = WelriTec.BookmarkStart.b("", 12);
                        }
                        break;
                    }
                case 10010:
                    {
                        // Stored so that CollectAttributes can make its second pass over this
                        // revision's format.
                        state.Revision = (FormatRevision2)value;
                        break;
                    }
                default:
                    {
                        state.AppliedCount--;
                        break;
                    }
            }
        }

        // These run after every pass even when no locale key was seen, so the language and country
        // fields always reflect the latest locale strings, null ones included.
        state.WesternLanguage = AlignmentFormatter.GetLanguagePart(state.WesternLocale);
        state.WesternCountry = AlignmentFormatter.GetCountryPart(state.WesternLocale);
        state.FarEastLanguage = AlignmentFormatter.GetLanguagePart(state.FarEastLocale);
        state.FarEastCountry = AlignmentFormatter.GetCountryPart(state.FarEastLocale);
        state.BidiLanguage = AlignmentFormatter.GetLanguagePart(state.BidiLocale);
        state.BidiCountry = AlignmentFormatter.GetCountryPart(state.BidiLocale);

        // Only non-paragraph document objects whose parent is a paragraph inside a table cell take
        // part; cell property 3050, read as a TextOrientation, replaces any Orientation set from
        // key 780, and it adds to the count only when the formatted result is non-null.
        if (paragraph == null && source is DocumentObject)
        {
            DocumentObject documentObject = (DocumentObject)source;
            if (documentObject.ParentObject is Paragraph)
            {
                Paragraph parentParagraph = (Paragraph)documentObject.ParentObject;
                object orientation = null;
                if (parentParagraph.IsInCell)
                {
                    // IsInCell is taken to mean the paragraph's OwnerTextBody is a TableCell; the
                    // cast throws otherwise.
                    orientation = ((TableCell)parentParagraph.OwnerTextBody).CellFormat.GetPropertyValue(3050);
                }
                if (orientation != null)
                {
                    state.Orientation = AlignmentFormatter.FormatOrientation((TextOrientation)orientation);
                    if (state.Orientation != null)
                    {
                        state.AppliedCount++;
                    }
                }
            }
        }

        // For paragraph sources, format property 1410 decides the mark fields: true sets all
        // three, false sets only ParagraphMark, and each case adds one to the count; a null
        // property leaves all three unset.
        if (paragraph != null)
        {
            object markValue = paragraph.Format.GetPropertyValue(1410);
            if (markValue != null)
            {
                if ((bool)markValue)
                {
                    state.ParagraphMark = WelriTec.BookmarkStart.b("", 12);
                    state.ParagraphMarkFirst = WelriTec.BookmarkStart.b("", 12);
                    state.ParagraphMarkSecond = WelriTec.BookmarkStart.b("", 12);
                    state.AppliedCount++;
                }
                else
                {
                    state.ParagraphMark = WelriTec.BookmarkStart.b("", 12);
                    state.AppliedCount++;
                }
            }
        }

        // MarkerFlag is set and counted on each pass, which is what guarantees a marker run a
        // non-zero AppliedCount.
        if (isMarker)
        {
            state.MarkerFlag = WelriTec.BookmarkStart.b("", 12);
            state.AppliedCount++;
        }
    }

    /// <summary>
    /// For character sources, as decided by WriterContext.IsCharacterSource, a fresh
    /// CharacterFormat is built, any font or locale entries it starts with are removed, and the
    /// given attributes are then copied into it with CopyTo. Font and locale keys are therefore
    /// present only if the given attributes carry them, while the fresh format's other starting
    /// entries remain; other sources get the given format back unchanged.
    /// </summary>
    private FormatBase PrepareAttributes(IRunAttrSource source, FormatBase attributes, bool isMarker)
    {
        FormatBase result = attributes;
        if (WriterContext.IsCharacterSource(source, isMarker))
        {
            result = new CharacterFormat(context.GetDocument());
            // Walking backwards means RemoveAt only shifts entries that have already been checked.
            for (int index = result.Count - 1; index >= 0; index--)
            {
                if (IsFontOrLocaleKey(result.GetKey(index)))
                {
                    result.RemoveAt(index);
                }
            }
            attributes.CopyTo(result);
        }
        return result;
    }

    /// <summary>
    /// For character sources, fills empty size strings with a fixed default and then makes
    /// BidiFontSize equal ComplexFontSize, so both complex-script sizes always match after this
    /// runs.
    /// </summary>
    private void ApplyDefaults(IRunAttrSource source)
    {
        if (WriterContext.IsCharacterSource(source, false))
        {
            state.FontSize = this.DefaultIfEmpty(state.FontSize);
            state.ComplexFontSize = this.DefaultIfEmpty(state.ComplexFontSize);
            state.BidiFontSize = state.ComplexFontSize;
        }
    }

    /// <summary>
    /// A substituted default counts as an applied attribute, so filling in a size alone is enough
    /// for an element to be written.
    /// </summary>
    private string DefaultIfEmpty(string value)
    {
        if (StringHelper.HasText(value))
        {
            return value;
        }
        state.AppliedCount++;
        return WelriTec.BookmarkStart.b("", 14);
    }

    /// <summary>
    /// Covers the keys read as font names (230, 235, 270) and locales (340, 380, 390), plus 240;
    /// PrepareAttributes uses it to drop these from a fresh format.
    /// </summary>
    private static bool IsFontOrLocaleKey(int key)
    {
        if (key != 230 && key != 235 && key != 240 && key != 270 && key != 380 && key != 390 && key != 340)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only explicit setting on the format counts, checked with the key narrowed to short; for
    /// example, key 130 set gives trueValue and unset gives falseValue, which for several toggles
    /// is null.
    /// </summary>
    public string ChooseByFormat(CharacterFormat format, int key, string trueValue, string falseValue)
    {
        if (format.IsSet((short)key))
        {
            return trueValue;
        }
        return falseValue;
    }

    /// <summary>
    /// Maps the four named emphasis values to their own strings; every other value, including any
    /// future member, falls to the default string.
    /// </summary>
    private string GetEmphasisName(Emphasis emphasis)
    {
        switch (emphasis)
        {
            case Emphasis.Dot:
                return WelriTec.BookmarkStart.b("", 16);
            case Emphasis.CommaAbove:
                return WelriTec.BookmarkStart.b("", 16);
            case Emphasis.CircleAbove:
                return WelriTec.BookmarkStart.b("", 16);
            case Emphasis.DotBelow:
                return WelriTec.BookmarkStart.b("", 16);
            default:
                return WelriTec.BookmarkStart.b("", 16);
        }
    }
}
