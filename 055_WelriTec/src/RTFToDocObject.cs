/*
 * Turns drawing shapes, merge fields, symbols and footnotes into markup text for the output
 * document. SerializeShape uses reflection to walk the static non-public fields of ShapeAttrIds.
 * It keeps only the ids the shape carries that also have a name in rtfShapeAttr, and emits one
 * name/value pair per id through BuildPairMarkup, handing array-valued ids to
 * SerializePropertyArray or SerializeShapeArray. The Write methods build their fragment in a local
 * TextBuilder and append it to HeaderBuilder() in one step. WriteFootnote is the exception: it
 * appends its opening, lets WriteBody write the note body, then closes the note and writes
 * footnote or endnote properties.
 */
using System;
using System.Collections.Generic;
using WelriTec.Documents;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec;
using System.Reflection;
using WelriTec.Formatting;
using WelriTec.Fields.Shapes;
using WelriTec.Interface;
using WelriTec.Core;
using WelriTec.Core.DataStreamParser.Escher;

internal partial class RTFToDocObject : DocumentWriterBase
{
    /// <summary>
    /// Returns all pairs joined with no separator, in the order reflection returns the ShapeAttrIds
    /// fields; an id the shape lacks contributes nothing.
    /// </summary>
    private string SerializeShape(DrawingShape part)
    {
        TextBuilder att = new TextBuilder();
        Type t = typeof(ShapeAttrIds);
        // Only non-public static fields are read, so public constants on ShapeAttrIds are never
        // considered.
        FieldInfo[] fieldInfos =
            t.GetFields(BindingFlags.NonPublic | BindingFlags.Static);
        for (int i = 0; i < fieldInfos.Length; i++)
        {
            FieldInfo fi = fieldInfos[i];

            int val = (int)fi.GetValue(fi.FieldType);
            // An id is serialized only when the shape's attribute collection contains it.
            if (!part.GetAttributes().Contains(val))
            {
                continue;
            }
            // This name check runs before the switch, so even the special-cased ids below are
            // written only when rtfShapeAttr defines a name for them.
            if (Enum.GetName(typeof(rtfShapeAttr), val) == null)
            {
                continue;
            }
            switch (val)
            {
                case 325:
                    // The cast throws InvalidCastException if the stored value is not a
                    // PathPoint[]; the same holds for the other array casts.
                    PathPoint[] points = (PathPoint[])part.GetAttr(325);
                    att.Append(BuildPairMarkup(BookmarkStart.ConvertSpecialChars("", 13), SerializePropertyArray(points)));
                    break;
                case 326:
                    // SerializeShapeArray indexes element 0, so this attribute must hold at least
                    // one group.
                    rtfShapeGroup[] shapeGroups = (rtfShapeGroup[])part.GetAttr(326);
                    att.Append(BuildPairMarkup(BookmarkStart.ConvertSpecialChars("", 13), SerializeShapeArray(shapeGroups)));
                    break;
                case 824:
                    if (part.Owner is ParentShape)
                    {
                        att.Append(BuildPairMarkup(BookmarkStart.ConvertSpecialChars("", 13), FormatFlag((bool)part.GetAttr(824))));
                    }
                    else
                    {
                        att.Append(BuildPairMarkup(BookmarkStart.ConvertSpecialChars("", 13), FormatFlag((bool)part.GetAttr(824))));
                    }
                    break;
                case 825:
                    if (part.Owner is ParentShape)
                    {
                        att.Append(BuildPairMarkup(BookmarkStart.ConvertSpecialChars("", 13), FormatFlag((bool)part.GetAttr(825))));
                    }
                    else
                    {
                        att.Append(BuildPairMarkup(BookmarkStart.ConvertSpecialChars("", 13), FormatFlag((bool)part.GetAttr(825))));
                    }
                    break;
                case 899:
                    PathPoint[] pts = (PathPoint[])part.GetAttr(899);
                    att.Append(BuildPairMarkup(BookmarkStart.ConvertSpecialChars("", 13), SerializePropertyArray(pts)));
                    break;
                case 4125:
                    // The four absolute bounds are written only when AnchorMode() returns 0; in
                    // any other mode these cases append nothing.
                    if (part.AnchorMode() == 0)
                    {
                        att.Append(BuildPairMarkup(BookmarkStart.ConvertSpecialChars("", 13), part.Left().ToString()));
                    }
                    break;
                case 4126:
                    if (part.AnchorMode() == 0)
                    {
                        att.Append(BuildPairMarkup(BookmarkStart.ConvertSpecialChars("", 13), part.Top().ToString()));
                    }
                    break;
                case 4127:
                    if (part.AnchorMode() == 0)
                    {
                        // The right edge is derived as Left + Width, e.g. Left 100 and Width 50
                        // give 150; the bottom edge below is built the same way from Top and
                        // Height.
                        att.Append(BuildPairMarkup(BookmarkStart.ConvertSpecialChars("", 13), (part.Left() + part.Width()).ToString()));
                    }
                    break;
                case 4128:
                    if (part.AnchorMode() == 0)
                    {
                        att.Append(BuildPairMarkup(BookmarkStart.ConvertSpecialChars("", 13), (part.Top() + part.Height()).ToString()));
                    }
                    break;
                case 4129:
                    // Group-relative coordinates are emitted only for shapes whose Owner is a
                    // ParentShape; other shapes skip these four ids.
                    if (part.Owner is ParentShape)
                    {
                        att.Append(BuildPairMarkup(BookmarkStart.ConvertSpecialChars("", 13), part.GroupLeft().ToString()));
                    }
                    break;
                case 4130:
                    if (part.Owner is ParentShape)
                    {
                        att.Append(BuildPairMarkup(BookmarkStart.ConvertSpecialChars("", 13), part.GroupTop().ToString()));
                    }
                    break;
                case 4131:
                    if (part.Owner is ParentShape)
                    {
                        att.Append(BuildPairMarkup(BookmarkStart.ConvertSpecialChars("", 13), (part.GroupLeft() + part.GroupWidth()).ToString()));
                    }
                    break;
                case 4132:
                    if (part.Owner is ParentShape)
                    {
                        att.Append(BuildPairMarkup(BookmarkStart.ConvertSpecialChars("", 13), (part.GroupTop() + part.GroupHeight()).ToString()));
                    }
                    break;
                default:
                    // For ordinary ids the enum name is the pair's key and the value's runtime
                    // type picks the formatting.
                    string name = Enum.GetName(typeof(rtfShapeAttr), val);
                    object value = part.GetAttributes().GetValue(val);
                    if (value is bool)
                    {
                        att.Append(BuildPairMarkup(name, FormatFlag((bool)value)));
                    }
                    else if (value is Color)
                    {
                        att.Append(BuildPairMarkup(name, FormatColorHex((Color)value)));
                    }
                    else if (value is float)
                    {
                        // Floats are scaled by 12700 before printing, e.g. 1.5 becomes 19050.
                        att.Append(BuildPairMarkup(name, ((float)value * 12700f).ToString()));
                    }
                    else
                    {
                        // Any value that is not bool, Color or float is unboxed as int, so a boxed
                        // long, double or string here throws InvalidCastException.
                        att.Append(BuildPairMarkup(name, ((int)value).ToString()));
                    }
                    break;
            }
        }
        return att.ToString();
    }

