/*
 * Reads the webSettings part into the document's web settings. ReadWebSettings opens the part
 * through context.method_54, walks its child elements by name and stores each value on the
 * settings object, then closes with context.method_55. Division elements, whether inside divs or
 * directly under webSettings, are built by ReadDivision. ReadDivision reads the id, recurses into
 * divsChild for nested divisions, fills the margins and hands divBdr to ReadDivisionBorders.
 * Top-level divisions get parent id 0, and nested ones get their parent's method_7 value.
 */
using System.Globalization;
using WelriTec.Documents;
internal class WebSettingsReader
{
    #region Methods
    private WebSettingsReader() // suppress default constructor
    {
    }
    internal static void ReadWebSettings(ReaderContext context)
    {
        // A null result means the part is absent; the method then returns without touching the
        // settings or calling method_55.
        IShapeRegistry reader = context.method_54("webSettings");
        if (reader == null)
        {
            return;
        }
        DocumentWebSettings folder = context.__nf5bc1917cc09e87bf804fa7f().WebSettings;
        while (reader.method_16("webSettings"))
        {
            string node = reader.method_6();
            switch (node)
            {
                // Inside divs, only children named div become divisions, each with parent id 0.
                case "divs":
                    {
                        while (reader.method_16("divs"))
                        {
                            if (reader.method_6() == "div")
                            {
                                context.__nf5bc1917cc09e87bf804fa7f().WebSettings.method_5().method_6(ReadDivision(context, 0));
                            }
                        }
                    }
                    break;

                case "encoding":
                    {
                        folder.method_7(reader.method_38());
                    }
                    break;

                case "optimizeForBrowser":
                    {
                        folder.method_9(reader.method_42());
                        // After the element's own value is read with method_42, the attribute loop
                        // picks out target and converts it with TargetParser.smethod_14.
                        while (reader.method_27())
                        {
                            if (reader.method_6() == "target")
                            {
                                folder.method_11(TargetParser.smethod_14(reader.method_8()));
                            }
                        }
                    }
                    break;

                case "allowPNG":
                    {
                        folder.method_13(reader.method_42());
                    }
                    break;

                case "doNotRelyOnCSS":
                    {
                        folder.method_15(reader.method_42());
                    }
                    break;
                // A div directly under webSettings is added in the same way as one inside divs.
                case "div":
                    {
                        context.__nf5bc1917cc09e87bf804fa7f().WebSettings.method_5().method_6(ReadDivision(context, 0));
                    }
                    break;
                case "doNotSaveAsSingleFile":
                    {
                        folder.method_17(reader.method_42());
                    }
                    break;
                // Matched but left empty, so relyOnVML is not passed to vmethod_1 like unknown
                // names and sets nothing.
                case "relyOnVML":
                    {
                    }
                    break;

                case "doNotOrganizeInFolder":
                    {
                        folder.method_19(reader.method_42());
                    }
                    break;

                case "doNotUseLongFileNames":
                    {
                        folder.method_21(reader.method_42());
                    }
                    break;

                case "pixelsPerInch":
                    {
                        folder.method_23(reader.method_39());
                    }
                    break;

                case "targetScreenSz":
                    {
                        // The string from method_38 is converted by PositionParser.smethod_35
                        // before it is stored, unlike encoding, which is stored as read.
                        folder.method_25(PositionParser.smethod_35(reader.method_38()));
                    }
                    break;

                default:
                    {
                        reader.vmethod_1();
                    }
                    break;
            }
        }
        // Reached only when method_54 returned a reader, after the whole element loop has
        // finished.
        context.method_55();
    }
    /// <summary>
    /// Builds one division from the current div element; parentId is 0 for top-level divisions and
    /// the enclosing division's method_7 value for nested ones.
    /// </summary>
    private static HtmlDivision ReadDivision(ReaderContext context, int parentId)
    {
        IShapeRegistry reader = context.imethod_1();
        // float.MaxValue serves as the no-value marker for margin reads; each margin case
        // overwrites it before testing.
        float value = float.MaxValue;
        HtmlDivision division = new HtmlDivision(context.__nf5bc1917cc09e87bf804fa7f());
        while (reader.method_27())
        {
            if (reader.method_6() == "id")
            {
                // Parsed with the invariant culture, so an id such as 123 reads the same under
                // every locale; a non-numeric or out-of-range id makes int.Parse throw.
                division.method_8(int.Parse(reader.method_8(), NumberStyles.Integer, CultureInfo.InvariantCulture));
            }
        }

        division.method_10(parentId);
        while (reader.method_16("div"))
        {
            string node = reader.method_6();
            switch (node)
            {
                case "divsChild":
                    {
                        while (reader.method_16("divsChild"))
                        {
                            // Each step recurses for one nested division, passing this division's
                            // method_7 value as the child's parentId, so nesting can go to any
                            // depth.
                            division.method_13().method_6(ReadDivision(context, division.method_7()));
                        }
                    }
                    break;

                case "divBdr":
                    {
                        ReadDivisionBorders(reader, division.method_6());
                    }
                    break;

                case "marLeft":
                    {
                        value = reader.method_54("val");
                        // A result equal to float.MaxValue leaves the margin unchanged; if
                        // method_54 returns 10, Left becomes 10.
                        if (value != float.MaxValue)
                        {
                            division.method_5().Left = value;
                        }
                    }
                    break;

                case "marTop":
                    {
                        value = reader.method_54("val");
                        if (value != float.MaxValue)
                        {
                            division.method_5().Top = value;
                        }
                    }
                    break;

                case "marRight":
                    {
                        value = reader.method_54("val");
                        if (value != float.MaxValue)
                        {
                            division.method_5().Right = value;
                        }
                    }
                    break;

                case "marBottom":
                    {
                        value = reader.method_54("val");
                        if (value != float.MaxValue)
                        {
                            division.method_5().Bottom = value;
                        }
                    }
                    break;
            }
        }

        return division;
    }
    /// <summary>
    /// Fills the given Borders object in place from the sides listed in divBdr, passing each side's
    /// Border to method_46.
    /// </summary>
    private static void ReadDivisionBorders(IShapeRegistry reader, Borders borders)
    {
        while (reader.method_16("divBdr"))
        {
            string node = reader.method_6();
            switch (node)
            {
                case "left":
                    {
                        reader.method_46(borders.Left);
                    }
                    break;

                case "top":
                    {
                        reader.method_46(borders.Top);
                    }
                    break;

                case "right":
                    {
                        reader.method_46(borders.Right);
                    }
                    break;

                case "bottom":
                    {
                        reader.method_46(borders.Bottom);
                    }
                    break;

                // Both names map to the vertical border, and the pair below maps insideH and
                // between to the horizontal one.
                case "insideV":
                case "bar":
                    {
                        reader.method_46(borders.Vertical);
                    }
                    break;

                case "insideH":
                case "between":
                    {
                        reader.method_46(borders.Horizontal);
                    }
                    break;

                // tl2br runs from top-left to bottom-right and is stored as DiagonalDown; tr2bl
                // below is stored as DiagonalUp.
                case "tl2br":
                    {
                        reader.method_46(borders.DiagonalDown);
                    }
                    break;

                case "tr2bl":
                    {
                        reader.method_46(borders.DiagonalUp);
                    }
                    break;
            }
        }
    }
    #endregion
}
