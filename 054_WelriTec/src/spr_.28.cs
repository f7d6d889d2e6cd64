/// <summary>
/// Converts document formatting and layout values between WelriTec enum types and their text forms,
/// in both directions, plus a few enum-to-enum and integer conversions. Some conversions are chains
/// of string comparisons or switch statements over strings returned by WelriTec.BookmarkStart.b.
/// The others pass one of twenty static Hashtables, the input and a fallback to ti.ᜀ, then cast the
/// object that comes back. The static constructor creates every table and passes each of ten flat
/// object arrays, together with its pair of tables, to ti.ᜁ. The runtime runs that constructor
/// once, before any member here is used, so every lookup sees the same shared tables.
/// </summary>
internal class sprᬺ
{
    /// <summary>
    /// Passed to ti.ᜀ by ᜎ, with the text to read as the key. The static constructor creates it and
    /// passes it to ti.ᜁ along with the fontPitches array. Being readonly fixes only the field
    /// reference, not the table's entries.
    /// </summary>
    private static readonly System.Collections.Hashtable fontPitchByName;

    /// <summary>
    /// Passed to ti.ᜀ by ᜀ(FontPitch), with the boxed FontPitch as the key. Hashtable holds plain
    /// objects, so every enum key or value is boxed going in, and every result is cast back by the
    /// caller.
    /// </summary>
    private static readonly System.Collections.Hashtable nameByFontPitch;

    /// <summary>
    /// Passed to ti.ᜀ by ᜍ. It goes into the same ti.ᜁ call as nameByRelativeHeight, so both tables
    /// are built from the one six-pair relativeHeights array.
    /// </summary>
    private static readonly System.Collections.Hashtable relativeHeightByName;

    /// <summary>
    /// Passed to ti.ᜀ by ᜀ(RelativeHeight), keyed by the boxed RelativeHeight argument.
    /// </summary>
    private static readonly System.Collections.Hashtable nameByRelativeHeight;

    /// <summary>
    /// Passed to ti.ᜀ by ᜌ. It is built in the same ti.ᜁ call as nameByRelativeWidth, from the
    /// relativeWidths array.
    /// </summary>
    private static readonly System.Collections.Hashtable relativeWidthByName;

    /// <summary>
    /// Passed to ti.ᜀ by ᜀ(RelativeWidth), keyed by the boxed RelativeWidth argument.
    /// </summary>
    private static readonly System.Collections.Hashtable nameByRelativeWidth;

    /// <summary>
    /// Shared by two readers. ᜋ casts its result to VerticalRelation and ᜀ(string,
    /// RelativeVerticalPosition) casts it to RelativeVerticalPosition, while the constructor builds
    /// it from an array of VerticalOrigin values. Any change to this table's contents reaches both
    /// readers at once.
    /// </summary>
    private static readonly System.Collections.Hashtable verticalOriginByName;

    /// <summary>
    /// Passed to ti.ᜀ by ᜀ(VerticalOrigin), the writer that turns origin values back into text.
    /// </summary>
    private static readonly System.Collections.Hashtable nameByVerticalOrigin;

    /// <summary>
    /// Passed to ti.ᜀ by ᜊ, whose result is cast to RelativeHorizontalPosition. The constructor
    /// builds it from an array of HorizontalOrigin values.
    /// </summary>
    private static readonly System.Collections.Hashtable horizontalOriginByName;

    /// <summary>
    /// Passed to ti.ᜀ by ᜀ(HorizontalOrigin), keyed by the boxed origin value.
    /// </summary>
    private static readonly System.Collections.Hashtable nameByHorizontalOrigin;

    /// <summary>
    /// Passed to ti.ᜀ by ᜉ. It is built from the horizontalPositions array, whose first pair holds
    /// HorizontalPosition.None.
    /// </summary>
    private static readonly System.Collections.Hashtable horizontalPositionByName;

    /// <summary>
    /// Shared by ᜀ(HorizontalPosition) and ᜀ(ShapeHorizontalAlignment). Each passes its own boxed
    /// argument as the key, but the constructor builds this table only from an array of
    /// HorizontalPosition values.
    /// </summary>
    private static readonly System.Collections.Hashtable nameByHorizontalPosition;

    /// <summary>
    /// Passed to ti.ᜀ by ᜈ. It is built from the verticalPositions array.
    /// </summary>
    private static readonly System.Collections.Hashtable verticalPositionByName;

    /// <summary>
    /// Shared by ᜀ(VerticalPosition) and ᜀ(ShapeVerticalAlignment). Each passes its own boxed
    /// argument as the key, while the constructor builds this table from VerticalPosition values
    /// only.
    /// </summary>
    private static readonly System.Collections.Hashtable nameByVerticalPosition;

    /// <summary>
    /// Passed to ti.ᜀ by ᜇ. It is built from the 534-slot styleIdentifiers array, which holds 267
    /// text and identifier pairs.
    /// </summary>
    private static readonly System.Collections.Hashtable styleIdentifierByName;

    /// <summary>
    /// Passed to ti.ᜀ by ᜀ(StyleIdentifier, string), where the caller's defaultName serves as the
    /// fallback.
    /// </summary>
    private static readonly System.Collections.Hashtable nameByStyleIdentifier;

    /// <summary>
    /// Passed to ti.ᜀ by ᜆ. Both sides of its source array are strings, so the text given in and
    /// the result given back are both strings.
    /// </summary>
    private static readonly System.Collections.Hashtable mappedStyleNameByName;

    /// <summary>
    /// Passed to ti.ᜀ by ᜅ, which works in the opposite direction to ᜆ over the same styleNames
    /// array.
    /// </summary>
    private static readonly System.Collections.Hashtable nameByMappedStyleName;

    /// <summary>
    /// Passed to ti.ᜀ by ᜄ, with Size800x600 as the fallback.
    /// </summary>
    private static readonly System.Collections.Hashtable screenSizeByName;

    /// <summary>
    /// Passed to ti.ᜀ by ᜀ(ScreenSize), keyed by the boxed ScreenSize argument.
    /// </summary>
    private static readonly System.Collections.Hashtable nameByScreenSize;

    /// <summary>
    /// Reads a frameset border kind by testing the input against strings from BookmarkStart.b, in
    /// order, and returning the first match. The == operator on strings compares ordinally and is
    /// case-sensitive. Text that differs only in letter case or surrounding spaces therefore
    /// matches nothing and ends up as Raised.
    /// </summary>
    internal static WelriTec.Formatting.FramesetBorderType ᜑ(string value)
    {
        // Null is caught first so it never reaches the comparisons. It yields the same Raised as
        // text that matches no branch.
        if (value == null)
        {
            return WelriTec.Formatting.FramesetBorderType.Raised;
        }
        // Each branch calls b again on every invocation and nothing is cached. The work grows with
        // the number of branches tested before a match.
        if (value == WelriTec.BookmarkStart.b("", 10))
        {
            return WelriTec.Formatting.FramesetBorderType.Simple;
        }
        if (value == WelriTec.BookmarkStart.b("", 10))
        {
            return WelriTec.Formatting.FramesetBorderType.None;
        }
        // Raised is the catch-all, so any text that matches neither branch above comes back as
        // Raised.
        return WelriTec.Formatting.FramesetBorderType.Raised;
    }

    /// <summary>
    /// Writes a frameset border kind. Only None and Simple have text of their own. Raised, which ᜑ
    /// returns for null and unmatched input, falls into the default branch together with any other
    /// value and is written as an empty string.
    /// </summary>
    internal static string ᜀ(WelriTec.Formatting.FramesetBorderType value)
    {
        // The switch compares the enum's value exactly. A value cast from an integer that names no
        // member of the enum also lands in the default branch.
        switch (value)
        {
            case WelriTec.Formatting.FramesetBorderType.None:
                return WelriTec.BookmarkStart.b("", 19);
            case WelriTec.Formatting.FramesetBorderType.Simple:
                return WelriTec.BookmarkStart.b("", 19);
            default:
                return "";
        }
    }

    /// <summary>
    /// Reads a frame layout direction using the same shape as ᜑ. Null and unmatched text both give
    /// None, so after the call a missing value and an unknown one cannot be told apart.
    /// </summary>
    internal static WelriTec.Formatting.FrameLayoutType ᜐ(string value)
    {
        if (value == null)
        {
            return WelriTec.Formatting.FrameLayoutType.None;
        }
        // The branches are tested top to bottom and the first match wins. If the strings for both
        // directions were equal, Vertical could never be returned.
        if (value == WelriTec.BookmarkStart.b("", 1))
        {
            return WelriTec.Formatting.FrameLayoutType.Horizontal;
        }
        if (value == WelriTec.BookmarkStart.b("", 1))
        {
            return WelriTec.Formatting.FrameLayoutType.Vertical;
        }
        return WelriTec.Formatting.FrameLayoutType.None;
    }

    /// <summary>
    /// Writes a frame layout direction. Vertical and Horizontal get text from b, while None and any
    /// other value give an empty string.
    /// </summary>
    internal static string ᜀ(WelriTec.Formatting.FrameLayoutType value)
    {
        switch (value)
        {
            case WelriTec.Formatting.FrameLayoutType.Vertical:
                return WelriTec.BookmarkStart.b("", 9);
            case WelriTec.Formatting.FrameLayoutType.Horizontal:
                return WelriTec.BookmarkStart.b("", 9);
            default:
                return "";
        }
    }

    /// <summary>
    /// Reads a table conditional-formatting code by testing thirteen strings in a fixed order and
    /// returning the code of the first one equal to the input. Null and text matching none of them
    /// give None. None is reached only as the fallback and has no spelling of its own in this
    /// method.
    /// </summary>
    internal static WelriTec.Documents.ConditionalFormattingCode ᜏ(string value)
    {
        if (value == null)
        {
            return WelriTec.Documents.ConditionalFormattingCode.None;
        }
        // Each comparison is ordinal and case-sensitive, like the other string readers in this
        // class. Reordering these branches matters only if two of the strings could be equal.
        if (value == WelriTec.BookmarkStart.b("", 4))
        {
            return WelriTec.Documents.ConditionalFormattingCode.OddRowBanding;
        }
        if (value == WelriTec.BookmarkStart.b("", 4))
        {
            return WelriTec.Documents.ConditionalFormattingCode.OddColumnBanding;
        }
        if (value == WelriTec.BookmarkStart.b("", 4))
        {
            return WelriTec.Documents.ConditionalFormattingCode.EvenRowBanding;
        }
        if (value == WelriTec.BookmarkStart.b("", 4))
        {
            return WelriTec.Documents.ConditionalFormattingCode.EvenColumnBanding;
        }
        if (value == WelriTec.BookmarkStart.b("", 4))
        {
            return WelriTec.Documents.ConditionalFormattingCode.FirstColumn;
        }
        if (value == WelriTec.BookmarkStart.b("", 4))
        {
            return WelriTec.Documents.ConditionalFormattingCode.FirstRow;
        }
        if (value == WelriTec.BookmarkStart.b("", 4))
        {
            return WelriTec.Documents.ConditionalFormattingCode.LastColumn;
        }
        if (value == WelriTec.BookmarkStart.b("", 4))
        {
            return WelriTec.Documents.ConditionalFormattingCode.LastRow;
        }
        if (value == WelriTec.BookmarkStart.b("", 4))
        {
            return WelriTec.Documents.ConditionalFormattingCode.FirstRowLastCell;
        }
        if (value == WelriTec.BookmarkStart.b("", 4))
        {
            return WelriTec.Documents.ConditionalFormattingCode.FirstRowFirstCell;
        }
        if (value == WelriTec.BookmarkStart.b("", 4))
        {
            return WelriTec.Documents.ConditionalFormattingCode.LastRowLastCell;
        }
        if (value == WelriTec.BookmarkStart.b("", 4))
        {
            return WelriTec.Documents.ConditionalFormattingCode.LastRowFirstCell;
        }
        if (value == WelriTec.BookmarkStart.b("", 4))
        {
            return WelriTec.Documents.ConditionalFormattingCode.WholeTable;
        }
        // Reached for any non-null text that matched none of the thirteen comparisons above.
        return WelriTec.Documents.ConditionalFormattingCode.None;
    }