    /// <summary>
    /// Writes the first group's value, then the group count, then each encoded segment, with a
    /// delimiter after every item; an empty array throws IndexOutOfRangeException at element 0.
    /// </summary>
    private string SerializeShapeArray(rtfShapeGroup[] shapeGroups)
    {
        TextBuilder res = new TextBuilder();
        res.Append(((int)shapeGroups[0].GetValue()).ToString() + BookmarkStart.ConvertSpecialChars("", 7));
        res.Append(shapeGroups.Length.ToString() + BookmarkStart.ConvertSpecialChars("", 7));
        foreach (rtfShapeGroup shapeGroup in shapeGroups)
        {
            // Each group is encoded through TransCommon.EncodePathSegment and appended as text.
            res.Append(TransCommon.EncodePathSegment(shapeGroup).ToString());
            res.Append(BookmarkStart.ConvertSpecialChars("", 7));
        }
        // Removes one final character so the delimiter appended after the last segment does not
        // end the string.
        res.Remove(res.Length() - 1, 1);
        return res.ToString();
    }
    /// <summary>
    /// Writes a leading delimiter, the point count and a delimiter, then delimiter, X, delimiter,
    /// Y, delimiter for each point, so two points yield the count 2 followed by both X/Y pairs.
    /// </summary>
    private string SerializePropertyArray(PathPoint[] pts)
    {
        TextBuilder res = new TextBuilder();
        res.Append(BookmarkStart.ConvertSpecialChars("", 7) + pts.Length.ToString() + BookmarkStart.ConvertSpecialChars("", 7));
        foreach (PathPoint pt in pts)
        {
            res.Append(BookmarkStart.ConvertSpecialChars("", 7));
            res.Append(pt.GetX().ToString());
            res.Append(BookmarkStart.ConvertSpecialChars("", 7));
            res.Append(pt.GetY().ToString());
            res.Append(BookmarkStart.ConvertSpecialChars("", 7));
        }
        // Trims one trailing character; for an empty array this cuts into the delimiter that
        // follows the count.
        res.Remove(res.Length() - 1, 1);
        return res.ToString();
    }

