internal partial class DocEnumMapper{
    /// <summary>
    /// Turns a text-wrapping string into a TextWrappingType by checking it against three strings in
    /// order, each produced by a ColumnCollection.b call with argument 13. The first match wins, so
    /// if two of those strings are equal, the later branch can never be reached. The == operator on
    /// strings is an ordinal, case-sensitive comparison and does not throw on null. Any value that
    /// matches none of the three, including a null or differently cased one, falls through to Both.
    /// </summary>
    internal static WelriTec.Documents.TextWrappingType ParseTextWrapping(string value)
    {
        if (value == WelriTec.Collections.ColumnCollection.b("", 13))
            return WelriTec.Documents.TextWrappingType.Left;
        if (value == WelriTec.Collections.ColumnCollection.b("", 13))
            return WelriTec.Documents.TextWrappingType.Right;
        if (value == WelriTec.Collections.ColumnCollection.b("", 13))
            return WelriTec.Documents.TextWrappingType.Largest;
        return WelriTec.Documents.TextWrappingType.Both;
    }
    /// <summary>
    /// Turns a BorderStyle into its text form, using a ColumnCollection.b call with argument 8 for
    /// every branch. Several styles share one branch: the four dash styles share one result, and
    /// Double shares one with the ten thin/thick and DoubleWave styles. So the text alone cannot
    /// tell you which member of a group produced it.
    /// </summary>
    internal static string FormatBorderStyle(WelriTec.Documents.BorderStyle borderStyle)
    {
        switch (borderStyle)
        {
            case WelriTec.Documents.BorderStyle.None:
                return WelriTec.Collections.ColumnCollection.b("", 8);
            case WelriTec.Documents.BorderStyle.Emboss3D:
                return WelriTec.Collections.ColumnCollection.b("", 8);
            case WelriTec.Documents.BorderStyle.Engrave3D:
                return WelriTec.Collections.ColumnCollection.b("", 8);
            case WelriTec.Documents.BorderStyle.Inset:
                return WelriTec.Collections.ColumnCollection.b("", 8);
            case WelriTec.Documents.BorderStyle.Outset:
                return WelriTec.Collections.ColumnCollection.b("", 8);
            case WelriTec.Documents.BorderStyle.Dot:
                return WelriTec.Collections.ColumnCollection.b("", 8);
            case WelriTec.Documents.BorderStyle.DashSmallGap:
            case WelriTec.Documents.BorderStyle.DashLargeGap:
            case WelriTec.Documents.BorderStyle.DotDash:
            case WelriTec.Documents.BorderStyle.DotDotDash:
                return WelriTec.Collections.ColumnCollection.b("", 8);
            case WelriTec.Documents.BorderStyle.Double:
            case WelriTec.Documents.BorderStyle.ThinThickSmallGap:
            case WelriTec.Documents.BorderStyle.ThickThinSmallGap:
            case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap:
            case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
            case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
            case WelriTec.Documents.BorderStyle.ThinThickThinMediumGap:
            case WelriTec.Documents.BorderStyle.ThinThickLargeGap:
            case WelriTec.Documents.BorderStyle.ThickThinLargeGap:
            case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap:
            case WelriTec.Documents.BorderStyle.DoubleWave:
                return WelriTec.Collections.ColumnCollection.b("", 8);
            // These six styles break out of the switch and take the final return below, which is
            // also where any value not listed in the switch ends up. Moving one of them into an
            // earlier case changes its output text.
            case WelriTec.Documents.BorderStyle.DashDotStroker:
            case WelriTec.Documents.BorderStyle.Hairline:
            case WelriTec.Documents.BorderStyle.Single: 
            case WelriTec.Documents.BorderStyle.Thick:
            case WelriTec.Documents.BorderStyle.Triple:
            case WelriTec.Documents.BorderStyle.Wave:
                break;
        }
        return WelriTec.Collections.ColumnCollection.b("", 8);
    }
    /// <summary>
    /// Reverses FormatBorderStyle by checking the value against eight strings in order, each a
    /// ColumnCollection.b call with argument 3, and returning the first match. Only one member of
    /// each shared group can come back from here: DashLargeGap for the dash group and Double for
    /// the double-line group. For example, DashSmallGap formatted and then parsed can never come
    /// back as DashSmallGap. Unmatched or null input becomes Single.
    /// </summary>
    internal static WelriTec.Documents.BorderStyle ParseBorderStyle(string value)
    {
        if (value == WelriTec.Collections.ColumnCollection.b("", 3))
            return WelriTec.Documents.BorderStyle.None;
        if (value == WelriTec.Collections.ColumnCollection.b("", 3))
            return WelriTec.Documents.BorderStyle.Emboss3D;
        if (value == WelriTec.Collections.ColumnCollection.b("", 3))
            return WelriTec.Documents.BorderStyle.Engrave3D;
        if (value == WelriTec.Collections.ColumnCollection.b("", 3))
            return WelriTec.Documents.BorderStyle.Inset;
        if (value == WelriTec.Collections.ColumnCollection.b("", 3))
            return WelriTec.Documents.BorderStyle.Outset;
        if (value == WelriTec.Collections.ColumnCollection.b("", 3))
            return WelriTec.Documents.BorderStyle.Dot;
        if (value == WelriTec.Collections.ColumnCollection.b("", 3))
            return WelriTec.Documents.BorderStyle.DashLargeGap;
        if (value == WelriTec.Collections.ColumnCollection.b("", 3))
            return WelriTec.Documents.BorderStyle.Double;
        return WelriTec.Documents.BorderStyle.Single;
    }
    /// <summary>
    /// Maps a TextureStyle to a fill fraction from 0 to 1, used as a shading density. Each
    /// percentage style returns its percent divided by 100; for example, Texture12Pt5Percent gives
    /// 12.5 / 100 = 0.125 and Texture75Percent gives 0.75. TextureNil and TextureNone both give 0,
    /// and TextureSolid gives 1.
    /// </summary>
    internal static double GetTextureRatio(WelriTec.TextureStyle textureStyle)
    {

        switch (textureStyle)
        {
            case WelriTec.TextureStyle.TextureNil:
            case WelriTec.TextureStyle.TextureNone:
                return 0;
            case WelriTec.TextureStyle.TextureSolid:
                return 1;
            case WelriTec.TextureStyle.Texture5Percent:
                return 0.05;
            case WelriTec.TextureStyle.Texture10Percent:
                return 0.1;
            case WelriTec.TextureStyle.Texture20Percent:
                return 0.2;
            case WelriTec.TextureStyle.Texture25Percent:
                return 0.25;
            case WelriTec.TextureStyle.Texture30Percent:
                return 0.3;
            case WelriTec.TextureStyle.Texture40Percent:
                return 0.4;
            case WelriTec.TextureStyle.Texture50Percent:
                return 0.5;
            case WelriTec.TextureStyle.Texture60Percent:
                return 0.6;
            case WelriTec.TextureStyle.Texture70Percent:
                return 0.7;
            case WelriTec.TextureStyle.Texture75Percent:
                return 0.75;
            case WelriTec.TextureStyle.Texture80Percent:
                return 0.8;
            case WelriTec.TextureStyle.Texture90Percent:
                return 0.9;
            // None of these twelve line and cross pattern styles names a percentage, so all of
            // them share the single value 0.33. A caller cannot tell the patterns apart from the
            // ratio alone.
            case WelriTec.TextureStyle.TextureDarkHorizontal:
            case WelriTec.TextureStyle.TextureDarkVertical:
            case WelriTec.TextureStyle.TextureDarkDiagonalDown:
            case WelriTec.TextureStyle.TextureDarkDiagonalUp:
            case WelriTec.TextureStyle.TextureDarkCross:
            case WelriTec.TextureStyle.TextureDarkDiagonalCross:
            case WelriTec.TextureStyle.TextureHorizontal:
            case WelriTec.TextureStyle.TextureVertical:
            case WelriTec.TextureStyle.TextureDiagonalDown:
            case WelriTec.TextureStyle.TextureDiagonalUp:
            case WelriTec.TextureStyle.TextureCross:
            case WelriTec.TextureStyle.TextureDiagonalCross:
                return 0.33;
            case WelriTec.TextureStyle.Texture2Pt5Percent:
                return 0.025;
            case WelriTec.TextureStyle.Texture7Pt5Percent:
                return 0.075;
            case WelriTec.TextureStyle.Texture12Pt5Percent:
                return 0.125;
            case WelriTec.TextureStyle.Texture15Percent:
                return 0.15;
            case WelriTec.TextureStyle.Texture17Pt5Percent:
                return 0.175;
            case WelriTec.TextureStyle.Texture22Pt5Percent:
                return 0.225;
            case WelriTec.TextureStyle.Texture27Pt5Percent:
                return 0.275;
            case WelriTec.TextureStyle.Texture32Pt5Percent:
                return 0.325;
            case WelriTec.TextureStyle.Texture35Percent:
                return 0.35;
            case WelriTec.TextureStyle.Texture37Pt5Percent:
                return 0.375;
            case WelriTec.TextureStyle.Texture42Pt5Percent:
                return 0.425;
            case WelriTec.TextureStyle.Texture45Percent:
                return 0.45;
            case WelriTec.TextureStyle.Texture47Pt5Percent:
                return 0.475;
            case WelriTec.TextureStyle.Texture52Pt5Percent:
                return 0.525;
            case WelriTec.TextureStyle.Texture55Percent:
                return 0.55;
            case WelriTec.TextureStyle.Texture57Pt5Percent:
                return 0.575;
            case WelriTec.TextureStyle.Texture62Pt5Percent:
                return 0.625;
            case WelriTec.TextureStyle.Texture65Percent:
                return 0.65;
            case WelriTec.TextureStyle.Texture67Pt5Percent:
                return 0.675;
            case WelriTec.TextureStyle.Texture72Pt5Percent:
                return 0.725;
            case WelriTec.TextureStyle.Texture77Pt5Percent:
                return 0.775;
            case WelriTec.TextureStyle.Texture82Pt5Percent:
                return 0.825;
            case WelriTec.TextureStyle.Texture85Percent:
                return 0.85;
            case WelriTec.TextureStyle.Texture87Pt5Percent:
                return 0.875;
            case WelriTec.TextureStyle.Texture92Pt5Percent:
                return 0.925;
            case WelriTec.TextureStyle.Texture95Percent:
                return 0.95;
            case WelriTec.TextureStyle.Texture97Pt5Percent:
                return 0.975;
        }
        // Any TextureStyle value not listed above, including a numeric value cast to the enum, is
        // treated as fully solid (1) rather than empty (0).
        return 1;
    }
    /// <summary>
    /// Parses a text-orientation string by checking three comparands in order, each a
    /// ColumnCollection.b call with argument 10. Null or unmatched input gives Horizontal, so a
    /// missing attribute and an unknown one produce the same result.
    /// </summary>
    internal static WelriTec.Fields.Shape.TextOrientation ParseTextOrientation(string value)
    {
        if (value == WelriTec.Collections.ColumnCollection.b("", 10))
            return WelriTec.Fields.Shape.TextOrientation.Downward;
        if (value == WelriTec.Collections.ColumnCollection.b("", 10))
            return WelriTec.Fields.Shape.TextOrientation.HorizontalRotatedFarEast;
        if (value == WelriTec.Collections.ColumnCollection.b("", 10))
            return WelriTec.Fields.Shape.TextOrientation.VerticalFarEast;
        return WelriTec.Fields.Shape.TextOrientation.Horizontal;
    }
    /// <summary>
    /// Formats Margin, Page and Line, each through its own ColumnCollection.b call with argument
    /// 17. Every other value, including Paragraph, takes the trailing return, so this method never
    /// returns null.
    /// </summary>
    internal static string FormatRelativeVerticalPosition(WelriTec.RelativeVerticalPosition value) {
        switch (value) {
            case WelriTec.RelativeVerticalPosition.Margin:
                return WelriTec.Collections.ColumnCollection.b("", 17);
            case WelriTec.RelativeVerticalPosition.Page:
                return WelriTec.Collections.ColumnCollection.b("", 17);
            case WelriTec.RelativeVerticalPosition.Line:
                return WelriTec.Collections.ColumnCollection.b("", 17);
        }
        return WelriTec.Collections.ColumnCollection.b("", 17);
    }
    /// <summary>
    /// Counterpart to FormatRelativeVerticalPosition: it checks for Line, Margin and Page in that
    /// order, and unmatched or null input becomes Paragraph. The parse order differs from the
    /// format order, which only matters if two comparands are equal.
    /// </summary>
    internal static WelriTec.RelativeVerticalPosition ParseRelativeVerticalPosition(string value)
    {
        if (value == WelriTec.Collections.ColumnCollection.b("", 3))
            return WelriTec.RelativeVerticalPosition.Line;
        if (value == WelriTec.Collections.ColumnCollection.b("", 3))
            return WelriTec.RelativeVerticalPosition.Margin;
        if (value == WelriTec.Collections.ColumnCollection.b("", 3))
            return WelriTec.RelativeVerticalPosition.Page;

        return WelriTec.RelativeVerticalPosition.Paragraph;
    }
    /// <summary>
    /// Passes the alignment, the static fps table and a ColumnCollection.b result to
    /// DictionaryHelper.ᜀ, then casts the returned object to string. A (string) cast leaves null as
    /// null, and it throws InvalidCastException if the returned object is some other type.
    /// </summary>
    internal static string FormatVerticalAlignment(WelriTec.ShapeVerticalAlignment alignment) {
        return (string)DictionaryHelper.ᜀ(DocEnumMapper.fps, alignment, WelriTec.Collections.ColumnCollection.b("", 17)); 
    }
    /// <summary>
    /// Hands the string, the verticalAlignmentByText table and ShapeVerticalAlignment.None to
    /// DictionaryHelper.ᜀ, then unboxes the returned object back to the enum. The unboxing cast
    /// throws if the returned object is null or is not a boxed ShapeVerticalAlignment.
    /// </summary>
    internal static WelriTec.ShapeVerticalAlignment ParseVerticalAlignment(string alignment)
    {
        return (WelriTec.ShapeVerticalAlignment)DictionaryHelper.ᜀ(DocEnumMapper.verticalAlignmentByText, alignment, WelriTec.ShapeVerticalAlignment.None);
    }
    /// <summary>
    /// Same pattern as FormatVerticalAlignment, but it uses the baselineToText table and passes an
    /// empty literal as the third argument instead of a ColumnCollection.b result.
    /// </summary>
    internal static string FormatBaselineAlignment(WelriTec.Fields.Shape.BaselineAlignment alignment)
    {
        return (string)DictionaryHelper.ᜀ(DocEnumMapper.baselineToText, alignment, "");
    }
    /// <summary>
    /// Looks up through the baselineByText table with Baseline as the third argument, then unboxes
    /// the result. The cast has the same throw conditions as in ParseVerticalAlignment.
    /// </summary>
    internal static WelriTec.Fields.Shape.BaselineAlignment ParseBaselineAlignment(string alignment)
    {
        return (WelriTec.Fields.Shape.BaselineAlignment)DictionaryHelper.ᜀ(DocEnumMapper.baselineByText, alignment, WelriTec.Fields.Shape.BaselineAlignment.Baseline);
    }
    /// <summary>
    /// Uses the horizontalPositionToText table with a ColumnCollection.b call with argument 1 as
    /// the third argument, then casts the result to string.
    /// </summary>
    internal static string FormatRelativeHorizontalPosition(WelriTec.RelativeHorizontalPosition relative)
    {
        return (string)DictionaryHelper.ᜀ(DocEnumMapper.horizontalPositionToText, relative, WelriTec.Collections.ColumnCollection.b("", 1));
    }
    /// <summary>
    /// Uses the horizontalPositionByText table with Column as the third argument, then unboxes the
    /// result to RelativeHorizontalPosition.
    /// </summary>
    internal static WelriTec.RelativeHorizontalPosition ParseRelativeHorizontalPosition(string relative)
    {
        return (WelriTec.RelativeHorizontalPosition)DictionaryHelper.ᜀ(DocEnumMapper.horizontalPositionByText, relative, WelriTec.RelativeHorizontalPosition.Column);
    }
    /// <summary>
    /// Formats the five listed HorizontalPosition values, each through a ColumnCollection.b call
    /// with argument 11. Unlike the other format methods here, any unlisted value returns null
    /// rather than a fallback string, so callers must check for null before writing the result.
    /// </summary>
    internal static string FormatHorizontalPosition(WelriTec.HorizontalPosition position)
    {
        switch (position)
        {
            case WelriTec.HorizontalPosition.Left:
                return WelriTec.Collections.ColumnCollection.b("", 11);
            case WelriTec.HorizontalPosition.Center:
                return WelriTec.Collections.ColumnCollection.b("", 11);
            case WelriTec.HorizontalPosition.Right:
                return WelriTec.Collections.ColumnCollection.b("", 11);
            case WelriTec.HorizontalPosition.Inside:
                return WelriTec.Collections.ColumnCollection.b("", 11);
            case WelriTec.HorizontalPosition.Outside:
                return WelriTec.Collections.ColumnCollection.b("", 11);
        }
        return null;
    }
    /// <summary>
    /// Parses a frame's horizontal alignment by checking five comparands in order, each a
    /// ColumnCollection.b call with argument 2. Note that the parse target is FrameHorizontalAlign,
    /// not the HorizontalPosition type that FormatHorizontalPosition takes.
    /// </summary>
    internal static WelriTec.Documents.FrameHorizontalAlign ParseFrameHorizontalAlign(string position)
    {
        if (position == WelriTec.Collections.ColumnCollection.b("", 2))
            return WelriTec.Documents.FrameHorizontalAlign.Center;
        if (position == WelriTec.Collections.ColumnCollection.b("", 2))
            return WelriTec.Documents.FrameHorizontalAlign.Inside;
        // The explicit Left branch and the final fallback both give Left. Removing this check
        // would change nothing unless the fallback is later changed to something else.
        if (position == WelriTec.Collections.ColumnCollection.b("", 2))
            return WelriTec.Documents.FrameHorizontalAlign.Left;
        if (position == WelriTec.Collections.ColumnCollection.b("", 2))
            return WelriTec.Documents.FrameHorizontalAlign.Outside;
        if (position == WelriTec.Collections.ColumnCollection.b("", 2))
            return WelriTec.Documents.FrameHorizontalAlign.Right;
        return WelriTec.Documents.FrameHorizontalAlign.Left;
    }
    /// <summary>
    /// Only two comparands are checked, in order, for Center and then Bottom. Every other string,
    /// including null, yields Top.
    /// </summary>
    internal static WelriTec.Fields.Shape.CellVerticalAlignment ParseCellVerticalAlignment(string verticalAlignInCell)
    {
        if (verticalAlignInCell == WelriTec.Collections.ColumnCollection.b("", 3))
            return WelriTec.Fields.Shape.CellVerticalAlignment.Center;
        if (verticalAlignInCell == WelriTec.Collections.ColumnCollection.b("", 3))
            return WelriTec.Fields.Shape.CellVerticalAlignment.Bottom;
        return WelriTec.Fields.Shape.CellVerticalAlignment.Top;
    }
    /// <summary>
    /// Right is checked first and then Center, each against a ColumnCollection.b call with argument
    /// 3. Anything else, null included, becomes Left, so an unknown alignment keeps the table
    /// left-aligned instead of failing.
    /// </summary>
    internal static WelriTec.Fields.Shape.TableAlignment ParseTableAlignment(string value)
    {
        if (value == WelriTec.Collections.ColumnCollection.b("", 3))
            return WelriTec.Fields.Shape.TableAlignment.Right;
        if (value == WelriTec.Collections.ColumnCollection.b("", 3))
            return WelriTec.Fields.Shape.TableAlignment.Center;
        return WelriTec.Fields.Shape.TableAlignment.Left;
    }
}