    /// <summary>
    /// Writes a conditional-formatting code. Unlike the other writers in this class, the default
    /// branch also returns text from b rather than an empty string. None, and any value without a
    /// case, therefore still produce text.
    /// </summary>
    internal static string ᜀ(WelriTec.Documents.ConditionalFormattingCode value)
    {
        switch (value)
        {
            // The thirteen cases match the thirteen codes that ᜏ can return, so each code that
            // reader produces has its own branch here.
            case WelriTec.Documents.ConditionalFormattingCode.OddRowBanding:
                return WelriTec.BookmarkStart.b("", 2);
            case WelriTec.Documents.ConditionalFormattingCode.OddColumnBanding:
                return WelriTec.BookmarkStart.b("", 2);
            case WelriTec.Documents.ConditionalFormattingCode.EvenRowBanding:
                return WelriTec.BookmarkStart.b("", 2);
            case WelriTec.Documents.ConditionalFormattingCode.EvenColumnBanding:
                return WelriTec.BookmarkStart.b("", 2);
            case WelriTec.Documents.ConditionalFormattingCode.FirstColumn:
                return WelriTec.BookmarkStart.b("", 2);
            case WelriTec.Documents.ConditionalFormattingCode.FirstRow:
                return WelriTec.BookmarkStart.b("", 2);
            case WelriTec.Documents.ConditionalFormattingCode.LastColumn:
                return WelriTec.BookmarkStart.b("", 2);
            case WelriTec.Documents.ConditionalFormattingCode.LastRow:
                return WelriTec.BookmarkStart.b("", 2);
            case WelriTec.Documents.ConditionalFormattingCode.FirstRowLastCell:
                return WelriTec.BookmarkStart.b("", 2);
            case WelriTec.Documents.ConditionalFormattingCode.FirstRowFirstCell:
                return WelriTec.BookmarkStart.b("", 2);
            case WelriTec.Documents.ConditionalFormattingCode.LastRowLastCell:
                return WelriTec.BookmarkStart.b("", 2);
            case WelriTec.Documents.ConditionalFormattingCode.LastRowFirstCell:
                return WelriTec.BookmarkStart.b("", 2);
            case WelriTec.Documents.ConditionalFormattingCode.WholeTable:
                return WelriTec.BookmarkStart.b("", 2);
            default:
                // None has no case label and ends up here, together with any integer cast to the
                // enum that names no member.
                return WelriTec.BookmarkStart.b("", 2);
        }
    }

    /// <summary>
    /// Reads a font pitch by passing fontPitchByName, the text and FontPitch.Default to ti.ᜀ, then
    /// casting the returned object to FontPitch. Default is also one of the three values registered
    /// in the constructor, so it can come back either for its own text or as the fallback.
    /// </summary>
    internal static WelriTec.Documents.FontPitch ᜎ(string value)
    {
        return (WelriTec.Documents.FontPitch)ti.ᜀ((System.Collections.IDictionary)fontPitchByName, value, WelriTec.Documents.FontPitch.Default);
    }

    /// <summary>
    /// Writes a font pitch by passing nameByFontPitch, the boxed value and an empty-string fallback
    /// to ti.ᜀ, then casting the result to string.
    /// </summary>
    internal static string ᜀ(WelriTec.Documents.FontPitch value)
    {
        return (string)ti.ᜀ((System.Collections.IDictionary)nameByFontPitch, value, "");
    }

    /// <summary>
    /// Reads a relative height with Page as the fallback. Page is also one of the six heights the
    /// constructor registers.
    /// </summary>
    internal static WelriTec.RelativeHeight ᜍ(string value)
    {
        return (WelriTec.RelativeHeight)ti.ᜀ((System.Collections.IDictionary)relativeHeightByName, value, WelriTec.RelativeHeight.Page);
    }

    /// <summary>
    /// Writes a relative height through nameByRelativeHeight, with an empty string as the fallback.
    /// </summary>
    internal static string ᜀ(WelriTec.RelativeHeight value)
    {
        return (string)ti.ᜀ((System.Collections.IDictionary)nameByRelativeHeight, value, "");
    }

    /// <summary>
    /// Reads a relative width with Page as the fallback, mirroring ᜍ but using the width tables.
    /// </summary>
    internal static WelriTec.RelativeWidth ᜌ(string value)
    {
        return (WelriTec.RelativeWidth)ti.ᜀ((System.Collections.IDictionary)relativeWidthByName, value, WelriTec.RelativeWidth.Page);
    }

    /// <summary>
    /// Writes a relative width through nameByRelativeWidth, with an empty string as the fallback.
    /// </summary>
    internal static string ᜀ(WelriTec.RelativeWidth value)
    {
        return (string)ti.ᜀ((System.Collections.IDictionary)nameByRelativeWidth, value, "");
    }

    /// <summary>
    /// Reads a VerticalRelation from verticalOriginByName, with Margin as the fallback, and casts
    /// the result to VerticalRelation. The table itself is built from VerticalOrigin values in the
    /// constructor.
    /// </summary>
    internal static WelriTec.VerticalRelation ᜋ(string value)
    {
        return (WelriTec.VerticalRelation)ti.ᜀ((System.Collections.IDictionary)verticalOriginByName, value, WelriTec.VerticalRelation.Margin);
    }

    /// <summary>
    /// Uses the same table as ᜋ, but the caller supplies the fallback and the result is cast to
    /// RelativeVerticalPosition. Each call site therefore decides what unknown or null-free
    /// unmatched text turns into.
    /// </summary>
    internal static WelriTec.RelativeVerticalPosition ᜀ(string value, WelriTec.RelativeVerticalPosition defaultValue)
    {
        return (WelriTec.RelativeVerticalPosition)ti.ᜀ((System.Collections.IDictionary)verticalOriginByName, value, defaultValue);
    }

    /// <summary>
    /// Writes a vertical origin through nameByVerticalOrigin, with an empty string as the fallback.
    /// </summary>
    internal static string ᜀ(WelriTec.Documents.VerticalOrigin value)
    {
        return (string)ti.ᜀ((System.Collections.IDictionary)nameByVerticalOrigin, value, "");
    }

    /// <summary>
    /// Reads a RelativeHorizontalPosition from horizontalOriginByName, with Column as the fallback.
    /// ᜀ(RelativeHorizontalPosition) below also turns unknown positions into Column.
    /// </summary>
    internal static WelriTec.RelativeHorizontalPosition ᜊ(string value)
    {
        return (WelriTec.RelativeHorizontalPosition)ti.ᜀ((System.Collections.IDictionary)horizontalOriginByName, value, WelriTec.RelativeHorizontalPosition.Column);
    }

    /// <summary>
    /// Writes a horizontal origin through nameByHorizontalOrigin, with an empty string as the
    /// fallback.
    /// </summary>
    internal static string ᜀ(WelriTec.Documents.HorizontalOrigin value)
    {
        return (string)ti.ᜀ((System.Collections.IDictionary)nameByHorizontalOrigin, value, "");
    }

    /// <summary>
    /// Reads a horizontal position with None as the fallback. None is also registered, in the first
    /// pair of the horizontalPositions array.
    /// </summary>
    internal static WelriTec.HorizontalPosition ᜉ(string value)
    {
        return (WelriTec.HorizontalPosition)ti.ᜀ((System.Collections.IDictionary)horizontalPositionByName, value, WelriTec.HorizontalPosition.None);
    }

    /// <summary>
    /// Writes a horizontal position through nameByHorizontalPosition, with an empty string as the
    /// fallback.
    /// </summary>
    internal static string ᜀ(WelriTec.HorizontalPosition value)
    {
        return (string)ti.ᜀ((System.Collections.IDictionary)nameByHorizontalPosition, value, "");
    }

    /// <summary>
    /// Writes a shape horizontal alignment through the same table as ᜀ(HorizontalPosition). The key
    /// is the boxed ShapeHorizontalAlignment argument and the fallback is an empty string.
    /// </summary>
    internal static string ᜀ(WelriTec.ShapeHorizontalAlignment value)
    {
        return (string)ti.ᜀ((System.Collections.IDictionary)nameByHorizontalPosition, value, "");
    }

    /// <summary>
    /// Reads a vertical position with None as the fallback. None is also registered, in the first
    /// pair of the verticalPositions array.
    /// </summary>
    internal static WelriTec.VerticalPosition ᜈ(string value)
    {
        return (WelriTec.VerticalPosition)ti.ᜀ((System.Collections.IDictionary)verticalPositionByName, value, WelriTec.VerticalPosition.None);
    }

    /// <summary>
    /// Maps a HorizontalRelation onto a HorizontalOrigin and covers only Column, Margin and Page.
    /// Any other relation becomes Column, so origins such as Character or the four margin areas are
    /// never produced here.
    /// </summary>
    internal static WelriTec.Documents.HorizontalOrigin ᜀ(WelriTec.HorizontalRelation value)
    {
        switch (value)
        {
            case WelriTec.HorizontalRelation.Column:
                return WelriTec.Documents.HorizontalOrigin.Column;
            case WelriTec.HorizontalRelation.Margin:
                return WelriTec.Documents.HorizontalOrigin.Margin;
            case WelriTec.HorizontalRelation.Page:
                return WelriTec.Documents.HorizontalOrigin.Page;
            default:
                return WelriTec.Documents.HorizontalOrigin.Column;
        }
    }

    /// <summary>
    /// Maps a RelativeHorizontalPosition onto a HorizontalRelation for the same three values, and
    /// any other position becomes Column. Chained with ᜀ(HorizontalRelation) and
    /// ᜀ(HorizontalOrigin), a position can be turned back into text. For example, Page gives
    /// HorizontalRelation.Page, then HorizontalOrigin.Page, then whatever nameByHorizontalOrigin
    /// returns for it.
    /// </summary>
    internal static WelriTec.HorizontalRelation ᜀ(WelriTec.RelativeHorizontalPosition value)
    {
        switch (value)
        {
            case WelriTec.RelativeHorizontalPosition.Margin:
                return WelriTec.HorizontalRelation.Margin;
            case WelriTec.RelativeHorizontalPosition.Page:
                return WelriTec.HorizontalRelation.Page;
            case WelriTec.RelativeHorizontalPosition.Column:
                return WelriTec.HorizontalRelation.Column;
            default:
                return WelriTec.HorizontalRelation.Column;
        }
    }

