/*
 * Reads one shape's attributes from the reader's current token into a property bag and attaches
 * the bag to the shape. ImportShape starts from a clone of the bag of the shape's named style when
 * one is found, then walks the cursor's attributes. The border, line and margin readers get first
 * claim on each attribute, and the rest are mapped through a name-to-index table onto numbered
 * property keys. Values that depend on more than one attribute or on a style-table record (stroke,
 * fill, arrows, vertical alignment) are gathered in locals during the walk and resolved afterwards
 * through ApplyBorders, ApplyArrowStyle and ApplyFillStyle.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal class ShapeImporter
{
    /// <summary>
    /// The class has only static members, and the private constructor keeps it from being created
    /// elsewhere.
    /// </summary>
    private ShapeImporter()
    {
    }

    /// <summary>
    /// The reader must already be on the shape's token, because the cursor comes from CurrentToken.
    /// The shape's border, line and spacing settings are filled in during the walk and read back
    /// later by ApplyBorders, so the walk must run before that call.
    /// </summary>
    internal static void ImportShape(RtfDocumentReader reader, FieldBookmark shape)
    {
        NodeCursor cursor = reader.CurrentToken();
        // Stays empty unless the style lookup below finds a FieldBookmark with a non-null bag; in
        // that case the clone, not the style's own bag object, receives every write that follows.
        ShapePropertyBag properties = new ShapePropertyBag();
        if (CommonHelper.IsNotNullOrEmpty(shape.GetStyleName()))
        {
            LabeledItem styleItem = reader.StyleTable().Find(shape.GetStyleName(), BookmarkStart.DecryptString("", 10));
            FieldBookmark styleShape = styleItem as FieldBookmark;
            if (styleShape != null && styleShape.GetProperties() != null)
            {
                properties = (ShapePropertyBag)styleShape.GetProperties().Clone();
            }
        }

        // These locals are only collected inside the loop and consumed after it. A null stroked
        // means no such attribute was seen, and an empty arrow string makes ApplyArrowStyle return
        // without setting anything.
        string stroked = null;
        string strokeId = null;
        string startArrow = "";
        string endArrow = "";
        string fillId = null;
        string fillType = null;
        // Kept outside the bag until the loop ends, so the vertical relation can decide whether it
        // is stored at all.
        ShapeVerticalAlignment verticalAlignment = ShapeVerticalAlignment.None;
        // Square is the default wrap style, and case 3 overwrites it when the matching attribute
        // is present.
        properties.SetAttr(4097, TextWrappingStyle.Square);
        // These three values are read before the walk so that case 3 can use them whichever order
        // the attributes come in; only the third has a non-empty default.
        string wrapOption1 = cursor.GetAttribute(BookmarkStart.DecryptString("", 10), "");
        string wrapOption2 = cursor.GetAttribute(BookmarkStart.DecryptString("", 10), "");
        string wrapOption3 = cursor.GetAttribute(BookmarkStart.DecryptString("", 10), BookmarkStart.DecryptString("", 10));

        while (cursor.MoveToNextAttribute())
        {
            // Each reader returns true when it consumed the attribute, so a claimed attribute
            // never reaches the name table.
            if (RtfDocumentReader.ReadBorderAttributes(cursor, shape.GetBorderSettings()))
            {
                continue;
            }
            if (RtfDocumentReader.ReadLineStyle(cursor, shape.GetLineSettings()))
            {
                continue;
            }
            if (RtfDocumentReader.ReadMarginValues(cursor, shape.GetSpacingSettings()))
            {
                continue;
            }
            string attributeName = cursor.GetName();
            if (attributeName == null)
            {
                continue;
            }
            // The table is built once, on the first attribute that gets this far, and maps 37
            // names to the case indexes 0 to 36 used by the switch below.
            if (KeywordTables.TokenTable143 == null)
            {
                KeywordTables.TokenTable143 = new Dictionary<string, int>(37)
                {
                    { BookmarkStart.DecryptString("", 10), 0 },
                    { BookmarkStart.DecryptString("", 10), 1 },
                    { BookmarkStart.DecryptString("", 10), 2 },
                    { BookmarkStart.DecryptString("", 10), 3 },
                    { BookmarkStart.DecryptString("", 10), 4 },
                    { BookmarkStart.DecryptString("", 10), 5 },
                    { BookmarkStart.DecryptString("", 10), 6 },
                    { BookmarkStart.DecryptString("", 10), 7 },
                    { BookmarkStart.DecryptString("", 10), 8 },
                    { BookmarkStart.DecryptString("", 10), 9 },
                    { BookmarkStart.DecryptString("", 10), 10 },
                    { BookmarkStart.DecryptString("", 10), 11 },
                    { BookmarkStart.DecryptString("", 10), 12 },
                    { BookmarkStart.DecryptString("", 10), 13 },
                    { BookmarkStart.DecryptString("", 10), 14 },
                    { BookmarkStart.DecryptString("", 10), 15 },
                    { BookmarkStart.DecryptString("", 10), 16 },
                    { BookmarkStart.DecryptString("", 10), 17 },
                    { BookmarkStart.DecryptString("", 10), 18 },
                    { BookmarkStart.DecryptString("", 10), 19 },
                    { BookmarkStart.DecryptString("", 10), 20 },
                    { BookmarkStart.DecryptString("", 10), 21 },
                    { BookmarkStart.DecryptString("", 10), 22 },
                    { BookmarkStart.DecryptString("", 10), 23 },
                    { BookmarkStart.DecryptString("", 10), 24 },
                    { BookmarkStart.DecryptString("", 10), 25 },
                    { BookmarkStart.DecryptString("", 10), 26 },
                    { BookmarkStart.DecryptString("", 10), 27 },
                    { BookmarkStart.DecryptString("", 10), 28 },
                    { BookmarkStart.DecryptString("", 10), 29 },
                    { BookmarkStart.DecryptString("", 10), 30 },
                    { BookmarkStart.DecryptString("", 10), 31 },
                    { BookmarkStart.DecryptString("", 10), 32 },
                    { BookmarkStart.DecryptString("", 10), 33 },
                    { BookmarkStart.DecryptString("", 10), 34 },
                    { BookmarkStart.DecryptString("", 10), 35 },
                    { BookmarkStart.DecryptString("", 10), 36 }
                };
            }
            int index;
            // Names missing from the table are skipped without error.
            if (!KeywordTables.TokenTable143.TryGetValue(attributeName, out index))
            {
                continue;
            }
            switch (index)
            {
                // Cases 0 and 1 share one handling. Any value other than the compared string
                // stores false, so if both attributes appear, the later one decides the value.
                case 0:
                case 1:
                    if (cursor.GetValue() == BookmarkStart.DecryptString("", 10))
                    {
                        properties.SetAttr(190, true);
                    }
                    else
                    {
                        properties.SetAttr(190, false);
                    }
                    break;
                case 2:
                    {
                        // The value is normalised by five chained replacements, trimmed of outer
                        // spaces and split on single spaces. At least four parts are needed, in
                        // the order left, top, right, bottom. Two spaces in a row leave an empty
                        // part that still goes to the parser.
                        string inset = cursor.GetValue().Replace(BookmarkStart.DecryptString("", 10), "").Replace(BookmarkStart.DecryptString("", 10), "").Replace(BookmarkStart.DecryptString("", 10), "").Replace(BookmarkStart.DecryptString("", 10), BookmarkStart.DecryptString("", 10)).Replace(BookmarkStart.DecryptString("", 10), BookmarkStart.DecryptString("", 10));
                        string[] insetParts = inset.Trim(' ').Split(' ');
                        shape.SetLeftInset(DocumentFormatHelper.ParseMeasurementToInches(insetParts[0]));
                        shape.SetTopInset(DocumentFormatHelper.ParseMeasurementToInches(insetParts[1]));
                        shape.SetRightInset(DocumentFormatHelper.ParseMeasurementToInches(insetParts[2]));
                        shape.SetBottomInset(DocumentFormatHelper.ParseMeasurementToInches(insetParts[3]));
                    }
                    break;
                case 3:
                    // One attribute value fills two keys: the wrap style, which also uses the
                    // three options read before the loop, and the wrap option.
                    properties.SetAttr(4097, ValueConverter2.ParseWrapStyle(cursor.GetValue(), wrapOption1, wrapOption2, wrapOption3));
                    properties.SetAttr(4098, ValueConverter2.ParseWrapOption(cursor.GetValue()));
                    break;
                case 4:
                    properties.SetAttr(911, ValueConverter2.ParseHorizontalAlignment(cursor.GetValue()));
                    break;
                case 5:
                    properties.SetAttr(912, ValueConverter2.ParseHorizontalRelation(cursor.GetValue()));
                    break;
                case 6:
                    // Any inherited value under 913 is removed here. It is written again after the
                    // loop unless the vertical relation is Line, in which case it stays removed.
                    verticalAlignment = ValueConverter2.ParseVerticalAlignment(cursor.GetValue());
                    properties.Remove(913);
                    break;
                case 7:
                    properties.SetAttr(914, ValueConverter2.ParseVerticalRelation(cursor.GetValue()));
                    break;
                case 8:
                    properties.SetAttr(459, DocumentFormatHelper.ParseDoubleAsInt(cursor.GetValue()));
                    break;
                case 9:
                    properties.SetAttr(448, DocumentFormatHelper.ParseHexColor(cursor.GetValue()));
                    break;
                case 10:
                    properties.SetAttr(449, DocumentFormatHelper.ParsePercentInt(cursor.GetValue()));
                    break;
                case 11:
                    properties.SetAttr(513, DocumentFormatHelper.ParseHexColor(cursor.GetValue()));
                    break;
                case 12:
                    // Only two values are recognised. Anything else leaves key 574 as it was,
                    // including a value cloned from the style.
                    if (cursor.GetValue() == BookmarkStart.DecryptString("", 10))
                    {
                        properties.SetAttr(574, true);
                    }
                    else if (cursor.GetValue() == BookmarkStart.DecryptString("", 10))
                    {
                        properties.SetAttr(574, false);
                    }
                    break;
                case 13:
                    properties.SetAttr(516, DocumentFormatHelper.ParsePercentInt(cursor.GetValue()));
                    break;
                case 14:
                    properties.SetAttr(517, DocumentFormatHelper.ParseDoubleAsInt(cursor.GetValue()));
                    break;
                case 15:
                    properties.SetAttr(518, DocumentFormatHelper.ParseDoubleAsInt(cursor.GetValue()));
                    break;
                case 16:
                    // True only on an exact match with the compared string; every other value
                    // stores false.
                    properties.SetAttr(954, cursor.GetValue() == BookmarkStart.DecryptString("", 10));
                    break;
                case 17:
                    // The raw value is kept because, after the loop, it also feeds the dashing
                    // lookup and the forceBorders flag.
                    stroked = cursor.GetValue();
                    if (stroked != null)
                    {
                        if (stroked == BookmarkStart.DecryptString("", 10))
                        {
                            properties.SetAttr(508, false);
                        }
                        else if (stroked == BookmarkStart.DecryptString("", 10))
                        {
                            properties.SetAttr(508, true);
                        }
                    }
                    break;
                case 18:
                    // Only the cleaned identifier is kept; the stroke record is looked up in the
                    // style table after the loop.
                    strokeId = DocumentFormatHelper.SanitizeIdentifier(cursor.GetValue());
                    break;
                case 19:
                    // Cases 19 and 20 pass the same value through ApplyStyleString and differ only
                    // in the final flag, true here and false in case 20.
                    ValueConverter2.ApplyStyleString(reader, cursor.GetValue(), properties, true);
                    break;
                case 20:
                    ValueConverter2.ApplyStyleString(reader, cursor.GetValue(), properties, false);
                    break;
                case 21:
                    // Case 21 only fills key 385 when it is empty, while case 22 always overwrites
                    // it. If the case-22 attribute comes first, a later case-21 attribute is
                    // ignored; if it comes second, it replaces the case-21 value.
                    if (properties.GetAttr(385) == null)
                    {
                        properties.SetAttr(385, DocumentFormatHelper.ParseHexColor(cursor.GetValue()));
                    }
                    break;
                case 22:
                    properties.SetAttr(385, DocumentFormatHelper.ParseHexColor(cursor.GetValue()));
                    break;
                case 23:
                    properties.SetAttr(647, DocumentFormatHelper.ParseHexColor(cursor.GetValue()));
                    break;
                case 24:
                    fillId = cursor.GetValue();
                    break;
                case 25:
                    fillType = cursor.GetValue();
                    break;
                case 26:
                    // Cases 26 and 27 both write key 386, with a signed and an unsigned percent
                    // parse, so the last one seen wins. ApplyFillStyle may still overwrite the key
                    // from the fill record.
                    properties.SetAttr(386, DocumentFormatHelper.ParsePercentIntSigned(cursor.GetValue()));
                    break;
                case 27:
                    properties.SetAttr(386, DocumentFormatHelper.ParsePercentInt(cursor.GetValue()));
                    break;
                case 28:
                    properties.SetAttr(265, DocumentFormatHelper.ParseHalfValue(cursor.GetValue()));
                    break;
                case 29:
                    properties.SetAttr(264, DocumentFormatHelper.ParsePercentToInt(cursor.GetValue()));
                    break;
                case 30:
                    // Each match sets a different key to true, and nothing here ever sets either
                    // key to false.
                    if (cursor.GetValue() == BookmarkStart.DecryptString("", 10))
                    {
                        properties.SetAttr(317, true);
                    }
                    else if (cursor.GetValue() == BookmarkStart.DecryptString("", 10))
                    {
                        properties.SetAttr(318, true);
                    }
                    break;
                case 31:
                    startArrow = cursor.GetValue();
                    break;
                case 32:
                    endArrow = cursor.GetValue();
                    break;
                case 33:
                    // One compared value gives None; every other value, including an unexpected
                    // one, gives Square.
                    if (cursor.GetValue() == BookmarkStart.DecryptString("", 10))
                    {
                        properties.SetAttr(133, TextBoxWrapMode.None);
                    }
                    else
                    {
                        properties.SetAttr(133, TextBoxWrapMode.Square);
                    }
                    break;
            }
        }

        // A missing relation counts the same as any relation other than Line, so the collected
        // alignment, None by default, is stored.
        object verticalRelation = properties.GetAttr(914);
        if (verticalRelation == null || (RelativeVerticalPosition)verticalRelation != RelativeVerticalPosition.Line)
        {
            properties.SetAttr(913, verticalAlignment);
        }
        // The as cast yields null when the found item is not a ValueRecord, and in that case the
        // line-cap block below is skipped.
        ValueRecord strokeRecord = reader.StyleTable().Find(strokeId, null, false, false) as ValueRecord;
        // Dashing is worked out from the stroked value together with the record, and it is stored
        // only when it differs from Solid.
        LineDashing lineDashing = ValueConverter2.ParseLineDashing(stroked, strokeRecord);
        if (lineDashing != LineDashing.Solid)
        {
            properties.SetAttr(462, lineDashing);
        }
        if (strokeRecord != null)
        {
            // One value of the record's primary string gives a round cap, any other non-empty
            // value gives a flat cap, and an empty value leaves key 471 unset.
            if (strokeRecord.GetPrimary() == BookmarkStart.DecryptString("", 10))
            {
                properties.SetAttr(471, WelriTec.Core.DataStreamParser.Escher.LineCap.Round);
            }
            else if (CommonHelper.IsNotNullOrEmpty(strokeRecord.GetPrimary()))
            {
                properties.SetAttr(471, WelriTec.Core.DataStreamParser.Escher.LineCap.Flat);
            }
        }
        // forceBorders is true whenever stroked differs from the compared string, and that
        // includes the case where no stroked attribute was seen and stroked is null.
        ApplyBorders(properties, (BreakRecord)shape, stroked != BookmarkStart.DecryptString("", 10));
        ApplyArrowStyle(startArrow, properties, true);
        ApplyArrowStyle(endArrow, properties, false);
        // Like the stroke record, a found item of another type becomes null, and ApplyFillStyle
        // then reads nothing from a record.
        ShapeStyleRecord fillRecord = reader.StyleTable().Find(fillId, null, false, false) as ShapeStyleRecord;
        ApplyFillStyle(properties, fillType, fillRecord);
        if (properties.Count > 0)
        {
            shape.SetProperties(properties);
        }
    }

    /// <summary>
    /// A null fillType means no fill attribute was seen, and then the bag is left untouched. The
    /// first compared value stores false under key 443 and stops. Any other value stores true, sets
    /// the fill type under key 384 from fillType and the record, and may then copy the record's
    /// colour and percentage fields.
    /// </summary>
    private static void ApplyFillStyle(ShapePropertyBag properties, string fillType, ShapeStyleRecord fill)
    {
        if (fillType == null)
        {
            return;
        }
        if (fillType == BookmarkStart.DecryptString("", 18))
        {
            properties.SetAttr(443, false);
            return;
        }
        properties.SetAttr(443, true);
        properties.SetAttr(384, ValueConverter2.ParseFillType(fillType, fill));
        if (fillType != BookmarkStart.DecryptString("", 18) || fill == null)
        {
            return;
        }
        // Each record field is copied only when it is non-empty, so a missing field keeps whatever
        // the bag already holds, such as a value from the attribute walk.
        if (CommonHelper.IsNotNullOrEmpty(fill.GetFirstBookmark()))
        {
            properties.SetAttr(385, DocumentFormatHelper.ParseHexColor(fill.GetFirstBookmark()));
        }
        if (CommonHelper.IsNotNullOrEmpty(fill.GetLastBookmark()))
        {
            properties.SetAttr(387, DocumentFormatHelper.ParseHexColor(fill.GetLastBookmark()));
        }
        if (CommonHelper.IsNotNullOrEmpty(fill.GetCategory()))
        {
            properties.SetAttr(386, DocumentFormatHelper.ParsePercentInt(fill.GetCategory()));
        }
        if (CommonHelper.IsNotNullOrEmpty(fill.GetStatus()))
        {
            properties.SetAttr(388, DocumentFormatHelper.ParsePercentInt(fill.GetStatus()));
        }
        if (CommonHelper.IsNotNullOrEmpty(fill.GetAuthor()))
        {
            properties.SetAttr(397, DocumentFormatHelper.ParsePercentValue(fill.GetAuthor()));
        }
        if (CommonHelper.IsNotNullOrEmpty(fill.GetSubject()))
        {
            properties.SetAttr(398, DocumentFormatHelper.ParsePercentValue(fill.GetSubject()));
        }
        if (CommonHelper.IsNotNullOrEmpty(fill.GetKeywords()))
        {
            // Integer division truncates; for example a parsed 25 stores 2 and a parsed 9 stores
            // 0.
            properties.SetAttr(395, DocumentFormatHelper.ParseMeasurementInt(fill.GetKeywords()) / 10);
        }
        if (fill.GetTitle() == BookmarkStart.DecryptString("", 18))
        {
            properties.SetAttr(396, -1);
        }
        if (fill.GetTitle() == BookmarkStart.DecryptString("", 18))
        {
            properties.SetAttr(396, 100);
        }
    }

    /// <summary>
    /// The arrow value is converted to twips and compared against six exact sizes; any other size
    /// leaves the bag unchanged. The start arrow uses keys 466 and 464 and the end arrow uses 468
    /// and 465.
    /// </summary>
    private static void ApplyArrowStyle(string arrow, ShapePropertyBag properties, bool isStart)
    {
        if (!CommonHelper.IsNotNullOrEmpty(arrow))
        {
            return;
        }
        int size = DocumentFormatHelper.ParseMeasurementToTwips(arrow);
        int widthKey = isStart ? 466 : 468;
        int typeKey = isStart ? 464 : 465;
        // 140, 210 and 350 set only the width (narrow, medium, wide), while 245, 315 and 420 also
        // set the Open type with the same widths in that order. For example, 315 twips on the end
        // arrow stores Open under 465 and Medium under 468.
        switch (size)
        {
            case 140:
                properties.SetAttr(widthKey, StrokeArrowWidth.Narrow);
                break;
            case 210:
                properties.SetAttr(widthKey, StrokeArrowWidth.Medium);
                break;
            case 245:
                properties.SetAttr(typeKey, WelriTec.Fields.Shape.ArrowType.Open);
                properties.SetAttr(widthKey, StrokeArrowWidth.Narrow);
                break;
            case 315:
                properties.SetAttr(typeKey, WelriTec.Fields.Shape.ArrowType.Open);
                properties.SetAttr(widthKey, StrokeArrowWidth.Medium);
                break;
            case 350:
                properties.SetAttr(widthKey, StrokeArrowWidth.Wide);
                break;
            case 420:
                properties.SetAttr(typeKey, WelriTec.Fields.Shape.ArrowType.Open);
                properties.SetAttr(widthKey, StrokeArrowWidth.Wide);
                break;
        }
    }

    /// <summary>
    /// The record's settings were filled during the attribute walk.
    /// </summary>
    private static void ApplyBorders(ShapePropertyBag properties, BreakRecord record, bool forceBorders)
    {
        LayoutSettings2 borders = record.GetBorderSettings();
        FormattingSettings spacing = record.GetSpacingSettings();
        record.GetLineSettings();
        // Each side is handled on its own: it is converted when it has a border with a non-zero
        // style, when forceBorders is set, or when its spacing is non-zero. The same test repeats
        // for bottom, left and right, and a side failing all three keeps its existing border in
        // the bag.
        if ((borders.GetTopBorder() != null && borders.GetTopBorder().GetStyle() != 0) || forceBorders || spacing.GetTopSpacing() != 0)
        {
            BorderFormatter.ApplyBorderStyle(properties.GetBorders().Top, BorderConverter.ToBorderData(borders.GetTopBorder(), spacing.GetTopSpacing(), 0));
        }
        if ((borders.GetBottomBorder() != null && borders.GetBottomBorder().GetStyle() != 0) || forceBorders || spacing.GetBottomSpacing() != 0)
        {
            BorderFormatter.ApplyBorderStyle(properties.GetBorders().Bottom, BorderConverter.ToBorderData(borders.GetBottomBorder(), spacing.GetBottomSpacing(), 0));
        }
        if ((borders.GetLeftBorder() != null && borders.GetLeftBorder().GetStyle() != 0) || forceBorders || spacing.GetLeftSpacing() != 0)
        {
            BorderFormatter.ApplyBorderStyle(properties.GetBorders().Left, BorderConverter.ToBorderData(borders.GetLeftBorder(), spacing.GetLeftSpacing(), 0));
        }
        if ((borders.GetRightBorder() != null && borders.GetRightBorder().GetStyle() != 0) || forceBorders || spacing.GetRightSpacing() != 0)
        {
            BorderFormatter.ApplyBorderStyle(properties.GetBorders().Right, BorderConverter.ToBorderData(borders.GetRightBorder(), spacing.GetRightSpacing(), 0));
        }
    }
}