    /// <summary>
    /// Writes the field either as plain text or as full field markup: instruction, formatting
    /// string and result text.
    /// </summary>
    private void WriteMergeField(MergeField part)
    {
        // A field already converted to text and holding non-null Text is written only as a
        // formatted text range and the field structure is skipped.
        if (part.ConvertedToText && part.Text != null)
        {
            HeaderBuilder().Append(FormatTextRange(part));
            return;
        }
        TextBuilder res = new TextBuilder();
        res.Append(BookmarkStart.ConvertSpecialChars("", 13) + Separator + BookmarkStart.ConvertSpecialChars("", 13));
        // Locked fields get one extra marker in the field header.
        if (part.IsLocked)
        {
            res.Append(Separator + BookmarkStart.ConvertSpecialChars("", 13));
        }
        res.Append(BookmarkStart.ConvertSpecialChars("", 13) + Separator + BookmarkStart.ConvertSpecialChars("", 13) + Separator + BookmarkStart.ConvertSpecialChars("", 13));
        res.Append(BuildCharacterStyle(part.CharacterFormat));
        res.Append(BookmarkStart.ConvertSpecialChars("", 13));
        // The field keyword comes from the field type, followed by the argument.
        res.Append(ResolveFieldName(part.Type));
        // A non-empty Value is used as the argument, otherwise FieldName; a null Value differs
        // from string.Empty and is appended as nothing.
        if (part.Value != string.Empty)
        {
            res.Append(part.Value);
        }
        else
        {
            res.Append(part.FieldName);
        }
        res.Append(BookmarkStart.ConvertSpecialChars("", 13) + Separator + Separator + BookmarkStart.ConvertSpecialChars("", 13) + part.FormattingString);
        res.Append(BookmarkStart.ConvertSpecialChars("", 13));
        res.Append(BookmarkStart.ConvertSpecialChars("", 13) + Separator + BookmarkStart.ConvertSpecialChars("", 13));
        // C# string concatenation treats null parts as empty, so a missing TextBefore or TextAfter
        // just drops out of the result text.
        string text = part.TextBefore + part.Text + part.TextAfter;
        // The result text is formatted with the same character format as the field instruction.
        res.Append(BuildRunText(part.CharacterFormat, text));
        res.Append(BookmarkStart.ConvertSpecialChars("", 13));
        res.Append(BookmarkStart.ConvertSpecialChars("", 13));
        HeaderBuilder().Append(res.ToString());
    }
    /// <summary>
    /// Writes a symbol as a field whose instruction carries the numeric character code and the
    /// quoted font name, wrapped in the symbol's character style.
    /// </summary>
    private void WriteSymbol(Symbol part)
    {
        TextBuilder res = new TextBuilder();
        res.Append(BookmarkStart.ConvertSpecialChars("", 11));
        res.Append(BuildCharacterStyle(part.CharacterFormat));
        res.Append(BookmarkStart.ConvertSpecialChars("", 11) + Separator + BookmarkStart.ConvertSpecialChars("", 11) + Separator + BookmarkStart.ConvertSpecialChars("", 11) + Separator + BookmarkStart.ConvertSpecialChars("", 11));
        res.Append(part.CharacterCode.ToString());
        res.Append(BookmarkStart.ConvertSpecialChars("", 11) + Separator + Separator + BookmarkStart.ConvertSpecialChars("", 11) + '\"' + part.FontName + '\"' + BookmarkStart.ConvertSpecialChars("", 11));
        res.Append(BookmarkStart.ConvertSpecialChars("", 11) + Separator + BookmarkStart.ConvertSpecialChars("", 11));
        res.Append(BookmarkStart.ConvertSpecialChars("", 11));
        HeaderBuilder().Append(res.ToString());
    }
    /// <summary>
    /// The marker is written in one of three ways: automatic numbering, a symbol field, or custom
    /// text.
    /// </summary>
    private void WriteFootnote(Footnote part)
    {
        TextBuilder res = new TextBuilder();
        res.Append(BookmarkStart.ConvertSpecialChars("", 8));
        // Automatic marker when there is no custom text and no symbol flag; it uses the
        // paragraph-item format rather than the marker format.
        if (string.IsNullOrEmpty(part.CustomMarker) && !part.CustomMarkerIsSymbol)
        {
            res.Append(BuildCharacterStyle(part.ParaItemCharFormat));
            res.Append(Separator + BookmarkStart.ConvertSpecialChars("", 8));
        }
        else if (part.CustomMarkerIsSymbol)
        {
            res.Append(BuildCharacterStyle(part.MarkerCharacterFormat));
            // A temporary FieldSymbol field carries the symbol code so FormatField can produce the
            // marker markup.
            Field f = new Field(document);
            f.Type = FieldType.FieldSymbol;
            f.m_fieldValue = part.SymbolCode.ToString();
            f.m_formattingString = Separator + Separator + BookmarkStart.ConvertSpecialChars("", 8);
            res.Append(FormatField(f));
            res.Append(BookmarkStart.ConvertSpecialChars("", 8));
        }
        else
        {
            res.Append(BuildCharacterStyle(part.MarkerCharacterFormat));
            res.Append(BookmarkStart.ConvertSpecialChars("", 8) + part.CustomMarker);
        }
        res.Append(BookmarkStart.ConvertSpecialChars("", 8) + Separator + BookmarkStart.ConvertSpecialChars("", 8));
        // Endnotes get one extra marker that footnotes do not.
        if (part.FootnoteType == FootnoteType.Endnote)
        {
            res.Append(Separator + BookmarkStart.ConvertSpecialChars("", 8));
        }
        // The automatic case writes a second marker in MarkerCharacterFormat after the note
        // opening, so both formats appear.
        if (string.IsNullOrEmpty(part.CustomMarker) && !part.CustomMarkerIsSymbol)
        {
            res.Append(BuildCharacterStyle(part.MarkerCharacterFormat));
            res.Append(Separator + BookmarkStart.ConvertSpecialChars("", 8));
        }
        res.Append(Environment.NewLine);
        HeaderBuilder().Append(res.ToString());
        // WriteBody appends the note's paragraphs straight to HeaderBuilder(), so the opening must
        // already be appended here and the closing only afterwards.
        WriteBody(part.TextBody.Items);
        HeaderBuilder().Append(BookmarkStart.ConvertSpecialChars("", 8));
        HeaderBuilder().Append(Environment.NewLine);
        // Every type other than Footnote, Endnote included, gets the endnote properties.
        if (part.FootnoteType == FootnoteType.Footnote)
        {
            WriteFootnoteProperties();
        }
        else
        {
            WriteEndnoteProperties();
        }
    }
}