    /// <summary>
    /// Writes a vertical position through nameByVerticalPosition, with an empty string as the
    /// fallback.
    /// </summary>
    internal static string ᜀ(WelriTec.VerticalPosition value)
    {
        return (string)ti.ᜀ((System.Collections.IDictionary)nameByVerticalPosition, value, "");
    }

    /// <summary>
    /// Writes a shape vertical alignment through the same table as ᜀ(VerticalPosition), keyed by
    /// the boxed ShapeVerticalAlignment argument.
    /// </summary>
    internal static string ᜀ(WelriTec.ShapeVerticalAlignment value)
    {
        return (string)ti.ᜀ((System.Collections.IDictionary)nameByVerticalPosition, value, "");
    }

    /// <summary>
    /// Reads a built-in style identifier with User as the fallback. User is not among the 267
    /// identifiers registered in the constructor, so it comes back only for text that is not in the
    /// table.
    /// </summary>
    internal static WelriTec.Documents.StyleIdentifier ᜇ(string value)
    {
        return (WelriTec.Documents.StyleIdentifier)ti.ᜀ((System.Collections.IDictionary)styleIdentifierByName, value, WelriTec.Documents.StyleIdentifier.User);
    }

    /// <summary>
    /// Writes a style identifier, and the caller's defaultName is returned when the identifier has
    /// no entry. Because User is not registered, a User identifier gets defaultName, which lets the
    /// caller keep the style's own name.
    /// </summary>
    internal static string ᜀ(WelriTec.Documents.StyleIdentifier value, string defaultName)
    {
        return (string)ti.ᜀ((System.Collections.IDictionary)nameByStyleIdentifier, value, defaultName);
    }

    /// <summary>
    /// Translates a style name into its mapped counterpart, passing the input itself as the
    /// fallback. A name without an entry therefore passes through unchanged, and the result is
    /// always cast to string.
    /// </summary>
    internal static string ᜆ(string value)
    {
        return (string)ti.ᜀ((System.Collections.IDictionary)mappedStyleNameByName, value, value);
    }

    /// <summary>
    /// Does the opposite translation to ᜆ through nameByMappedStyleName, again passing the input as
    /// its own fallback.
    /// </summary>
    internal static string ᜅ(string value)
    {
        return (string)ti.ᜀ((System.Collections.IDictionary)nameByMappedStyleName, value, value);
    }

    /// <summary>
    /// Reads a screen size with Size800x600 as the fallback. Size800x600 is also the last pair
    /// registered in the screenSizes array.
    /// </summary>
    internal static WelriTec.ScreenSize ᜄ(string value)
    {
        return (WelriTec.ScreenSize)ti.ᜀ((System.Collections.IDictionary)screenSizeByName, value, WelriTec.ScreenSize.Size800x600);
    }

    /// <summary>
    /// Writes a screen size through nameByScreenSize, with an empty string as the fallback.
    /// </summary>
    internal static string ᜀ(WelriTec.ScreenSize value)
    {
        return (string)ti.ᜀ((System.Collections.IDictionary)nameByScreenSize, value, "");
    }

    /// <summary>
    /// Reads an FtsWidth by testing three strings. The third maps explicitly to Auto, the same
    /// value that null and unmatched text give. Auto thus has its own spelling and also serves as
    /// the catch-all.
    /// </summary>
    internal static WelriTec.FtsWidth ᜃ(string value)
    {
        if (value == null)
        {
            return WelriTec.FtsWidth.Auto;
        }
        // Branch order decides the result only if two strings are equal, in which case the earlier
        // branch wins.
        if (value == WelriTec.BookmarkStart.b("", 11))
        {
            return WelriTec.FtsWidth.Percentage;
        }
        if (value == WelriTec.BookmarkStart.b("", 11))
        {
            return WelriTec.FtsWidth.Point;
        }
        if (value == WelriTec.BookmarkStart.b("", 11))
        {
            return WelriTec.FtsWidth.Auto;
        }
        return WelriTec.FtsWidth.Auto;
    }

    /// <summary>
    /// Reads a WidthType with the same layout as ᜃ, except that the second branch yields Twip where
    /// ᜃ yields Point. Null, the third string and unmatched text all give Auto.
    /// </summary>
    internal static WelriTec.WidthType ᜂ(string value)
    {
        if (value == null)
        {
            return WelriTec.WidthType.Auto;
        }
        if (value == WelriTec.BookmarkStart.b("", 8))
        {
            return WelriTec.WidthType.Percentage;
        }
        if (value == WelriTec.BookmarkStart.b("", 8))
        {
            return WelriTec.WidthType.Twip;
        }
        if (value == WelriTec.BookmarkStart.b("", 8))
        {
            return WelriTec.WidthType.Auto;
        }
        return WelriTec.WidthType.Auto;
    }

    /// <summary>
    /// Writes an FtsWidth. Auto, Percentage and Point each get text from b, and any other value,
    /// such as an integer cast to the enum, gives an empty string.
    /// </summary>
    internal static string ᜀ(WelriTec.FtsWidth value)
    {
        switch (value)
        {
            case WelriTec.FtsWidth.Auto:
                return WelriTec.BookmarkStart.b("", 8);
            case WelriTec.FtsWidth.Percentage:
                return WelriTec.BookmarkStart.b("", 8);
            case WelriTec.FtsWidth.Point:
                return WelriTec.BookmarkStart.b("", 8);
            default:
                return "";
        }
    }

    /// <summary>
    /// Reads a texture or shading style. The first three branches accept one spelling each. Every
    /// later branch accepts either of two spellings joined with ||, so text equal to either
    /// spelling of a pattern yields that pattern. Branches are tested top to bottom and the first
    /// match wins.
    /// </summary>
    internal static WelriTec.TextureStyle ᜁ(string value)
    {
        if (value == null)
        {
            // Null gives TextureNone, the same value as the first branch and as the final
            // fallback.
            return WelriTec.TextureStyle.TextureNone;
        }
        if (value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.TextureNone;
        }
        if (value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.TextureNil;
        }
        if (value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.TextureSolid;
        }
        // The || stops at the first spelling that matches, so the second call to b in a branch
        // runs only when the first spelling differs from the input.
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.TextureDarkHorizontal;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.TextureDarkVertical;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.TextureDarkDiagonalDown;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.TextureDarkDiagonalUp;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.TextureDarkCross;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.TextureDarkDiagonalCross;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.TextureHorizontal;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.TextureVertical;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.TextureDiagonalDown;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.TextureDiagonalUp;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.TextureCross;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.TextureDiagonalCross;
        }
        // Percentage shades are read only at the steps listed from here on, 5 up to 95. Values
        // such as Texture2Pt5Percent or Texture17Pt5Percent, which the writer below handles, are
        // never returned by this method.
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture5Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture10Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture12Pt5Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture15Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture20Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture25Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture30Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture35Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture37Pt5Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture40Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture45Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture50Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture55Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture60Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture62Pt5Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture65Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture70Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture75Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture80Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture85Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture87Pt5Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture90Percent;
        }
        if (value == WelriTec.BookmarkStart.b("", 9) || value == WelriTec.BookmarkStart.b("", 9))
        {
            return WelriTec.TextureStyle.Texture95Percent;
        }
        // Unmatched non-null text gives TextureNone, the same result as null.
        return WelriTec.TextureStyle.TextureNone;
    }

    /// <summary>
    /// Writes a texture style in one of two spellings, chosen by alternate. TextureNone and
    /// TextureSolid have a single spelling whatever alternate is. Every value that ᜁ can return has
    /// a case here or is handled by the TextureNil branch in the default.
    /// </summary>
    internal static string ᜀ(WelriTec.TextureStyle value, bool alternate)
    {
        switch (value)
        {
            case WelriTec.TextureStyle.TextureNone:
                return WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.TextureSolid:
                return WelriTec.BookmarkStart.b("", 18);
            // The cases are not in numeric order. The first group holds whole-number steps such as
            // 5, 10 and 20. The group starting at Texture2Pt5Percent mixes the half steps with the
            // remaining whole steps, such as 15 and 35. Order does not matter because each label
            // is matched exactly.
            case WelriTec.TextureStyle.Texture5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture10Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture20Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture25Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture30Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture40Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture50Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture60Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture70Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture75Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture80Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture90Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            // The dark and plain hatch patterns follow the same two-spelling rule as the
            // percentage shades, matching the two spellings that ᜁ accepts for each of them.
            case WelriTec.TextureStyle.TextureDarkHorizontal:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.TextureDarkVertical:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.TextureDarkDiagonalDown:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.TextureDarkDiagonalUp:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.TextureDarkCross:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.TextureDarkDiagonalCross:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.TextureHorizontal:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.TextureVertical:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.TextureDiagonalDown:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.TextureDiagonalUp:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.TextureCross:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.TextureDiagonalCross:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            // From here on the cases include half-step shades that ᜁ never produces. They are
            // written when the value comes from elsewhere.
            case WelriTec.TextureStyle.Texture2Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture7Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture12Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture15Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture17Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture22Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture27Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture32Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture35Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture37Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture42Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture45Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture47Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture52Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture55Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture57Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture62Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture65Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture67Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture72Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture77Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture82Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture85Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture87Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture92Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture95Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            case WelriTec.TextureStyle.Texture97Pt5Percent:
                return alternate ? WelriTec.BookmarkStart.b("", 18) : WelriTec.BookmarkStart.b("", 18);
            // TextureNil has no case label of its own, so it is picked out inside the default
            // branch. Any other value without a case gets the final spelling, whatever alternate
            // is.
            default:
                if (value == WelriTec.TextureStyle.TextureNil)
                {
                    return WelriTec.BookmarkStart.b("", 18);
                }
                return WelriTec.BookmarkStart.b("", 18);
        }
    }

    /// <summary>
    /// Maps the integer codes 1 to 5 onto text directions. Zero, negative numbers and anything
    /// above 5 give TopToBottom, which is also what code 2 gives.
    /// </summary>
    internal static WelriTec.Documents.TextDirection ᜀ(int value)
    {
        switch (value)
        {
            case 1:
                return WelriTec.Documents.TextDirection.RightToLeft;
            case 2:
                return WelriTec.Documents.TextDirection.TopToBottom;
            case 3:
                return WelriTec.Documents.TextDirection.LeftToRight;
            case 4:
                return WelriTec.Documents.TextDirection.TopToBottomRotated;
            case 5:
                return WelriTec.Documents.TextDirection.RightToLeftRotated;
            default:
                return WelriTec.Documents.TextDirection.TopToBottom;
        }
    }

    /// <summary>
    /// Maps most directions back to their integer codes. For example, LeftToRight gives 3, and ᜀ(3)
    /// gives LeftToRight again. TopToBottom has no case and falls to the default 0, which ᜀ(int)
    /// turns back into TopToBottom.
    /// </summary>
    internal static int ᜀ(WelriTec.Documents.TextDirection value)
    {
        switch (value)
        {
            case WelriTec.Documents.TextDirection.RightToLeft:
                return 1;
            case WelriTec.Documents.TextDirection.LeftToRightRotated:
                return 0;
            case WelriTec.Documents.TextDirection.LeftToRight:
                return 3;
            case WelriTec.Documents.TextDirection.TopToBottomRotated:
                return 4;
            case WelriTec.Documents.TextDirection.RightToLeftRotated:
                return 5;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Reads a text direction in which every branch accepts any of three spellings. Null and text
    /// matching none of them give TopToBottom, the same default as the integer reader.
    /// </summary>
    internal static WelriTec.Documents.TextDirection ᜀ(string value)
    {
        if (value == null)
        {
            return WelriTec.Documents.TextDirection.TopToBottom;
        }
        // The || chain stops at the first matching spelling. When a branch fails, all three of its
        // calls to b have run before the next branch is tried.
        if (value == WelriTec.BookmarkStart.b("", 10) || value == WelriTec.BookmarkStart.b("", 10) || value == WelriTec.BookmarkStart.b("", 10))
        {
            return WelriTec.Documents.TextDirection.LeftToRight;
        }
        if (value == WelriTec.BookmarkStart.b("", 10) || value == WelriTec.BookmarkStart.b("", 10) || value == WelriTec.BookmarkStart.b("", 10))
        {
            return WelriTec.Documents.TextDirection.TopToBottom;
        }
        if (value == WelriTec.BookmarkStart.b("", 10) || value == WelriTec.BookmarkStart.b("", 10) || value == WelriTec.BookmarkStart.b("", 10))
        {
            return WelriTec.Documents.TextDirection.TopToBottomRotated;
        }
        if (value == WelriTec.BookmarkStart.b("", 10) || value == WelriTec.BookmarkStart.b("", 10) || value == WelriTec.BookmarkStart.b("", 10))
        {
            return WelriTec.Documents.TextDirection.RightToLeftRotated;
        }
        if (value == WelriTec.BookmarkStart.b("", 10) || value == WelriTec.BookmarkStart.b("", 10) || value == WelriTec.BookmarkStart.b("", 10))
        {
            return WelriTec.Documents.TextDirection.RightToLeft;
        }
        return WelriTec.Documents.TextDirection.TopToBottom;
    }

    /// <summary>
    /// Writes a text direction. TopToBottom is always an empty string, and LeftToRightRotated has
    /// text only when alternate is true. The other four listed directions each have two spellings
    /// chosen by alternate, and any other value gives an empty string.
    /// </summary>
    internal static string ᜀ(WelriTec.Documents.TextDirection value, bool alternate)
    {
        switch (value)
        {
            case WelriTec.Documents.TextDirection.TopToBottom:
                return string.Empty;
            case WelriTec.Documents.TextDirection.RightToLeft:
                return alternate ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2);
            case WelriTec.Documents.TextDirection.LeftToRightRotated:
                // With alternate false, this case returns the same empty string as TopToBottom.
                return alternate ? WelriTec.BookmarkStart.b("", 2) : string.Empty;
            case WelriTec.Documents.TextDirection.LeftToRight:
                return alternate ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2);
            case WelriTec.Documents.TextDirection.TopToBottomRotated:
                return alternate ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2);
            case WelriTec.Documents.TextDirection.RightToLeftRotated:
                return alternate ? WelriTec.BookmarkStart.b("", 2) : WelriTec.BookmarkStart.b("", 2);
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Static constructor, run by the runtime once, before the first use of any static member of
    /// this class, so every lookup method sees the tables already built. If any step here throws,
    /// the type stays uninitialized and every later use of the class throws
    /// TypeInitializationException.
    /// </summary>
    static sprᬺ()
    {
        // Ten local arrays, each built, passed once to ti.ᜁ, and not used again after that call.
        object[] fontPitches, relativeHeights, relativeWidths, verticalOrigins, horizontalOrigins,
         horizontalPositions, verticalPositions, styleIdentifiers, styleNames, screenSizes;
        // The same key is passed to every b call in this constructor, whereas the methods above
        // each pass their own constant.
        int key = 9;
        // All twenty tables are created before any array is built, so each ti.ᜁ call below
        // receives two newly created, empty tables.
        fontPitchByName = new System.Collections.Hashtable();
        nameByFontPitch = new System.Collections.Hashtable();
        relativeHeightByName = new System.Collections.Hashtable();
        nameByRelativeHeight = new System.Collections.Hashtable();
        relativeWidthByName = new System.Collections.Hashtable();
        nameByRelativeWidth = new System.Collections.Hashtable();
        verticalOriginByName = new System.Collections.Hashtable();
        nameByVerticalOrigin = new System.Collections.Hashtable();
        horizontalOriginByName = new System.Collections.Hashtable();
        nameByHorizontalOrigin = new System.Collections.Hashtable();
        horizontalPositionByName = new System.Collections.Hashtable();
        nameByHorizontalPosition = new System.Collections.Hashtable();
        verticalPositionByName = new System.Collections.Hashtable();
        nameByVerticalPosition = new System.Collections.Hashtable();
        styleIdentifierByName = new System.Collections.Hashtable();
        nameByStyleIdentifier = new System.Collections.Hashtable();
        mappedStyleNameByName = new System.Collections.Hashtable();
        nameByMappedStyleName = new System.Collections.Hashtable();
        screenSizeByName = new System.Collections.Hashtable();
        nameByScreenSize = new System.Collections.Hashtable();
        // Six slots hold three pairs: text from b in each even slot and the FontPitch value in the
        // odd slot after it. Every later array uses the same even-text, odd-value layout except
        // styleNames, whose slots are all text.
        fontPitches = new object[6];
        fontPitches[0] = WelriTec.BookmarkStart.b("", key);
        fontPitches[1] = WelriTec.Documents.FontPitch.Default;
        fontPitches[2] = WelriTec.BookmarkStart.b("", key);
        fontPitches[3] = WelriTec.Documents.FontPitch.Fixed;
        fontPitches[4] = WelriTec.BookmarkStart.b("", key);
        fontPitches[5] = WelriTec.Documents.FontPitch.Variable;
        // The array and both font pitch tables go to ti.ᜁ together, and ᜎ and ᜀ(FontPitch) pass
        // exactly these two tables to ti.ᜀ.
        ti.ᜁ(fontPitches, (System.Collections.IDictionary)fontPitchByName, (System.Collections.IDictionary)nameByFontPitch);
        // Twelve slots make six relative-height pairs. Page, in slot 3, is also the fallback that
        // ᜍ passes.
        relativeHeights = new object[12];
        relativeHeights[0] = WelriTec.BookmarkStart.b("", key);
        relativeHeights[1] = WelriTec.RelativeHeight.Margin;
        relativeHeights[2] = WelriTec.BookmarkStart.b("", key);
        relativeHeights[3] = WelriTec.RelativeHeight.Page;
        relativeHeights[4] = WelriTec.BookmarkStart.b("", key);
        relativeHeights[5] = WelriTec.RelativeHeight.OutsideMargin;
        relativeHeights[6] = WelriTec.BookmarkStart.b("", key);
        relativeHeights[7] = WelriTec.RelativeHeight.InsideMargin;
        relativeHeights[8] = WelriTec.BookmarkStart.b("", key);
        relativeHeights[9] = WelriTec.RelativeHeight.TopMargin;
        relativeHeights[10] = WelriTec.BookmarkStart.b("", key);
        relativeHeights[11] = WelriTec.RelativeHeight.BottomMargin;
        // Both relative-height tables are handed to ti.ᜁ in one call, alongside the array.
        ti.ᜁ(relativeHeights, (System.Collections.IDictionary)relativeHeightByName, (System.Collections.IDictionary)nameByRelativeHeight);
        // Six relative-width pairs that repeat the first four height kinds and end with LeftMargin
        // and RightMargin where the heights have TopMargin and BottomMargin.
        relativeWidths = new object[12];
        relativeWidths[0] = WelriTec.BookmarkStart.b("", key);
        relativeWidths[1] = WelriTec.RelativeWidth.Margin;
        relativeWidths[2] = WelriTec.BookmarkStart.b("", key);
        relativeWidths[3] = WelriTec.RelativeWidth.Page;
        relativeWidths[4] = WelriTec.BookmarkStart.b("", key);
        relativeWidths[5] = WelriTec.RelativeWidth.OutsideMargin;
        relativeWidths[6] = WelriTec.BookmarkStart.b("", key);
        relativeWidths[7] = WelriTec.RelativeWidth.InsideMargin;
        relativeWidths[8] = WelriTec.BookmarkStart.b("", key);
        relativeWidths[9] = WelriTec.RelativeWidth.LeftMargin;
        relativeWidths[10] = WelriTec.BookmarkStart.b("", key);
        relativeWidths[11] = WelriTec.RelativeWidth.RightMargin;
        ti.ᜁ(relativeWidths, (System.Collections.IDictionary)relativeWidthByName, (System.Collections.IDictionary)nameByRelativeWidth);
        // Sixteen slots make eight VerticalOrigin pairs. ᜋ and ᜀ(string, RelativeVerticalPosition)
        // later cast results from this table to their own enum types.
        verticalOrigins = new object[16];
        verticalOrigins[0] = WelriTec.BookmarkStart.b("", key);
        verticalOrigins[1] = WelriTec.Documents.VerticalOrigin.Margin;
        verticalOrigins[2] = WelriTec.BookmarkStart.b("", key);
        verticalOrigins[3] = WelriTec.Documents.VerticalOrigin.Page;
        verticalOrigins[4] = WelriTec.BookmarkStart.b("", key);
        verticalOrigins[5] = WelriTec.Documents.VerticalOrigin.Paragraph;
        verticalOrigins[6] = WelriTec.BookmarkStart.b("", key);
        verticalOrigins[7] = WelriTec.Documents.VerticalOrigin.Line;
        verticalOrigins[8] = WelriTec.BookmarkStart.b("", key);
        verticalOrigins[9] = WelriTec.Documents.VerticalOrigin.OuterMarginArea;
        verticalOrigins[10] = WelriTec.BookmarkStart.b("", key);
        verticalOrigins[11] = WelriTec.Documents.VerticalOrigin.InnerMarginArea;
        verticalOrigins[12] = WelriTec.BookmarkStart.b("", key);
        verticalOrigins[13] = WelriTec.Documents.VerticalOrigin.TopMarginArea;
        verticalOrigins[14] = WelriTec.BookmarkStart.b("", key);
        verticalOrigins[15] = WelriTec.Documents.VerticalOrigin.BottomMarginArea;
        ti.ᜁ(verticalOrigins, (System.Collections.IDictionary)verticalOriginByName, (System.Collections.IDictionary)nameByVerticalOrigin);
        // Eight HorizontalOrigin pairs, including Character and four margin areas that
        // ᜀ(HorizontalRelation) never yields.
        horizontalOrigins = new object[16];
        horizontalOrigins[0] = WelriTec.BookmarkStart.b("", key);
        horizontalOrigins[1] = WelriTec.Documents.HorizontalOrigin.Margin;
        horizontalOrigins[2] = WelriTec.BookmarkStart.b("", key);
        horizontalOrigins[3] = WelriTec.Documents.HorizontalOrigin.Page;
        horizontalOrigins[4] = WelriTec.BookmarkStart.b("", key);
        horizontalOrigins[5] = WelriTec.Documents.HorizontalOrigin.Column;
        horizontalOrigins[6] = WelriTec.BookmarkStart.b("", key);
        horizontalOrigins[7] = WelriTec.Documents.HorizontalOrigin.Character;
        horizontalOrigins[8] = WelriTec.BookmarkStart.b("", key);
        horizontalOrigins[9] = WelriTec.Documents.HorizontalOrigin.OuterMarginArea;
        horizontalOrigins[10] = WelriTec.BookmarkStart.b("", key);
        horizontalOrigins[11] = WelriTec.Documents.HorizontalOrigin.InnerMarginArea;
        horizontalOrigins[12] = WelriTec.BookmarkStart.b("", key);
        horizontalOrigins[13] = WelriTec.Documents.HorizontalOrigin.LeftMarginArea;
        horizontalOrigins[14] = WelriTec.BookmarkStart.b("", key);
        horizontalOrigins[15] = WelriTec.Documents.HorizontalOrigin.RightMarginArea;
        ti.ᜁ(horizontalOrigins, (System.Collections.IDictionary)horizontalOriginByName, (System.Collections.IDictionary)nameByHorizontalOrigin);
        // Six HorizontalPosition pairs with None first. ᜉ passes None as its fallback, and both
        // ᜀ(HorizontalPosition) and ᜀ(ShapeHorizontalAlignment) use the resulting name table.
        horizontalPositions = new object[12];
        horizontalPositions[0] = WelriTec.BookmarkStart.b("", key);
        horizontalPositions[1] = WelriTec.HorizontalPosition.None;
        horizontalPositions[2] = WelriTec.BookmarkStart.b("", key);
        horizontalPositions[3] = WelriTec.HorizontalPosition.Left;
        horizontalPositions[4] = WelriTec.BookmarkStart.b("", key);
        horizontalPositions[5] = WelriTec.HorizontalPosition.Center;
        horizontalPositions[6] = WelriTec.BookmarkStart.b("", key);
        horizontalPositions[7] = WelriTec.HorizontalPosition.Right;
        horizontalPositions[8] = WelriTec.BookmarkStart.b("", key);
        horizontalPositions[9] = WelriTec.HorizontalPosition.Inside;
        horizontalPositions[10] = WelriTec.BookmarkStart.b("", key);
        horizontalPositions[11] = WelriTec.HorizontalPosition.Outside;
        ti.ᜁ(horizontalPositions, (System.Collections.IDictionary)horizontalPositionByName, (System.Collections.IDictionary)nameByHorizontalPosition);
        // Six VerticalPosition pairs laid out like the horizontal ones, with Top and Bottom in
        // place of Left and Right.
        verticalPositions = new object[12];
        verticalPositions[0] = WelriTec.BookmarkStart.b("", key);
        verticalPositions[1] = WelriTec.VerticalPosition.None;
        verticalPositions[2] = WelriTec.BookmarkStart.b("", key);
        verticalPositions[3] = WelriTec.VerticalPosition.Top;
        verticalPositions[4] = WelriTec.BookmarkStart.b("", key);
        verticalPositions[5] = WelriTec.VerticalPosition.Center;
        verticalPositions[6] = WelriTec.BookmarkStart.b("", key);
        verticalPositions[7] = WelriTec.VerticalPosition.Bottom;
        verticalPositions[8] = WelriTec.BookmarkStart.b("", key);
        verticalPositions[9] = WelriTec.VerticalPosition.Inside;
        verticalPositions[10] = WelriTec.BookmarkStart.b("", key);
        verticalPositions[11] = WelriTec.VerticalPosition.Outside;
        ti.ᜁ(verticalPositions, (System.Collections.IDictionary)verticalPositionByName, (System.Collections.IDictionary)nameByVerticalPosition);
        // 534 slots make 267 pairs, each identifier in an odd slot after its text. For example,
        // Normal sits in slot 207 with its text in slot 206. StyleIdentifier.User is not among
        // them, which is why ᜇ and ᜀ(StyleIdentifier, string) fall back for it.
        styleIdentifiers = new object[534];
        styleIdentifiers[0] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[1] = WelriTec.Documents.StyleIdentifier.BookTitle;
        styleIdentifiers[2] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[3] = WelriTec.Documents.StyleIdentifier.CommentReference;
        styleIdentifiers[4] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[5] = WelriTec.Documents.StyleIdentifier.DefaultParagraphFont;
        styleIdentifiers[6] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[7] = WelriTec.Documents.StyleIdentifier.Emphasis;
        styleIdentifiers[8] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[9] = WelriTec.Documents.StyleIdentifier.EndnoteReference;
        styleIdentifiers[10] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[11] = WelriTec.Documents.StyleIdentifier.FollowedHyperlink;
        styleIdentifiers[12] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[13] = WelriTec.Documents.StyleIdentifier.FootnoteReference;
        styleIdentifiers[14] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[15] = WelriTec.Documents.StyleIdentifier.HtmlAcronym;
        styleIdentifiers[16] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[17] = WelriTec.Documents.StyleIdentifier.HtmlCite;
        styleIdentifiers[18] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[19] = WelriTec.Documents.StyleIdentifier.HtmlCode;
        styleIdentifiers[20] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[21] = WelriTec.Documents.StyleIdentifier.HtmlDefinition;
        styleIdentifiers[22] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[23] = WelriTec.Documents.StyleIdentifier.HtmlKeyboard;
        styleIdentifiers[24] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[25] = WelriTec.Documents.StyleIdentifier.HtmlSample;
        styleIdentifiers[26] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[27] = WelriTec.Documents.StyleIdentifier.HtmlTypeOutput;
        styleIdentifiers[28] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[29] = WelriTec.Documents.StyleIdentifier.HtmlVariable;
        styleIdentifiers[30] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[31] = WelriTec.Documents.StyleIdentifier.Hyperlink;
        styleIdentifiers[32] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[33] = WelriTec.Documents.StyleIdentifier.IntenseEmphasis;
        styleIdentifiers[34] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[35] = WelriTec.Documents.StyleIdentifier.IntenseReference;
        styleIdentifiers[36] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[37] = WelriTec.Documents.StyleIdentifier.LineNumber;
        styleIdentifiers[38] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[39] = WelriTec.Documents.StyleIdentifier.PageNumber;
        styleIdentifiers[40] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[41] = WelriTec.Documents.StyleIdentifier.PlaceholderText;
        styleIdentifiers[42] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[43] = WelriTec.Documents.StyleIdentifier.Strong;
        styleIdentifiers[44] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[45] = WelriTec.Documents.StyleIdentifier.SubtleEmphasis;
        styleIdentifiers[46] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[47] = WelriTec.Documents.StyleIdentifier.SubtleReference;
        styleIdentifiers[48] = WelriTec.BookmarkStart.b("", key);
        // From BalloonText the identifiers run on through body text, headings, index, list and
        // table-of-contents entries. Heading1 through Heading9 take the odd slots 87 to 103, two
        // slots apart.
        styleIdentifiers[49] = WelriTec.Documents.StyleIdentifier.BalloonText;
        styleIdentifiers[50] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[51] = WelriTec.Documents.StyleIdentifier.BodyText;
        styleIdentifiers[52] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[53] = WelriTec.Documents.StyleIdentifier.BodyText2;
        styleIdentifiers[54] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[55] = WelriTec.Documents.StyleIdentifier.BodyText3;
        styleIdentifiers[56] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[57] = WelriTec.Documents.StyleIdentifier.BodyText1I;
        styleIdentifiers[58] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[59] = WelriTec.Documents.StyleIdentifier.BodyText1I2;
        styleIdentifiers[60] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[61] = WelriTec.Documents.StyleIdentifier.BodyTextInd;
        styleIdentifiers[62] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[63] = WelriTec.Documents.StyleIdentifier.BodyTextInd2;
        styleIdentifiers[64] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[65] = WelriTec.Documents.StyleIdentifier.BodyTextInd3;
        styleIdentifiers[66] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[67] = WelriTec.Documents.StyleIdentifier.Closing;
        styleIdentifiers[68] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[69] = WelriTec.Documents.StyleIdentifier.CommentSubject;
        styleIdentifiers[70] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[71] = WelriTec.Documents.StyleIdentifier.CommentText;
        styleIdentifiers[72] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[73] = WelriTec.Documents.StyleIdentifier.Date;
        styleIdentifiers[74] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[75] = WelriTec.Documents.StyleIdentifier.DocumentMap;
        styleIdentifiers[76] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[77] = WelriTec.Documents.StyleIdentifier.EmailSignature;
        styleIdentifiers[78] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[79] = WelriTec.Documents.StyleIdentifier.EndnoteText;
        styleIdentifiers[80] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[81] = WelriTec.Documents.StyleIdentifier.Footer;
        styleIdentifiers[82] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[83] = WelriTec.Documents.StyleIdentifier.FootnoteText;
        styleIdentifiers[84] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[85] = WelriTec.Documents.StyleIdentifier.Header;
        styleIdentifiers[86] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[87] = WelriTec.Documents.StyleIdentifier.Heading1;
        styleIdentifiers[88] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[89] = WelriTec.Documents.StyleIdentifier.Heading2;
        styleIdentifiers[90] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[91] = WelriTec.Documents.StyleIdentifier.Heading3;
        styleIdentifiers[92] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[93] = WelriTec.Documents.StyleIdentifier.Heading4;
        styleIdentifiers[94] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[95] = WelriTec.Documents.StyleIdentifier.Heading5;
        styleIdentifiers[96] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[97] = WelriTec.Documents.StyleIdentifier.Heading6;
        styleIdentifiers[98] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[99] = WelriTec.Documents.StyleIdentifier.Heading7;
        styleIdentifiers[100] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[101] = WelriTec.Documents.StyleIdentifier.Heading8;
        styleIdentifiers[102] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[103] = WelriTec.Documents.StyleIdentifier.Heading9;
        styleIdentifiers[104] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[105] = WelriTec.Documents.StyleIdentifier.HtmlAddress;
        styleIdentifiers[106] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[107] = WelriTec.Documents.StyleIdentifier.HtmlBottomOfForm;
        styleIdentifiers[108] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[109] = WelriTec.Documents.StyleIdentifier.HtmlPreformatted;
        styleIdentifiers[110] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[111] = WelriTec.Documents.StyleIdentifier.HtmlTopOfForm;
        styleIdentifiers[112] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[113] = WelriTec.Documents.StyleIdentifier.IntenseQuote;
        styleIdentifiers[114] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[115] = WelriTec.Documents.StyleIdentifier.Macro;
        styleIdentifiers[116] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[117] = WelriTec.Documents.StyleIdentifier.MessageHeader;
        styleIdentifiers[118] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[119] = WelriTec.Documents.StyleIdentifier.NoteHeading;
        styleIdentifiers[120] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[121] = WelriTec.Documents.StyleIdentifier.PlainText;
        styleIdentifiers[122] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[123] = WelriTec.Documents.StyleIdentifier.Quote;
        styleIdentifiers[124] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[125] = WelriTec.Documents.StyleIdentifier.Salutation;
        styleIdentifiers[126] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[127] = WelriTec.Documents.StyleIdentifier.Signature;
        styleIdentifiers[128] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[129] = WelriTec.Documents.StyleIdentifier.Subtitle;
        styleIdentifiers[130] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[131] = WelriTec.Documents.StyleIdentifier.Title;
        styleIdentifiers[132] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[133] = WelriTec.Documents.StyleIdentifier.Bibliography;
        styleIdentifiers[134] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[135] = WelriTec.Documents.StyleIdentifier.BlockText;
        styleIdentifiers[136] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[137] = WelriTec.Documents.StyleIdentifier.Caption;
        styleIdentifiers[138] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[139] = WelriTec.Documents.StyleIdentifier.EnvelopeAddress;
        styleIdentifiers[140] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[141] = WelriTec.Documents.StyleIdentifier.EnvelopeReturn;
        styleIdentifiers[142] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[143] = WelriTec.Documents.StyleIdentifier.Index1;
        styleIdentifiers[144] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[145] = WelriTec.Documents.StyleIdentifier.Index2;
        styleIdentifiers[146] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[147] = WelriTec.Documents.StyleIdentifier.Index3;
        styleIdentifiers[148] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[149] = WelriTec.Documents.StyleIdentifier.Index4;
        styleIdentifiers[150] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[151] = WelriTec.Documents.StyleIdentifier.Index5;
        styleIdentifiers[152] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[153] = WelriTec.Documents.StyleIdentifier.Index6;
        styleIdentifiers[154] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[155] = WelriTec.Documents.StyleIdentifier.Index7;
        styleIdentifiers[156] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[157] = WelriTec.Documents.StyleIdentifier.Index8;
        styleIdentifiers[158] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[159] = WelriTec.Documents.StyleIdentifier.Index9;
        styleIdentifiers[160] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[161] = WelriTec.Documents.StyleIdentifier.IndexHeading;
        styleIdentifiers[162] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[163] = WelriTec.Documents.StyleIdentifier.List;
        styleIdentifiers[164] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[165] = WelriTec.Documents.StyleIdentifier.List2;
        styleIdentifiers[166] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[167] = WelriTec.Documents.StyleIdentifier.List3;
        styleIdentifiers[168] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[169] = WelriTec.Documents.StyleIdentifier.List4;
        styleIdentifiers[170] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[171] = WelriTec.Documents.StyleIdentifier.List5;
        styleIdentifiers[172] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[173] = WelriTec.Documents.StyleIdentifier.ListBullet;
        styleIdentifiers[174] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[175] = WelriTec.Documents.StyleIdentifier.ListBullet2;
        styleIdentifiers[176] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[177] = WelriTec.Documents.StyleIdentifier.ListBullet3;
        styleIdentifiers[178] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[179] = WelriTec.Documents.StyleIdentifier.ListBullet4;
        styleIdentifiers[180] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[181] = WelriTec.Documents.StyleIdentifier.ListBullet5;
        styleIdentifiers[182] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[183] = WelriTec.Documents.StyleIdentifier.ListContinue;
        styleIdentifiers[184] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[185] = WelriTec.Documents.StyleIdentifier.ListContinue2;
        styleIdentifiers[186] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[187] = WelriTec.Documents.StyleIdentifier.ListContinue3;
        styleIdentifiers[188] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[189] = WelriTec.Documents.StyleIdentifier.ListContinue4;
        styleIdentifiers[190] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[191] = WelriTec.Documents.StyleIdentifier.ListContinue5;
        styleIdentifiers[192] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[193] = WelriTec.Documents.StyleIdentifier.ListNumber;
        styleIdentifiers[194] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[195] = WelriTec.Documents.StyleIdentifier.ListNumber2;
        styleIdentifiers[196] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[197] = WelriTec.Documents.StyleIdentifier.ListNumber3;
        styleIdentifiers[198] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[199] = WelriTec.Documents.StyleIdentifier.ListNumber4;
        styleIdentifiers[200] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[201] = WelriTec.Documents.StyleIdentifier.ListNumber5;
        styleIdentifiers[202] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[203] = WelriTec.Documents.StyleIdentifier.ListParagraph;
        styleIdentifiers[204] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[205] = WelriTec.Documents.StyleIdentifier.NoSpacing;
        styleIdentifiers[206] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[207] = WelriTec.Documents.StyleIdentifier.Normal;
        styleIdentifiers[208] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[209] = WelriTec.Documents.StyleIdentifier.NormalWeb;
        styleIdentifiers[210] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[211] = WelriTec.Documents.StyleIdentifier.NormalIndent;
        styleIdentifiers[212] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[213] = WelriTec.Documents.StyleIdentifier.Revision;
        styleIdentifiers[214] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[215] = WelriTec.Documents.StyleIdentifier.TableOfAuthorities;
        styleIdentifiers[216] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[217] = WelriTec.Documents.StyleIdentifier.TableOfFigures;
        styleIdentifiers[218] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[219] = WelriTec.Documents.StyleIdentifier.ToaHeading;
        styleIdentifiers[220] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[221] = WelriTec.Documents.StyleIdentifier.Toc1;
        styleIdentifiers[222] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[223] = WelriTec.Documents.StyleIdentifier.Toc2;
        styleIdentifiers[224] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[225] = WelriTec.Documents.StyleIdentifier.Toc3;
        styleIdentifiers[226] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[227] = WelriTec.Documents.StyleIdentifier.Toc4;
        styleIdentifiers[228] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[229] = WelriTec.Documents.StyleIdentifier.Toc5;
        styleIdentifiers[230] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[231] = WelriTec.Documents.StyleIdentifier.Toc6;
        styleIdentifiers[232] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[233] = WelriTec.Documents.StyleIdentifier.Toc7;
        styleIdentifiers[234] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[235] = WelriTec.Documents.StyleIdentifier.Toc8;
        styleIdentifiers[236] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[237] = WelriTec.Documents.StyleIdentifier.Toc9;
        styleIdentifiers[238] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[239] = WelriTec.Documents.StyleIdentifier.TocHeading;
        styleIdentifiers[240] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[241] = WelriTec.Documents.StyleIdentifier.OutlineList1;
        styleIdentifiers[242] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[243] = WelriTec.Documents.StyleIdentifier.OutlineList2;
        styleIdentifiers[244] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[245] = WelriTec.Documents.StyleIdentifier.OutlineList3;
        styleIdentifiers[246] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[247] = WelriTec.Documents.StyleIdentifier.NoList;
        styleIdentifiers[248] = WelriTec.BookmarkStart.b("", key);
        // From ColorfulGrid on, the identifiers come in groups of seven: a base name followed by
        // Accent1 through Accent6, taking fourteen slots per group. For example, ColorfulGrid's
        // group fills slots 248 to 261, and ColorfulList's text starts at slot 262.
        styleIdentifiers[249] = WelriTec.Documents.StyleIdentifier.ColorfulGrid;
        styleIdentifiers[250] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[251] = WelriTec.Documents.StyleIdentifier.ColorfulGridAccent1;
        styleIdentifiers[252] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[253] = WelriTec.Documents.StyleIdentifier.ColorfulGridAccent2;
        styleIdentifiers[254] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[255] = WelriTec.Documents.StyleIdentifier.ColorfulGridAccent3;
        styleIdentifiers[256] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[257] = WelriTec.Documents.StyleIdentifier.ColorfulGridAccent4;
        styleIdentifiers[258] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[259] = WelriTec.Documents.StyleIdentifier.ColorfulGridAccent5;
        styleIdentifiers[260] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[261] = WelriTec.Documents.StyleIdentifier.ColorfulGridAccent6;
        styleIdentifiers[262] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[263] = WelriTec.Documents.StyleIdentifier.ColorfulList;
        styleIdentifiers[264] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[265] = WelriTec.Documents.StyleIdentifier.ColorfulListAccent1;
        styleIdentifiers[266] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[267] = WelriTec.Documents.StyleIdentifier.ColorfulListAccent2;
        styleIdentifiers[268] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[269] = WelriTec.Documents.StyleIdentifier.ColorfulListAccent3;
        styleIdentifiers[270] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[271] = WelriTec.Documents.StyleIdentifier.ColorfulListAccent4;
        styleIdentifiers[272] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[273] = WelriTec.Documents.StyleIdentifier.ColorfulListAccent5;
        styleIdentifiers[274] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[275] = WelriTec.Documents.StyleIdentifier.ColorfulListAccent6;
        styleIdentifiers[276] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[277] = WelriTec.Documents.StyleIdentifier.ColorfulShading;
        styleIdentifiers[278] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[279] = WelriTec.Documents.StyleIdentifier.ColorfulShadingAccent1;
        styleIdentifiers[280] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[281] = WelriTec.Documents.StyleIdentifier.ColorfulShadingAccent2;
        styleIdentifiers[282] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[283] = WelriTec.Documents.StyleIdentifier.ColorfulShadingAccent3;
        styleIdentifiers[284] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[285] = WelriTec.Documents.StyleIdentifier.ColorfulShadingAccent4;
        styleIdentifiers[286] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[287] = WelriTec.Documents.StyleIdentifier.ColorfulShadingAccent5;
        styleIdentifiers[288] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[289] = WelriTec.Documents.StyleIdentifier.ColorfulShadingAccent6;
        styleIdentifiers[290] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[291] = WelriTec.Documents.StyleIdentifier.DarkList;
        styleIdentifiers[292] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[293] = WelriTec.Documents.StyleIdentifier.DarkListAccent1;
        styleIdentifiers[294] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[295] = WelriTec.Documents.StyleIdentifier.DarkListAccent2;
        styleIdentifiers[296] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[297] = WelriTec.Documents.StyleIdentifier.DarkListAccent3;
        styleIdentifiers[298] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[299] = WelriTec.Documents.StyleIdentifier.DarkListAccent4;
        styleIdentifiers[300] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[301] = WelriTec.Documents.StyleIdentifier.DarkListAccent5;
        styleIdentifiers[302] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[303] = WelriTec.Documents.StyleIdentifier.DarkListAccent6;
        styleIdentifiers[304] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[305] = WelriTec.Documents.StyleIdentifier.LightGrid;
        styleIdentifiers[306] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[307] = WelriTec.Documents.StyleIdentifier.LightGridAccent1;
        styleIdentifiers[308] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[309] = WelriTec.Documents.StyleIdentifier.LightGridAccent2;
        styleIdentifiers[310] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[311] = WelriTec.Documents.StyleIdentifier.LightGridAccent3;
        styleIdentifiers[312] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[313] = WelriTec.Documents.StyleIdentifier.LightGridAccent4;
        styleIdentifiers[314] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[315] = WelriTec.Documents.StyleIdentifier.LightGridAccent5;
        styleIdentifiers[316] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[317] = WelriTec.Documents.StyleIdentifier.LightGridAccent6;
        styleIdentifiers[318] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[319] = WelriTec.Documents.StyleIdentifier.LightList;
        styleIdentifiers[320] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[321] = WelriTec.Documents.StyleIdentifier.LightListAccent1;
        styleIdentifiers[322] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[323] = WelriTec.Documents.StyleIdentifier.LightListAccent2;
        styleIdentifiers[324] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[325] = WelriTec.Documents.StyleIdentifier.LightListAccent3;
        styleIdentifiers[326] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[327] = WelriTec.Documents.StyleIdentifier.LightListAccent4;
        styleIdentifiers[328] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[329] = WelriTec.Documents.StyleIdentifier.LightListAccent5;
        styleIdentifiers[330] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[331] = WelriTec.Documents.StyleIdentifier.LightListAccent6;
        styleIdentifiers[332] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[333] = WelriTec.Documents.StyleIdentifier.LightShading;
        styleIdentifiers[334] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[335] = WelriTec.Documents.StyleIdentifier.LightShadingAccent1;
        styleIdentifiers[336] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[337] = WelriTec.Documents.StyleIdentifier.LightShadingAccent2;
        styleIdentifiers[338] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[339] = WelriTec.Documents.StyleIdentifier.LightShadingAccent3;
        styleIdentifiers[340] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[341] = WelriTec.Documents.StyleIdentifier.LightShadingAccent4;
        styleIdentifiers[342] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[343] = WelriTec.Documents.StyleIdentifier.LightShadingAccent5;
        styleIdentifiers[344] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[345] = WelriTec.Documents.StyleIdentifier.LightShadingAccent6;
        styleIdentifiers[346] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[347] = WelriTec.Documents.StyleIdentifier.MediumGrid1;
        styleIdentifiers[348] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[349] = WelriTec.Documents.StyleIdentifier.MediumGrid1Accent1;
        styleIdentifiers[350] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[351] = WelriTec.Documents.StyleIdentifier.MediumGrid1Accent2;
        styleIdentifiers[352] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[353] = WelriTec.Documents.StyleIdentifier.MediumGrid1Accent3;
        styleIdentifiers[354] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[355] = WelriTec.Documents.StyleIdentifier.MediumGrid1Accent4;
        styleIdentifiers[356] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[357] = WelriTec.Documents.StyleIdentifier.MediumGrid1Accent5;
        styleIdentifiers[358] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[359] = WelriTec.Documents.StyleIdentifier.MediumGrid1Accent6;
        styleIdentifiers[360] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[361] = WelriTec.Documents.StyleIdentifier.MediumGrid2;
        styleIdentifiers[362] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[363] = WelriTec.Documents.StyleIdentifier.MediumGrid2Accent1;
        styleIdentifiers[364] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[365] = WelriTec.Documents.StyleIdentifier.MediumGrid2Accent2;
        styleIdentifiers[366] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[367] = WelriTec.Documents.StyleIdentifier.MediumGrid2Accent3;
        styleIdentifiers[368] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[369] = WelriTec.Documents.StyleIdentifier.MediumGrid2Accent4;
        styleIdentifiers[370] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[371] = WelriTec.Documents.StyleIdentifier.MediumGrid2Accent5;
        styleIdentifiers[372] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[373] = WelriTec.Documents.StyleIdentifier.MediumGrid2Accent6;
        styleIdentifiers[374] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[375] = WelriTec.Documents.StyleIdentifier.MediumGrid3;
        styleIdentifiers[376] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[377] = WelriTec.Documents.StyleIdentifier.MediumGrid3Accent1;
        styleIdentifiers[378] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[379] = WelriTec.Documents.StyleIdentifier.MediumGrid3Accent2;
        styleIdentifiers[380] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[381] = WelriTec.Documents.StyleIdentifier.MediumGrid3Accent3;
        styleIdentifiers[382] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[383] = WelriTec.Documents.StyleIdentifier.MediumGrid3Accent4;
        styleIdentifiers[384] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[385] = WelriTec.Documents.StyleIdentifier.MediumGrid3Accent5;
        styleIdentifiers[386] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[387] = WelriTec.Documents.StyleIdentifier.MediumGrid3Accent6;
        styleIdentifiers[388] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[389] = WelriTec.Documents.StyleIdentifier.MediumList1;
        styleIdentifiers[390] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[391] = WelriTec.Documents.StyleIdentifier.MediumList1Accent1;
        styleIdentifiers[392] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[393] = WelriTec.Documents.StyleIdentifier.MediumList1Accent2;
        styleIdentifiers[394] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[395] = WelriTec.Documents.StyleIdentifier.MediumList1Accent3;
        styleIdentifiers[396] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[397] = WelriTec.Documents.StyleIdentifier.MediumList1Accent4;
        styleIdentifiers[398] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[399] = WelriTec.Documents.StyleIdentifier.MediumList1Accent5;
        styleIdentifiers[400] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[401] = WelriTec.Documents.StyleIdentifier.MediumList1Accent6;
        styleIdentifiers[402] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[403] = WelriTec.Documents.StyleIdentifier.MediumList2;
        styleIdentifiers[404] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[405] = WelriTec.Documents.StyleIdentifier.MediumList2Accent1;
        styleIdentifiers[406] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[407] = WelriTec.Documents.StyleIdentifier.MediumList2Accent2;
        styleIdentifiers[408] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[409] = WelriTec.Documents.StyleIdentifier.MediumList2Accent3;
        styleIdentifiers[410] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[411] = WelriTec.Documents.StyleIdentifier.MediumList2Accent4;
        styleIdentifiers[412] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[413] = WelriTec.Documents.StyleIdentifier.MediumList2Accent5;
        styleIdentifiers[414] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[415] = WelriTec.Documents.StyleIdentifier.MediumList2Accent6;
        styleIdentifiers[416] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[417] = WelriTec.Documents.StyleIdentifier.MediumShading1;
        styleIdentifiers[418] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[419] = WelriTec.Documents.StyleIdentifier.MediumShading1Accent1;
        styleIdentifiers[420] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[421] = WelriTec.Documents.StyleIdentifier.MediumShading1Accent2;
        styleIdentifiers[422] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[423] = WelriTec.Documents.StyleIdentifier.MediumShading1Accent3;
        styleIdentifiers[424] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[425] = WelriTec.Documents.StyleIdentifier.MediumShading1Accent4;
        styleIdentifiers[426] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[427] = WelriTec.Documents.StyleIdentifier.MediumShading1Accent5;
        styleIdentifiers[428] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[429] = WelriTec.Documents.StyleIdentifier.MediumShading1Accent6;
        styleIdentifiers[430] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[431] = WelriTec.Documents.StyleIdentifier.MediumShading2;
        styleIdentifiers[432] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[433] = WelriTec.Documents.StyleIdentifier.MediumShading2Accent1;
        styleIdentifiers[434] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[435] = WelriTec.Documents.StyleIdentifier.MediumShading2Accent2;
        styleIdentifiers[436] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[437] = WelriTec.Documents.StyleIdentifier.MediumShading2Accent3;
        styleIdentifiers[438] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[439] = WelriTec.Documents.StyleIdentifier.MediumShading2Accent4;
        styleIdentifiers[440] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[441] = WelriTec.Documents.StyleIdentifier.MediumShading2Accent5;
        styleIdentifiers[442] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[443] = WelriTec.Documents.StyleIdentifier.MediumShading2Accent6;
        styleIdentifiers[444] = WelriTec.BookmarkStart.b("", key);
        // The remaining identifiers, from Table3DEffects1 to TableWeb3, are numbered families
        // without accent variants. They end at slot 533, the last index of the 534-slot array.
        styleIdentifiers[445] = WelriTec.Documents.StyleIdentifier.Table3DEffects1;
        styleIdentifiers[446] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[447] = WelriTec.Documents.StyleIdentifier.Table3DEffects2;
        styleIdentifiers[448] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[449] = WelriTec.Documents.StyleIdentifier.Table3DEffects3;
        styleIdentifiers[450] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[451] = WelriTec.Documents.StyleIdentifier.TableClassic1;
        styleIdentifiers[452] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[453] = WelriTec.Documents.StyleIdentifier.TableClassic2;
        styleIdentifiers[454] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[455] = WelriTec.Documents.StyleIdentifier.TableClassic3;
        styleIdentifiers[456] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[457] = WelriTec.Documents.StyleIdentifier.TableClassic4;
        styleIdentifiers[458] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[459] = WelriTec.Documents.StyleIdentifier.TableColorful1;
        styleIdentifiers[460] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[461] = WelriTec.Documents.StyleIdentifier.TableColorful2;
        styleIdentifiers[462] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[463] = WelriTec.Documents.StyleIdentifier.TableColorful3;
        styleIdentifiers[464] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[465] = WelriTec.Documents.StyleIdentifier.TableColumns1;
        styleIdentifiers[466] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[467] = WelriTec.Documents.StyleIdentifier.TableColumns2;
        styleIdentifiers[468] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[469] = WelriTec.Documents.StyleIdentifier.TableColumns3;
        styleIdentifiers[470] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[471] = WelriTec.Documents.StyleIdentifier.TableColumns4;
        styleIdentifiers[472] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[473] = WelriTec.Documents.StyleIdentifier.TableColumns5;
        styleIdentifiers[474] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[475] = WelriTec.Documents.StyleIdentifier.TableContemporary;
        styleIdentifiers[476] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[477] = WelriTec.Documents.StyleIdentifier.TableElegant;
        styleIdentifiers[478] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[479] = WelriTec.Documents.StyleIdentifier.TableGrid;
        styleIdentifiers[480] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[481] = WelriTec.Documents.StyleIdentifier.TableGrid1;
        styleIdentifiers[482] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[483] = WelriTec.Documents.StyleIdentifier.TableGrid2;
        styleIdentifiers[484] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[485] = WelriTec.Documents.StyleIdentifier.TableGrid3;
        styleIdentifiers[486] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[487] = WelriTec.Documents.StyleIdentifier.TableGrid4;
        styleIdentifiers[488] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[489] = WelriTec.Documents.StyleIdentifier.TableGrid5;
        styleIdentifiers[490] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[491] = WelriTec.Documents.StyleIdentifier.TableGrid6;
        styleIdentifiers[492] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[493] = WelriTec.Documents.StyleIdentifier.TableGrid7;
        styleIdentifiers[494] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[495] = WelriTec.Documents.StyleIdentifier.TableGrid8;
        styleIdentifiers[496] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[497] = WelriTec.Documents.StyleIdentifier.TableList1;
        styleIdentifiers[498] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[499] = WelriTec.Documents.StyleIdentifier.TableList2;
        styleIdentifiers[500] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[501] = WelriTec.Documents.StyleIdentifier.TableList3;
        styleIdentifiers[502] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[503] = WelriTec.Documents.StyleIdentifier.TableList4;
        styleIdentifiers[504] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[505] = WelriTec.Documents.StyleIdentifier.TableList5;
        styleIdentifiers[506] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[507] = WelriTec.Documents.StyleIdentifier.TableList6;
        styleIdentifiers[508] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[509] = WelriTec.Documents.StyleIdentifier.TableList7;
        styleIdentifiers[510] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[511] = WelriTec.Documents.StyleIdentifier.TableList8;
        styleIdentifiers[512] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[513] = WelriTec.Documents.StyleIdentifier.TableNormal;
        styleIdentifiers[514] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[515] = WelriTec.Documents.StyleIdentifier.TableProfessional;
        styleIdentifiers[516] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[517] = WelriTec.Documents.StyleIdentifier.TableSimple1;
        styleIdentifiers[518] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[519] = WelriTec.Documents.StyleIdentifier.TableSimple2;
        styleIdentifiers[520] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[521] = WelriTec.Documents.StyleIdentifier.TableSimple3;
        styleIdentifiers[522] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[523] = WelriTec.Documents.StyleIdentifier.TableSubtle1;
        styleIdentifiers[524] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[525] = WelriTec.Documents.StyleIdentifier.TableSubtle2;
        styleIdentifiers[526] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[527] = WelriTec.Documents.StyleIdentifier.TableTheme;
        styleIdentifiers[528] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[529] = WelriTec.Documents.StyleIdentifier.TableWeb1;
        styleIdentifiers[530] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[531] = WelriTec.Documents.StyleIdentifier.TableWeb2;
        styleIdentifiers[532] = WelriTec.BookmarkStart.b("", key);
        styleIdentifiers[533] = WelriTec.Documents.StyleIdentifier.TableWeb3;
        // The whole 534-slot array is passed in a single call, after its last slot is set.
        ti.ᜁ(styleIdentifiers, (System.Collections.IDictionary)styleIdentifierByName, (System.Collections.IDictionary)nameByStyleIdentifier);
        // All 102 slots hold text from b. Taken two at a time like the other arrays, they form 51
        // text-to-text pairs, which is why ᜆ and ᜅ pass strings in, get strings back and can use
        // the input itself as the fallback.
        styleNames = new object[102];
        styleNames[0] = WelriTec.BookmarkStart.b("", key);
        styleNames[1] = WelriTec.BookmarkStart.b("", key);
        styleNames[2] = WelriTec.BookmarkStart.b("", key);
        styleNames[3] = WelriTec.BookmarkStart.b("", key);
        styleNames[4] = WelriTec.BookmarkStart.b("", key);
        styleNames[5] = WelriTec.BookmarkStart.b("", key);
        styleNames[6] = WelriTec.BookmarkStart.b("", key);
        styleNames[7] = WelriTec.BookmarkStart.b("", key);
        styleNames[8] = WelriTec.BookmarkStart.b("", key);
        styleNames[9] = WelriTec.BookmarkStart.b("", key);
        styleNames[10] = WelriTec.BookmarkStart.b("", key);
        styleNames[11] = WelriTec.BookmarkStart.b("", key);
        styleNames[12] = WelriTec.BookmarkStart.b("", key);
        styleNames[13] = WelriTec.BookmarkStart.b("", key);
        styleNames[14] = WelriTec.BookmarkStart.b("", key);
        styleNames[15] = WelriTec.BookmarkStart.b("", key);
        styleNames[16] = WelriTec.BookmarkStart.b("", key);
        styleNames[17] = WelriTec.BookmarkStart.b("", key);
        styleNames[18] = WelriTec.BookmarkStart.b("", key);
        styleNames[19] = WelriTec.BookmarkStart.b("", key);
        styleNames[20] = WelriTec.BookmarkStart.b("", key);
        styleNames[21] = WelriTec.BookmarkStart.b("", key);
        styleNames[22] = WelriTec.BookmarkStart.b("", key);
        styleNames[23] = WelriTec.BookmarkStart.b("", key);
        styleNames[24] = WelriTec.BookmarkStart.b("", key);
        styleNames[25] = WelriTec.BookmarkStart.b("", key);
        styleNames[26] = WelriTec.BookmarkStart.b("", key);
        styleNames[27] = WelriTec.BookmarkStart.b("", key);
        styleNames[28] = WelriTec.BookmarkStart.b("", key);
        styleNames[29] = WelriTec.BookmarkStart.b("", key);
        styleNames[30] = WelriTec.BookmarkStart.b("", key);
        styleNames[31] = WelriTec.BookmarkStart.b("", key);
        styleNames[32] = WelriTec.BookmarkStart.b("", key);
        styleNames[33] = WelriTec.BookmarkStart.b("", key);
        styleNames[34] = WelriTec.BookmarkStart.b("", key);
        styleNames[35] = WelriTec.BookmarkStart.b("", key);
        styleNames[36] = WelriTec.BookmarkStart.b("", key);
        styleNames[37] = WelriTec.BookmarkStart.b("", key);
        styleNames[38] = WelriTec.BookmarkStart.b("", key);
        styleNames[39] = WelriTec.BookmarkStart.b("", key);
        styleNames[40] = WelriTec.BookmarkStart.b("", key);
        styleNames[41] = WelriTec.BookmarkStart.b("", key);
        styleNames[42] = WelriTec.BookmarkStart.b("", key);
        styleNames[43] = WelriTec.BookmarkStart.b("", key);
        styleNames[44] = WelriTec.BookmarkStart.b("", key);
        styleNames[45] = WelriTec.BookmarkStart.b("", key);
        styleNames[46] = WelriTec.BookmarkStart.b("", key);
        styleNames[47] = WelriTec.BookmarkStart.b("", key);
        styleNames[48] = WelriTec.BookmarkStart.b("", key);
        styleNames[49] = WelriTec.BookmarkStart.b("", key);
        styleNames[50] = WelriTec.BookmarkStart.b("", key);
        styleNames[51] = WelriTec.BookmarkStart.b("", key);
        styleNames[52] = WelriTec.BookmarkStart.b("", key);
        styleNames[53] = WelriTec.BookmarkStart.b("", key);
        styleNames[54] = WelriTec.BookmarkStart.b("", key);
        styleNames[55] = WelriTec.BookmarkStart.b("", key);
        styleNames[56] = WelriTec.BookmarkStart.b("", key);
        styleNames[57] = WelriTec.BookmarkStart.b("", key);
        styleNames[58] = WelriTec.BookmarkStart.b("", key);
        styleNames[59] = WelriTec.BookmarkStart.b("", key);
        styleNames[60] = WelriTec.BookmarkStart.b("", key);
        styleNames[61] = WelriTec.BookmarkStart.b("", key);
        styleNames[62] = WelriTec.BookmarkStart.b("", key);
        styleNames[63] = WelriTec.BookmarkStart.b("", key);
        styleNames[64] = WelriTec.BookmarkStart.b("", key);
        styleNames[65] = WelriTec.BookmarkStart.b("", key);
        styleNames[66] = WelriTec.BookmarkStart.b("", key);
        styleNames[67] = WelriTec.BookmarkStart.b("", key);
        styleNames[68] = WelriTec.BookmarkStart.b("", key);
        styleNames[69] = WelriTec.BookmarkStart.b("", key);
        styleNames[70] = WelriTec.BookmarkStart.b("", key);
        styleNames[71] = WelriTec.BookmarkStart.b("", key);
        styleNames[72] = WelriTec.BookmarkStart.b("", key);
        styleNames[73] = WelriTec.BookmarkStart.b("", key);
        styleNames[74] = WelriTec.BookmarkStart.b("", key);
        styleNames[75] = WelriTec.BookmarkStart.b("", key);
        styleNames[76] = WelriTec.BookmarkStart.b("", key);
        styleNames[77] = WelriTec.BookmarkStart.b("", key);
        styleNames[78] = WelriTec.BookmarkStart.b("", key);
        styleNames[79] = WelriTec.BookmarkStart.b("", key);
        styleNames[80] = WelriTec.BookmarkStart.b("", key);
        styleNames[81] = WelriTec.BookmarkStart.b("", key);
        styleNames[82] = WelriTec.BookmarkStart.b("", key);
        styleNames[83] = WelriTec.BookmarkStart.b("", key);
        styleNames[84] = WelriTec.BookmarkStart.b("", key);
        styleNames[85] = WelriTec.BookmarkStart.b("", key);
        styleNames[86] = WelriTec.BookmarkStart.b("", key);
        styleNames[87] = WelriTec.BookmarkStart.b("", key);
        styleNames[88] = WelriTec.BookmarkStart.b("", key);
        styleNames[89] = WelriTec.BookmarkStart.b("", key);
        styleNames[90] = WelriTec.BookmarkStart.b("", key);
        styleNames[91] = WelriTec.BookmarkStart.b("", key);
        styleNames[92] = WelriTec.BookmarkStart.b("", key);
        styleNames[93] = WelriTec.BookmarkStart.b("", key);
        styleNames[94] = WelriTec.BookmarkStart.b("", key);
        styleNames[95] = WelriTec.BookmarkStart.b("", key);
        styleNames[96] = WelriTec.BookmarkStart.b("", key);
        styleNames[97] = WelriTec.BookmarkStart.b("", key);
        styleNames[98] = WelriTec.BookmarkStart.b("", key);
        styleNames[99] = WelriTec.BookmarkStart.b("", key);
        styleNames[100] = WelriTec.BookmarkStart.b("", key);
        styleNames[101] = WelriTec.BookmarkStart.b("", key);
        // The style-name array goes to ti.ᜁ with mappedStyleNameByName and nameByMappedStyleName,
        // the two tables that ᜆ and ᜅ pass to ti.ᜀ.
        ti.ᜁ(styleNames, (System.Collections.IDictionary)mappedStyleNameByName, (System.Collections.IDictionary)nameByMappedStyleName);
        // 22 slots make 11 screen-size pairs. They follow the character order of the enum names,
        // 1024 through 1920 and then 544, 640, 720 and 800, rather than pixel count. Insertion
        // order does not change what a Hashtable returns for a key.
        screenSizes = new object[22];
        screenSizes[0] = WelriTec.BookmarkStart.b("", key);
        screenSizes[1] = WelriTec.ScreenSize.Size1024x768;
        screenSizes[2] = WelriTec.BookmarkStart.b("", key);
        screenSizes[3] = WelriTec.ScreenSize.Size1152x882;
        screenSizes[4] = WelriTec.BookmarkStart.b("", key);
        screenSizes[5] = WelriTec.ScreenSize.Size1152x900;
        screenSizes[6] = WelriTec.BookmarkStart.b("", key);
        screenSizes[7] = WelriTec.ScreenSize.Size1280x1024;
        screenSizes[8] = WelriTec.BookmarkStart.b("", key);
        screenSizes[9] = WelriTec.ScreenSize.Size1600x1200;
        screenSizes[10] = WelriTec.BookmarkStart.b("", key);
        screenSizes[11] = WelriTec.ScreenSize.Size1800x1440;
        screenSizes[12] = WelriTec.BookmarkStart.b("", key);
        screenSizes[13] = WelriTec.ScreenSize.Size1920x1200;
        screenSizes[14] = WelriTec.BookmarkStart.b("", key);
        screenSizes[15] = WelriTec.ScreenSize.Size544x376;
        screenSizes[16] = WelriTec.BookmarkStart.b("", key);
        screenSizes[17] = WelriTec.ScreenSize.Size640x480;
        screenSizes[18] = WelriTec.BookmarkStart.b("", key);
        screenSizes[19] = WelriTec.ScreenSize.Size720x512;
        screenSizes[20] = WelriTec.BookmarkStart.b("", key);
        // Size800x600 is the last pair and also the fallback that ᜄ passes.
        screenSizes[21] = WelriTec.ScreenSize.Size800x600;
        // The constructor ends with this call. No other member of this class assigns these
        // readonly fields.
        ti.ᜁ(screenSizes, (System.Collections.IDictionary)screenSizeByName, (System.Collections.IDictionary)nameByScreenSize);
    }
}
