/*
 * Static helpers for chart rendering: measuring text through font metrics from a RenderContext3,
 * resolving pens and brushes for axes and series through FillStyle visitors, summing values per
 * category, sizing bars and plot rectangles, and formatting numbers with spreadsheet-style format
 * codes. The pen and brush helpers change the FillStyle and path objects passed to them, and
 * DrawPlotSeries sets the order: picture-format brush first, then fill, then outline. Number
 * formatting runs FormatObjectValue → FormatValue → FormatNumber → FormatSections, which picks one
 * ';'-separated section by a bracket condition or by sign. FormatSection then rewrites that
 * section through ConvertFormat and passes its pieces to FormatScaled, FormatFraction,
 * GetScaleDivisor or a DateTime from ToOADateTime before calling double.ToString. The static
 * fields hold only regexes, a pattern string and constants, so calls share no changing state
 * beyond the objects passed in.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Globalization;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

namespace LanvoDex
{
    internal class ChartGeometry
    {
        private const int DefaultPrecision = 5;
        private const int DefaultScale = 1;

        /// <summary>
        /// Matches a whole string that is an optionally signed integer, a decimal with an optional
        /// exponent, or Infinity / -Infinity. FormatSection uses it as a regex. ContainsFormatToken
        /// instead splits it on '|' and treats each fragment as plain text, so a string that
        /// contains "Infinity", for example, counts as a hit there.
        /// </summary>
        private static readonly string NumberPattern = "^(([-+]?(\\d+|(\\d*[.]\\d+)([eE][+-]?\\d+)?))|Infinity|-Infinity)$";

        /// <summary>
        /// Built only from lookbehind alternatives, so each match has zero width. IsDateFormat and
        /// IsNumericFormat run Replace with it before they test their own pattern.
        /// </summary>
        private static Regex BracketRegex = new Regex("(?<=\\[h\\]*)|(?<=\\[h\\]+)|(?<=\\[mm\\]*)|(?<=\\[mm\\]+)|(?<=\\[ss\\]*)|(?<=\\[ss\\]+)", RegexOptions.Compiled);

        /// <summary>
        /// Whole-string test used by IsDateFormat. It accepts h-runs:m-runs with optional :s-runs
        /// and an optional ".0…" tail, anything that starts with h, m or s, or '[' plus any ']'
        /// characters and then h, m or s. For example "hh:mm:ss.00" and "mm/dd" match, but "yyyy"
        /// does not.
        /// </summary>
        private static Regex TimeRegex = new Regex("^(((h*:m*(:s*(\\.0*)?)?)|([hms].*))|(\\[\\]*[hms].*))$", RegexOptions.Compiled);

        /// <summary>
        /// Whole-string test used by IsNumericFormat: one character other than '0' or '#', followed
        /// by the literal text in the pattern.
        /// </summary>
        private static Regex NumberRegex = new Regex("^([^0#]passed)$", RegexOptions.Compiled);

        /// <summary>
        /// Finds "MM" only when no double quote comes before it, so month tokens inside quoted
        /// literal text are left alone. The match is case-sensitive.
        /// </summary>
        private static Regex MonthRegex = new Regex("(?<=^[^\"]*)MM", RegexOptions.Compiled);

        /// <summary>
        /// Finds an optional "ss", optional whitespace and a lowercase "am" or "pm" that come
        /// before the first double quote. The match is case-sensitive, so "AM" is not found.
        /// </summary>
        private static Regex AmPmRegex = new Regex("(?<=^[^\"]*)(ss)?\\s*(am|pm)", RegexOptions.Compiled);

        /// <summary>
        /// The private constructor prevents instances; all members are static.
        /// </summary>
        private ChartGeometry()
        {
        }

        /// <summary>
        /// Returns Size() of the metrics that GetFontMetrics builds. A_2 picks which of the two
        /// context fonts is applied first.
        /// </summary>
        internal static float GetChartValue(ChartOptions A_0, RenderContext3 A_1, bool A_2)
        {
            return GetFontMetrics(A_0, A_2, A_1).Size();
        }

        /// <summary>
        /// Same path as GetChartValue, but returns the metrics' Height().
        /// </summary>
        internal static float GetChartSum(ChartOptions A_0, RenderContext3 A_1, bool A_2)
        {
            return GetFontMetrics(A_0, A_2, A_1).Height();
        }

        /// <summary>
        /// Measures the width of the string A_0 with the metrics built for A_1, where A_3 picks the
        /// font source.
        /// </summary>
        internal static float GetChartTextValue(string A_0, ChartOptions A_1, RenderContext3 A_2, bool A_3)
        {
            return GetFontMetrics(A_1, A_3, A_2).GetTextWidth(A_0);
        }

        /// <summary>
        /// Picks one of two font objects from the context, writes it into A_0.Values(), then asks
        /// the context to build metrics from those same values. Applying the font must come first,
        /// because the metrics are built from the updated values object. A_0 must not be null, and
        /// its values object is modified.
        /// </summary>
        private static FontMetrics GetFontMetrics(ChartOptions A_0, bool A_1, RenderContext3 A_2)
        {
            sprᤢ font;
            if (!A_1)
            {
                font = A_2.ᜄ().ᜑ().ᜁ();
            }
            else
            {
                font = A_2.ᜄ().ᜑ().ᜂ();
            }
            sprᤢ font2 = font;
            // Changes the caller's options: the chosen font stays on A_0.Values() after this call.
            A_0.Values().ᜀ(font2);
            return A_2.ᜁ().ᜀ(A_0.Values());
        }

        /// <summary>
        /// With null options a fresh value object is used, so the caller's state is untouched.
        /// Otherwise the font is written into the options' own values before rbe() resolves the
        /// color against the context.
        /// </summary>
        internal static ColorValue2 ResolveScale(ChartOptions A_0, RenderContext3 A_1)
        {
            sprᤢ values;
            if (A_0 == null)
            {
                values = new sprᤢ();
            }
            else
            {
                values = A_0.Values();
            }
            sprᤢ values2 = values;
            values2.ᜀ(A_1.ᜄ().ᜑ().ᜁ());
            return values2.rbe().ᜀ(A_1.ᜄ().ᜁ().ᜅ());
        }

        /// <summary>
        /// Same font step as ResolveScale, but it checks the rbf() chain for null and falls back to
        /// ColorValue2.ទ instead of failing.
        /// </summary>
        internal static ColorValue2 ResolveFormatResult(ChartOptions A_0, RenderContext3 A_1)
        {
            sprᤢ values = (A_0 != null) ? A_0.Values() : new sprᤢ();
            values.ᜀ(A_1.ᜄ().ᜑ().ᜁ());
            ColorValue2 result = ColorValue2.ទ;
            if (values.rbf() != null && values.rbf().ᜅ() != null)
            {
                result = values.rbf().ᜅ().ᜀ(A_1.ᜄ().ᜁ().ᜅ());
            }
            return result;
        }

        /// <summary>
        /// Resolves the outline pen for an axis group from its label style.
        /// </summary>
        internal static PenDefinition LayoutAxis(AxisGroup A_0, FillStyle A_1, int A_2)
        {
            return LayoutObject(A_0.get_LabelStyle(), A_1, A_2);
        }

        /// <summary>
        /// Builds a pen for A_0 at index A_2 and never returns null. An OutlineStyle whose ᜅ() is a
        /// DefaultEffect short-circuits to a zero-width pen. Otherwise the FillStyle's default pen
        /// for the index is used unless visiting A_0 yields a non-null pen, and a zero-width pen
        /// covers the case where both are null.
        /// </summary>
        internal static PenDefinition LayoutObject(IVisitor A_0, FillStyle A_1, int A_2)
        {
            OutlineStyle outline = A_0 as OutlineStyle;
            if (outline != null && outline.ᜅ() is DefaultEffect)
            {
                return new PenDefinition(ColorValue2.ទ, 0f);
            }
            PenDefinition pen = A_1.ᜃ(A_2);
            if (A_0 != null)
            {
                // Registers the object with the fill style at this index before the visit, so the
                // visit sees A_0 as the current entry.
                A_1.ᜀ(A_0, A_2);
                // The filter on the visitor target is set to null before the visit, so the visit
                // starts with no filter.
                A_1.ᜅ().ᜀ((IFilter)null);
                PenDefinition visited = A_0.Visit(A_1.ᜅ());
                if (visited != null)
                {
                    pen = visited;
                }
            }
            if (pen == null)
            {
                pen = new PenDefinition(ColorValue2.ទ, 0f);
            }
            return pen;
        }

        /// <summary>
        /// Resolves the fill brush for an axis group from its Format.
        /// </summary>
        internal static BrushBase RenderPlot(AxisGroup A_0, FillStyle A_1, int A_2, ContentElement A_3)
        {
            return RenderElement(A_0.get_Format(), A_1, A_2, A_3);
        }

        /// <summary>
        /// Starts from the FillStyle's default brush for the index and element. A non-null
        /// BaseBrush replaces it with whatever its ᜁ call returns, null included, which differs
        /// from LayoutObject's keep-default rule. The result then goes through OffsetBrush with the
        /// visitor's rectangle.
        /// </summary>
        internal static BrushBase RenderElement(BaseBrush A_0, FillStyle A_1, int A_2, ContentElement A_3)
        {
            BrushBase brush = A_1.ᜀ(A_2, A_3);
            if (A_0 != null)
            {
                A_1.ᜅ().ᜀ((IFilter)null);
                brush = A_0.ᜁ(A_1.ᜅ());
            }
            OffsetBrush(brush, A_1.ᜅ().ᜀ());
            return brush;
        }

        /// <summary>
        /// Affects only texture brushes. It makes sure the brush has a transform matrix, then
        /// appends a translation by the rectangle's X and Y. Because MatrixOrder.Append is used,
        /// the shift is applied after any transform the brush already has, so the texture lines up
        /// with the element's origin.
        /// </summary>
        private static void OffsetBrush(BrushBase A_0, RectangleF A_1)
        {
            if (A_0 != null && A_0.BrushType() == LanvoDex.General.Paper.Drawing.PsBrushType.Texture)
            {
                TextureBrush2 texture = (TextureBrush2)(object)A_0;
                // When this check of the brush's matrix against null succeeds, a new
                // TransformMatrix3 is installed before the translation is appended.
                if (TransformMatrix3.ᜁ(texture.GetBrush(), (TransformMatrix3)null))
                {
                    ((PsWrappedBrush)texture).SetBrush(new TransformMatrix3());
                }
                texture.GetBrush().ᜀ(A_1.X, A_1.Y, MatrixOrder.Append);
            }
        }

        /// <summary>
        /// Changes the path's pen only when the pen's brush reports IsComplex and the path has its
        /// own brush. The pen then takes the path's brush and a bevel line join.
        /// </summary>
        internal static void ApplyLineStyle(PdfPath2 A_0)
        {
            PenDefinition pen = A_0.ᜀ();
            if (pen != null && pen.Brush().IsComplex() && A_0.ᜈ() != null)
            {
                pen.ᜀ(A_0.ᜈ());
                pen.ᜀ(LineJoin.Bevel);
            }
        }

        /// <summary>
        /// Passes the scheme's two parts to DrawPlotSeries.
        /// </summary>
        internal static void DrawChartPart(PdfPath2 A_0, ChartColorScheme A_1, FillStyle A_2, int A_3)
        {
            DrawPlotSeries(A_0, A_1.ᜃ(), A_1.ᜅ(), A_2, A_3);
        }

        /// <summary>
        /// Order matters here: the format brush is first adjusted for the picture format, then the
        /// fill is set on the path, and then the pen. The path itself is passed as the
        /// ContentElement, so it must also be one.
        /// </summary>
        internal static void DrawPlotSeries(PdfPath2 A_0, AxisGroup A_1, IBrushStyle A_2, FillStyle A_3, int A_4)
        {
            BaseBrush brush = ApplyPictureFormat(A_1.get_Format(), A_2);
            A_0.ᜀ(RenderElement(brush, A_3, A_4, (ContentElement)A_0));
            A_0.ᜀ(LayoutObject(A_1.get_LabelStyle(), A_3, A_4));
        }

        /// <summary>
        /// True when the path's brush, or its pen's brush, is non-null and does not report
        /// IsComplex. With a null brush and a pen whose brush is simple, the result is still true.
        /// </summary>
        internal static bool HasVisibleFill(PdfPath2 A_0)
        {
            return IsVisibleBrush(A_0.ᜈ()) || IsVisiblePen(A_0.ᜀ());
        }

        private static bool IsVisibleBrush(BrushBase A_0)
        {
            return A_0 != null && !A_0.IsComplex();
        }

        private static bool IsVisiblePen(PenDefinition A_0)
        {
            return A_0 != null && IsVisibleBrush(A_0.Brush());
        }

        /// <summary>
        /// Applies only when A_1 is given and A_0.ᜀ() is a TransformMatrix2. Stack and StackScale
        /// get a TileFill and every other picture format gets a FillEffect, and the inner object is
        /// returned in place of A_0. A_0 must be non-null whenever A_1 is.
        /// </summary>
        private static BaseBrush ApplyPictureFormat(BaseBrush A_0, IBrushStyle A_1)
        {
            if (A_1 != null)
            {
                TransformMatrix2 fill = (object)A_0.ᜀ() as TransformMatrix2;
                if (fill != null)
                {
                    switch (A_1.ᜃ())
                    {
                        case PictureFormat.Stack:
                        case PictureFormat.StackScale:
                            fill.ᜀ(new TileFill());
                            break;
                        default:
                            fill.ᜀ(new FillEffect());
                            break;
                    }
                    return fill;
                }
            }
            return A_0;
        }

        /// <summary>
        /// Sums each category index across all series of the model. The array length comes from
        /// A_0.gza(), and missing points add nothing. For example, series [2, missing] and [3, 4]
        /// give [5, 4]. Any sum for which MathUtil.ᜀ holds is then set to 1.
        /// </summary>
        internal static float[] ComputeSeriesValues(ChartModel A_0)
        {
            float[] array = new float[A_0.gza()];
            foreach (ChartSeries item in A_0.ᜏ())
            {
                int num = 0;
                while (num < array.Length)
                {
                    DataPoint2 point = item.TertiaryData().ᜀ(num);
                    if (point != null)
                    {
                        array[num] += (float)point.ᜀ();
                    }
                    num++;
                }
            }
            for (int i = 0; i < array.Length; i++)
            {
                if (MathUtil.ᜀ((double)array[i]))
                {
                    array[i] = 1f;
                }
            }
            return array;
        }

        /// <summary>
        /// Returns 1 when the step A_0 is at least metrics.ᜃ(). Otherwise it returns the truncated
        /// ᜃ/A_0 + 1; for example ᜃ = 30 and A_0 = 8 give 3.75 + 1, which truncates to 4.
        /// </summary>
        internal static int CountTicks(float A_0, ChartOptions A_1, RenderContext3 A_2)
        {
            FontMetrics metrics = GetFontMetrics(A_1, false, A_2);
            if (A_0 >= metrics.ᜃ())
            {
                return 1;
            }
            return (int)(metrics.ᜃ() / A_0 + 1f);
        }

        /// <summary>
        /// First turns every lowercase 'm' into 'M'. Then LowerCaseMatch runs twice: once with the
        /// month regex and once with the am/pm regex.
        /// </summary>
        internal static string NormalizeFormat(string A_0)
        {
            string text = A_0.Replace('m', 'M');
            text = LowerCaseMatch(text, true);
            text = LowerCaseMatch(text, false);
            return text;
        }

        /// <summary>
        /// A_1 picks the regex and the group index (5 for the month regex, 1 for the am/pm regex).
        /// Within the first match, the text of that group is lowercased and the whole match is
        /// replaced wherever it occurs in A_0. The input is returned unchanged when sprḬ.ᜋ rejects
        /// the matched text.
        /// </summary>
        private static string LowerCaseMatch(string A_0, bool A_1)
        {
            Regex regex = (!A_1) ? AmPmRegex : MonthRegex;
            int num = A_1 ? 5 : 1;
            Match match = regex.Match(A_0);
            if (sprḬ.ᜋ(match.Value))
            {
                string value = match.Groups[num].Value;
                return A_0.Replace(match.Value, match.Value.Replace(value, value.ToLower()));
            }
            return A_0;
        }

        /// <summary>
        /// Tests each '|'-separated fragment of NumberPattern as a plain substring, not as a regex,
        /// and stops at the first fragment found.
        /// </summary>
        internal static bool ContainsFormatToken(string A_0)
        {
            string[] array = NumberPattern.Split('|');
            foreach (string value in array)
            {
                if (A_0.Contains(value))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Both sprḬ.ᜋ and ContainsFormatToken must accept the code before the bracket replacement
        /// and TimeRegex decide the result; otherwise the result is false.
        /// </summary>
        internal static bool IsDateFormat(string A_0)
        {
            if (sprḬ.ᜋ(A_0))
            {
                if (ContainsFormatToken(A_0))
                {
                    A_0 = BracketRegex.Replace(A_0, "");
                    return TimeRegex.IsMatch(A_0);
                }
            }
            return false;
        }

        /// <summary>
        /// Needs only sprḬ.ᜋ to accept the code before the bracket replacement and the NumberRegex
        /// whole-string test.
        /// </summary>
        internal static bool IsNumericFormat(string A_0)
        {
            if (sprḬ.ᜋ(A_0))
            {
                string input = BracketRegex.Replace(A_0, "");
                return NumberRegex.IsMatch(input);
            }
            return false;
        }

        /// <summary>
        /// Turns the fractional layout of A_1 into absolute coordinates by scaling its four
        /// fractions by the context size. Null A_1, or A_1 whose ᜀ() is true, returns A_0
        /// unchanged.
        /// </summary>
        internal static RectangleF OffsetRectangle(RectangleF A_0, AxisCollection A_1, RenderContext3 A_2)
        {
            if (A_1 != null && !A_1.ᜀ())
            {
                float x = (float)((double)A_2.ᜃ().Width * A_1.ᜈ());
                float y = (float)((double)A_2.ᜃ().Height * A_1.ᜉ());
                float num = (float)((double)A_2.ᜃ().Width * A_1.ᜇ());
                float num2 = (float)((double)A_2.ᜃ().Height * A_1.ᜂ());
                // In Edge mode the width fraction is treated as the far edge, so the origin is
                // subtracted. For example, with width 400, ᜈ = 0.1 and ᜇ = 0.6, x = 40 and the
                // width is 240 - 40 = 200.
                if (A_1.ᜆ() == LayoutMode.Edge)
                {
                    num -= x;
                }
                if (A_1.ᜃ() == LayoutMode.Edge)
                {
                    num2 -= y;
                }
                // A width or height that is zero or negative falls back to the space left up to
                // the context edge. For example, ᜇ = 0.05 in Edge mode gives 20 - 40 = -20, which
                // becomes 400 - 40 = 360.
                if (num <= 0f)
                {
                    num = A_2.ᜃ().Width - x;
                }
                if (num2 <= 0f)
                {
                    num2 = A_2.ᜃ().Height - y;
                }
                return new RectangleF(x, y, num, num2);
            }
            return A_0;
        }

        internal static Layout2 CreateTextBlock(string A_0)
        {
            Layout2 layout = CreateLayout();
            AppendText(layout, A_0);
            return layout;
        }

        /// <summary>
        /// Each element is cast to string by the foreach, so a non-string element throws
        /// InvalidCastException. Each string gets its own container.
        /// </summary>
        internal static Layout2 CreateTextBlockFrom(IEnumerable A_0)
        {
            Layout2 layout = CreateLayout();
            foreach (string item in A_0)
            {
                AppendText(layout, item);
            }
            return layout;
        }

        /// <summary>
        /// Every layout gets a new Document2 before any text is added.
        /// </summary>
        private static Layout2 CreateLayout()
        {
            Layout2 layout = new Layout2();
            layout.ᜀ(new Document2());
            return layout;
        }

        /// <summary>
        /// Adds one container per text to the layout's collection, then adds the command to the
        /// container. The text is set on the command last.
        /// </summary>
        private static void AppendText(Layout2 A_0, string A_1)
        {
            ElementContainer container = new ElementContainer();
            A_0.ᜂ().ᜀ(container);
            sprḥ command = new sprḥ();
            container.AddCommand(command);
            command.ᜀ(A_1);
        }

        /// <summary>
        /// A limit of zero or less is raised to 1. A null point or one of type Empty gives "".
        /// Longer text is cut to the limit and wrapped in parentheses, so "Revenue" with 3 gives
        /// "(Rev)".
        /// </summary>
        internal static string TruncateText(DataPoint2 A_0, int A_1)
        {
            if (A_1 <= 0)
            {
                A_1 = 1;
            }
            string text = "";
            if (A_0 == null || A_0.ᜉ() == K_PsDataType.Empty)
            {
                return text;
            }
            text = A_0.ᜁ();
            if (text.Length > A_1)
            {
                return string.Format("({0})", text.Substring(0, A_1));
            }
            return text;
        }

        /// <summary>
        /// Returns 0 when gzb() is false. Otherwise the slot A_1 is divided by the depth factor
        /// plus GapWidth/100, scaled by A_2 percent, and stretched by 1 + GapDepth/100. For
        /// example, A_1 = 120, depth 1, gap 150, A_2 = 100 and GapDepth 50 give 120 / 2.5 = 48,
        /// then 48 × 1 × 1.5 = 72.
        /// </summary>
        internal static float ComputeBarWidth(ChartModel A_0, float A_1, int A_2)
        {
            if (!A_0.gzb())
            {
                return 0f;
            }
            int num = GetDepthFactor(A_0);
            int num2 = (int)A_0.ᜐ().ᜀ(DmlChartAttrs.GapWidth);
            int num3 = (int)A_0.ᜐ().ᜀ(DmlChartAttrs.GapDepth);
            float num4 = A_1 / ((float)num + (float)num2 / 100f);
            return num4 * ((float)A_2 / 100f) * (1f + (float)num3 / 100f);
        }

        /// <summary>
        /// A clustered Bar3DChart uses the series count, so bars sit side by side. A standard
        /// Bar3DChart, an Area3DChart that is not stacked, and any Line3DChart use 2. Every other
        /// chart uses 1.
        /// </summary>
        private static int GetDepthFactor(ChartModel A_0)
        {
            Grouping grouping = (Grouping)A_0.ᜐ().ᜀ(DmlChartAttrs.Grouping);
            if (A_0.ᜀ() == DmlChartType.Bar3DChart)
            {
                if (grouping == Grouping.Clustered)
                {
                    return A_0.ᜏ().Count;
                }
            }
            bool flag = A_0.ᜀ() == DmlChartType.Bar3DChart && grouping == Grouping.Standard;
            flag |= A_0.ᜀ() == DmlChartType.Area3DChart && !IsStackedGrouping(A_0);
            flag |= A_0.ᜀ() == DmlChartType.Line3DChart;
            if (flag)
            {
                return 2;
            }
            return 1;
        }

        /// <summary>
        /// True for Stacked and PercentStacked grouping only.
        /// </summary>
        internal static bool IsStackedGrouping(ChartModel A_0)
        {
            Grouping grouping = (Grouping)A_0.ᜐ().ᜀ(DmlChartAttrs.Grouping);
            if (grouping != Grouping.PercentStacked)
            {
                return grouping == Grouping.Stacked;
            }
            return true;
        }

        /// <summary>
        /// A null value gives "", and a null format gives the value's ToString. When the format
        /// contains one of the date or time tokens, an int or double is first turned into a
        /// DateTime through ToDateTime and A_2 is passed on. Every other value is formatted with
        /// A_2 set to false. Any exception falls back to ToString.
        /// </summary>
        internal static string FormatObjectValue(object A_0, string A_1, bool A_2)
        {
            if (A_0 == null)
            {
                return "";
            }
            if (A_1 == null)
            {
                return A_0.ToString();
            }
            string result = "";
            TypeCode typeCode = Type.GetTypeCode(A_0.GetType());
            try
            {
                if (ContainsBlockedWord(A_1))
                {
                    if (typeCode == TypeCode.Int32)
                    {
                        return FormatValue(ToDateTime((int)A_0), A_1, A_2);
                    }
                    if (typeCode == TypeCode.Double)
                    {
                        return FormatValue(ToDateTime((double)A_0), A_1, A_2);
                    }
                }
                result = FormatValue(A_0, A_1, false);
            }
            catch (Exception)
            {
                result = A_0.ToString();
            }
            return result;
        }

        /// <summary>
        /// Each token is searched as-is, then in a lowercased copy of the format, so "YYYY" and
        /// "Yyyy" both match "yyyy". Single-letter tokens such as "m", "h" and "s" match anywhere
        /// in the text, so any format containing one of those letters returns true.
        /// </summary>
        public static bool ContainsBlockedWord(string A_0)
        {
            string[] array = "yyyy,yy,dddd,ddd,dd,mm,m,h,hh,ss,s,F+,YYYY,DDDD,DDD,DD,HH,MM,SS,.00".Split(',');
            foreach (string value in array)
            {
                if (A_0.IndexOf(value) != -1)
                {
                    return true;
                }
                if (A_0.ToLower().IndexOf(value) != -1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Turns a serial day count into a DateTime counted from the fixed base instant set here. A
        /// negative count returns that base, and a count above the upper limit returns the last
        /// second of year 9999. Counts below 60 get one extra day before the days are added.
        /// </summary>
        private static DateTime ToDateTime(double A_0)
        {
            DateTime t = new DateTime(1899, 12, 30, 0, 0, 1);
            if (A_0 < 0.0)
            {
                return t;
            }
            if (A_0 > 2958465.99)
            {
                return new DateTime(9999, 12, 31, 23, 59, 59);
            }
            if (A_0 < 60.0)
            {
                A_0 += 1.0;
            }
            return t + TimeSpan.FromDays(A_0);
        }

        /// <summary>
        /// Returns null for a null value. A boolean gives one of the decoded strings, and a string
        /// is returned unchanged. Int and double values go through FormatNumber, and any other type
        /// or any exception falls back to ToString.
        /// </summary>
        internal static string FormatValue(object A_0, string A_1, bool A_2)
        {
            if (A_0 == null)
            {
                return null;
            }
            TypeCode typeCode = Type.GetTypeCode(A_0.GetType());
            if (typeCode == TypeCode.Boolean)
            {
                if ((bool)A_0)
                {
                    return PdfNamedAction.DecodeString("", 4);
                }
                return PdfNamedAction.DecodeString("", 4);
            }
            if (typeCode == TypeCode.String)
            {
                return (string)A_0;
            }
            string result;
            try
            {
                if (typeCode == TypeCode.Int32)
                {
                    result = FormatNumber(A_1, (double)(int)A_0);
                }
                else if (typeCode == TypeCode.Double)
                {
                    result = FormatNumber(A_1, (double)A_0);
                }
                else
                {
                    result = A_0.ToString();
                }
            }
            catch (Exception)
            {
                result = A_0.ToString();
            }
            return result;
        }

        /// <summary>
        /// A null, empty or decoded default code gives the value's plain ToString. A code that
        /// starts with the decoded string has every copy of that string removed, and everything
        /// after index 7 is appended to the plain number. Substring throws when fewer than 7
        /// characters remain, and FormatValue's catch then returns ToString.
        /// </summary>
        private static string FormatNumber(string A_0, double A_1)
        {
            string text = A_0;
            if (text == null || text == "" || text == PdfNamedAction.DecodeString("", 16))
            {
                return A_1.ToString();
            }
            if (text.StartsWith(PdfNamedAction.DecodeString("", 16)))
            {
                text = text.Replace(PdfNamedAction.DecodeString("", 16), (string)null);
                return A_1.ToString() + text.Substring(7);
            }
            return FormatSections(text, A_1, false);
        }

        /// <summary>
        /// A code with a single section is formatted directly, so at least two sections exist past
        /// that point.
        /// </summary>
        private static string FormatSections(string A_0, double A_1, bool A_2)
        {
            string[] array = A_0.Split(';');
            if (array.Length == 1)
            {
                return FormatSection(A_0, A_1, A_2);
            }
            // A bracket condition needs at least "[" plus two characters. The first operator
            // character, plus '=' or '>' after it, picks one of the decoded condition strings,
            // whose length then sets where the threshold text begins.
            if (A_0.Length > 2 && A_0[0] == '[')
            {
                string condition = null;
                switch (A_0[1])
                {
                    case '<':
                        switch (A_0[2])
                        {
                            case '=':
                                condition = PdfNamedAction.DecodeString("", 6);
                                break;
                            case '>':
                                condition = PdfNamedAction.DecodeString("", 6);
                                break;
                            default:
                                condition = PdfNamedAction.DecodeString("", 6);
                                break;
                        }
                        break;
                    case '=':
                        condition = PdfNamedAction.DecodeString("", 6);
                        break;
                    case '>':
                        if (A_0[2] != '=')
                        {
                            condition = PdfNamedAction.DecodeString("", 6);
                        }
                        else
                        {
                            condition = PdfNamedAction.DecodeString("", 6);
                        }
                        break;
                }
                if (condition != null)
                {
                    int end = A_0.IndexOf(']');
                    // The threshold is the text after '[' and the condition string, up to the
                    // first ']'.
                    string number = A_0.Substring(condition.Length + 1, end - (condition.Length + 1));
                    if (IsNumeric(number))
                    {
                        try
                        {
                            // It is parsed with the invariant culture. A parse failure is
                            // swallowed here, and the value then falls through to choosing a
                            // section by sign.
                            double limit = Convert.ToDouble(number, CultureInfo.InvariantCulture);
                            if (CompareCondition(A_1, limit, condition))
                            {
                                return FormatSection(array[0], A_1, A_2);
                            }
                            return FormatSection(array[1], A_1, A_2);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            // A positive value uses section 0 and a negative value uses section 1. Zero uses
            // section 2 when there is one and section 0 otherwise; with "0.0;(0.0);-", for
            // example, zero selects "-".
            if (A_1 > 0.0)
            {
                return FormatSection(array[0], A_1, A_2);
            }
            if (A_1 < 0.0)
            {
                return FormatSection(array[1], A_1, A_2);
            }
            if (array.Length >= 3)
            {
                return FormatSection(array[2], A_1, A_2);
            }
            return FormatSection(array[0], A_1, A_2);
        }

        /// <summary>
        /// Empty sections give "". The rest of the method dispatches on decoded marker strings:
        /// codes without a marker go to date or quoted-literal handling, marker codes followed by
        /// '$' build a literal prefix, and everything else is scaled by trailing commas and
        /// formatted with double.ToString.
        /// </summary>
        private static string FormatSection(string A_0, double A_1, bool A_2)
        {
            if (A_0 == null || A_0 == "")
            {
                return "";
            }
            Match match = Regex.Match(A_0, PdfNamedAction.DecodeString("", 12));
            // When the decoded pattern matches, group 1 decides between formatting with the
            // section itself and formatting with a decoded fixed code.
            if (match.Success)
            {
                if (!match.Groups[1].Success)
                {
                    return A_1.ToString(A_0);
                }
                return A_1.ToString(PdfNamedAction.DecodeString("", 12));
            }
            // The unconverted section is kept so the month-name branch further down can test how
            // the code started.
            string original = A_0;
            A_0 = A_0.Replace(PdfNamedAction.DecodeString("", 12), (string)null);
            // ConvertFormat turns the code's date and time letters, literals and padding into .NET
            // custom-format characters before any search below.
            A_0 = ConvertFormat(A_0, 1);
            int start = A_0.IndexOf(PdfNamedAction.DecodeString("", 12));
            if (start == -1)
            {
                if (A_1 == 0.0)
                {
                    A_0 = A_0.Replace(PdfNamedAction.DecodeString("", 12), (string)null);
                }
                // Quoted literals are dropped only for this test, so literal text cannot decide
                // whether the code is treated as a date.
                string plain = RemoveQuotes(A_0);
                // When the unquoted code matches NumberPattern, the value is read as an OA date
                // serial (shifted when A_2 is set) and formatted with the code as a DateTime
                // pattern.
                if (Regex.IsMatch(plain, NumberPattern, RegexOptions.IgnoreCase))
                {
                    DateTime date = ToOADateTime(A_1, A_2);
                    return date.ToString(A_0);
                }
                if (A_0.ToUpper() == PdfNamedAction.DecodeString("", 12) || A_0 == PdfNamedAction.DecodeString("", 12))
                {
                    return A_1.ToString();
                }
                if (A_0.IndexOf(PdfNamedAction.DecodeString("", 12)) != -1)
                {
                    return A_1.ToString(A_0);
                }
                int quote = A_0.IndexOf(PdfNamedAction.DecodeString("", 12));
                if (quote == -1)
                {
                    return FormatScaled(A_0, A_1);
                }
                // Walks the code and sends each unquoted stretch through FormatScaled, while
                // quoted text is copied without its quotes. For 0.0" kg" the output is
                // FormatScaled("0.0") followed by " kg". The position only moves past a literal
                // when its closing quote is found.
                StringBuilder text = new StringBuilder();
                int from = 0;
                for (int i = 0; i < A_0.Length; i++)
                {
                    if (A_0[i] == '"')
                    {
                        if (from < i)
                        {
                            text.Append(FormatScaled(A_0.Substring(from, i - from), A_1));
                        }
                        i++;
                        while (i < A_0.Length && A_0[i] != '"')
                        {
                            text.Append(A_0[i]);
                            i++;
                        }
                        if (i < A_0.Length)
                        {
                            from = i + 1;
                        }
                    }
                }
                // For a negative value the trailing stretch is formatted with the absolute value,
                // and a single '-' is put in front of the whole output.
                if (from < A_0.Length)
                {
                    if (A_1 < 0.0)
                    {
                        text.Insert(0, '-');
                        text.Append(FormatScaled(A_0.Substring(from), -A_1));
                    }
                    else
                    {
                        text.Append(FormatScaled(A_0.Substring(from), A_1));
                    }
                }
                return text.ToString();
            }
            int end = A_0.IndexOf(PdfNamedAction.DecodeString("", 12));
            if (end == -1)
            {
                return A_1.ToString();
            }
            // A marker whose next character is '$' starts a literal prefix. At index 0 the prefix
            // is read from index 2 up to the marker's end and cut at the decoded separator, and
            // the rest is the number code.
            if (A_0[start + 1] == '$')
            {
                if (start == 0)
                {
                    string prefix = A_0.Substring(2, end - 2);
                    int dash = prefix.IndexOf(PdfNamedAction.DecodeString("", 12));
                    if (dash != -1)
                    {
                        prefix = prefix.Substring(0, dash);
                    }
                    A_0 = A_0.Substring(end + 1);
                    if (A_0.ToLower() == PdfNamedAction.DecodeString("", 12))
                    {
                        return A_1.ToString();
                    }
                    A_0 = A_0.Replace(PdfNamedAction.DecodeString("", 12), "");
                    // Trailing group separators scale the value down before formatting, so a code
                    // ending in "0," divides by 1000.
                    int divisor = GetScaleDivisor(A_0, ',');
                    if (divisor > 1)
                    {
                        A_1 /= divisor;
                    }
                    string formatted = A_1.ToString(A_0);
                    return prefix + formatted;
                }
                // For a code wrapped in parentheses, a regex with no capture groups formats the
                // inner code between decoded delimiters. Otherwise each capture group adds one
                // piece: a first group with '$' adds its character at index 2 when '-' follows it,
                // groups that are empty apart from the decoded text are copied, and the rest are
                // formatted with the value.
                if (A_0[0] == '(' && A_0[A_0.Length - 1] == ')')
                {
                    Regex regex = new Regex(PdfNamedAction.DecodeString("", 12), RegexOptions.IgnoreCase);
                    GroupCollection groups = regex.Match(A_0).Groups;
                    if (groups.Count == 1)
                    {
                        return PdfNamedAction.DecodeString("", 12) + A_1.ToString(A_0.Substring(1, A_0.Length - 2)) + PdfNamedAction.DecodeString("", 12);
                    }
                    string text = "";
                    for (int i = 1; i < groups.Count; i++)
                    {
                        string value = groups[i].Value;
                        if (i == 1 && value[1] == '$')
                        {
                            if (value.Length > 3 && value[3] == '-')
                            {
                                text += value[2];
                            }
                        }
                        else if (value.Replace(PdfNamedAction.DecodeString("", 12), (string)null) == "")
                        {
                            text += value;
                        }
                        else
                        {
                            text += A_1.ToString(value);
                        }
                    }
                    return PdfNamedAction.DecodeString("", 12) + text + PdfNamedAction.DecodeString("", 12);
                }
                // Copies the code while replacing each match with the characters from its third
                // position up to a '-' or the end of the match. Text after the last match is
                // appended, minus one '*' fill character and minus two trailing characters when
                // the code ends with the decoded suffix.
                StringBuilder builder = new StringBuilder();
                int position = 0;
                foreach (Match item in Regex.Matches(A_0, PdfNamedAction.DecodeString("", 12), RegexOptions.IgnoreCase))
                {
                    if (!item.Success)
                    {
                        continue;
                    }
                    start = item.Index;
                    int stop = item.Length + start;
                    builder.Append(A_0.Substring(position, start - position));
                    for (int k = start + 2; k < stop && A_0[k] != '-'; k++)
                    {
                        builder.Append(A_0[k]);
                    }
                    position = stop;
                }
                if (position != 0)
                {
                    if (position < A_0.Length - 1 && A_0[position] == '*')
                    {
                        position++;
                    }
                    int length = A_0.Length - position;
                    if (A_0.EndsWith(PdfNamedAction.DecodeString("", 12)))
                    {
                        length -= 2;
                    }
                    builder.Append(A_0.Substring(position, length));
                }
                // With nothing collected, the part before the marker is formatted and the marker's
                // inner text, from start + 2 up to end, is appended.
                if (builder.Length == 0)
                {
                    return A_1.ToString(A_0.Substring(0, start)) + A_0.Substring(start + 2, end - start - 2);
                }
                return A_1.ToString(builder.ToString());
            }
            // A marker not followed by '$' is removed from its start through its end, and the code
            // is searched again for a second marker.
            A_0 = A_0.Remove(start, end - start + 1).Trim();
            start = A_0.IndexOf(PdfNamedAction.DecodeString("", 12));
            end = A_0.IndexOf(PdfNamedAction.DecodeString("", 12));
            if (start != -1 && A_0[start + 1] == '$')
            {
                if (start == 0)
                {
                    string prefix = A_0.Substring(2, end - 2);
                    int dash = prefix.IndexOf(PdfNamedAction.DecodeString("", 12));
                    if (dash != -1)
                    {
                        prefix = prefix.Substring(0, dash);
                    }
                    A_0 = A_0.Substring(end + 1);
                    // Drops a '*' fill marker right after the prefix and one trailing character
                    // when the code ends with the decoded suffix.
                    if (A_0[0] == '*')
                    {
                        A_0 = A_0.Substring(1).Trim();
                    }
                    if (A_0.EndsWith(PdfNamedAction.DecodeString("", 12)))
                    {
                        A_0 = A_0.Substring(0, A_0.Length - 1);
                    }
                    // When the remaining code equals the decoded text (ignoring case), the output
                    // is the month of the OA date. If the original section started with the
                    // decoded prefix, the output is one of twelve decoded strings chosen by month
                    // number; otherwise it is the number itself.
                    if (string.Compare(PdfNamedAction.DecodeString("", 12), A_0, true) == 0)
                    {
                        int month = ToOADateTime(A_1, A_2).Month;
                        if (original.StartsWith(PdfNamedAction.DecodeString("", 12)))
                        {
                            switch (month)
                            {
                                case 1:
                                    return PdfNamedAction.DecodeString("", 12);
                                case 2:
                                    return PdfNamedAction.DecodeString("", 12);
                                case 3:
                                    return PdfNamedAction.DecodeString("", 12);
                                case 4:
                                    return PdfNamedAction.DecodeString("", 12);
                                case 5:
                                    return PdfNamedAction.DecodeString("", 12);
                                case 6:
                                    return PdfNamedAction.DecodeString("", 12);
                                case 7:
                                    return PdfNamedAction.DecodeString("", 12);
                                case 8:
                                    return PdfNamedAction.DecodeString("", 12);
                                case 9:
                                    return PdfNamedAction.DecodeString("", 12);
                                case 10:
                                    return PdfNamedAction.DecodeString("", 12);
                                case 11:
                                    return PdfNamedAction.DecodeString("", 12);
                                case 12:
                                    return PdfNamedAction.DecodeString("", 12);
                            }
                        }
                        return month.ToString();
                    }
                    string formatted = A_1.ToString(A_0);
                    // Two trailing characters are trimmed from the formatted number when it ends
                    // with the decoded suffix, and then the prefix is put in front.
                    if (formatted.EndsWith(PdfNamedAction.DecodeString("", 12)))
                    {
                        formatted = formatted.Substring(0, formatted.Length - 2);
                    }
                    return prefix + formatted;
                }
                // Same parentheses handling as above, except that a group containing the decoded
                // text adds its character at index 2, or the decoded text itself when the group
                // has exactly 3 characters or '-' at index 2.
                if (A_0[0] == '(' && A_0[A_0.Length - 1] == ')')
                {
                    Regex regex = new Regex(PdfNamedAction.DecodeString("", 12), RegexOptions.IgnoreCase);
                    GroupCollection groups = regex.Match(A_0).Groups;
                    if (groups.Count == 1)
                    {
                        return PdfNamedAction.DecodeString("", 12) + A_1.ToString(A_0.Substring(1, A_0.Length - 2)) + PdfNamedAction.DecodeString("", 12);
                    }
                    string text = "";
                    for (int i = 1; i < groups.Count; i++)
                    {
                        string value = groups[i].Value;
                        if (value.IndexOf(PdfNamedAction.DecodeString("", 12)) != -1)
                        {
                            if (value.Length != 3 && value[2] != '-')
                            {
                                text += value[2];
                            }
                            else
                            {
                                text += PdfNamedAction.DecodeString("", 12);
                            }
                        }
                        else if (value.Replace(PdfNamedAction.DecodeString("", 12), (string)null) == "")
                        {
                            text += value;
                        }
                        else
                        {
                            text += A_1.ToString(value);
                        }
                    }
                    return PdfNamedAction.DecodeString("", 12) + text + PdfNamedAction.DecodeString("", 12);
                }
                return A_1.ToString(A_0.Substring(0, start)) + A_0.Substring(start + 2, end - start - 2);
            }
            // Plain numeric code: a run of group separators right after the last '#' or '0'
            // divides the value by 1000 for each separator.
            int scale = GetScaleDivisor(A_0, ',');
            if (scale > 1)
            {
                A_1 /= scale;
            }
            return A_1.ToString(A_0);
        }

        /// <summary>
        /// Accepts trimmed text made of digits, at most one '.', a sign only at index 0, and an
        /// uppercase 'E' that is followed by a sign and at least one more character. Group
        /// separators from the current culture may appear only before the dot, at least four
        /// positions apart, and with at least three characters after them. At least one digit is
        /// required. In a culture that uses ',', "1,000" and "1.5E+3" pass, while "1,00", "1e+3"
        /// and "1.5,000" fail.
        /// </summary>
        private static bool IsNumeric(string A_0)
        {
            if (A_0 == null || A_0 == "")
            {
                return false;
            }
            A_0 = A_0.Trim();
            if (A_0.Length == 0)
            {
                return false;
            }
            int dots = 0;
            int signs = 0;
            bool hasDigit = false;
            int lastSeparator = -1;
            for (int i = 0; i < A_0.Length; i++)
            {
                char c = A_0[i];
                if (c >= '0' && c <= '9')
                {
                    hasDigit = true;
                    continue;
                }
                if (c == '.')
                {
                    dots++;
                    if (dots > 1 || A_0.Length == 1)
                    {
                        return false;
                    }
                    continue;
                }
                if (c == '+' || c == '-')
                {
                    if (i != 0 || A_0.Length == 1)
                    {
                        return false;
                    }
                    continue;
                }
                // Only an uppercase E is accepted; a lowercase e reaches the separator check and
                // fails there.
                if (c == 'E')
                {
                    if (A_0.Length == 1 || i == 0 || i > A_0.Length - 3)
                    {
                        return false;
                    }
                    if (A_0[i + 1] != '+' && A_0[i + 1] != '-')
                    {
                        return false;
                    }
                    signs++;
                    if (signs > 1)
                    {
                        return false;
                    }
                    // The sign after E is consumed here, so the sign check above never sees it.
                    i++;
                    continue;
                }
                if (dots != 0)
                {
                    return false;
                }
                if (c != CultureInfo.CurrentCulture.NumberFormat.NumberGroupSeparator[0])
                {
                    return false;
                }
                if (lastSeparator != -1 && i - lastSeparator <= 3)
                {
                    return false;
                }
                lastSeparator = i;
                if (i + 3 >= A_0.Length)
                {
                    return false;
                }
            }
            return hasDigit;
        }

        /// <summary>
        /// Removes each double-quoted run along with its quotes, so 0.0" kg" becomes "0.0". An
        /// unclosed quote drops everything up to the end.
        /// </summary>
        private static string RemoveQuotes(string A_0)
        {
            StringBuilder builder = new StringBuilder(A_0.Length);
            for (int i = 0; i < A_0.Length; i++)
            {
                if (A_0[i] != '"')
                {
                    builder.Append(A_0[i]);
                    continue;
                }
                i++;
                while (i < A_0.Length && A_0[i] != '"')
                {
                    i++;
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// Checks the condition against the decoded operator strings in turn, and the first match
        /// picks the test. The tests are equality (AreClose or a difference of at most 1E-16),
        /// strict less or greater that excludes near-equal values, less-or-equal, greater-or-equal,
        /// and inequality beyond double.Epsilon. A null or unmatched condition gives false.
        /// </summary>
        private static bool CompareCondition(double A_0, double A_1, string A_2)
        {
            string text = A_2;
            if (text == null)
            {
                return false;
            }
            if (text == PdfNamedAction.DecodeString("", 18))
            {
                return AreClose(A_0, A_1) || Math.Abs(A_0 - A_1) <= 1E-16;
            }
            if (text == PdfNamedAction.DecodeString("", 18))
            {
                return !AreClose(A_0, A_1) && A_0 < A_1;
            }
            if (text == PdfNamedAction.DecodeString("", 18))
            {
                return !AreClose(A_0, A_1) && A_0 > A_1;
            }
            if (text == PdfNamedAction.DecodeString("", 18))
            {
                return A_0 < A_1 || Math.Abs(A_0 - A_1) <= 1E-16;
            }
            if (text == PdfNamedAction.DecodeString("", 18))
            {
                return A_0 > A_1 || Math.Abs(A_0 - A_1) <= 1E-16;
            }
            if (text == PdfNamedAction.DecodeString("", 18))
            {
                return !(Math.Abs(A_0 - A_1) <= double.Epsilon);
            }
            return false;
        }

        /// <summary>
        /// Serials above the upper limit give DateTime.MaxValue. A_2 shifts the serial by 1462
        /// days, serials below 60 get one extra day, and DateTime.FromOADate does the conversion.
        /// </summary>
        private static DateTime ToOADateTime(double A_0, bool A_1)
        {
            if (A_0 > 2958465.99)
            {
                return DateTime.MaxValue;
            }
            if (A_1)
            {
                A_0 += 1462.0;
            }
            if (A_0 < 60.0)
            {
                A_0 += 1.0;
            }
            return DateTime.FromOADate(A_0);
        }

        /// <summary>
        /// First strips trailing group separators, dividing by 1000 for each one. Then it picks
        /// fraction formatting, plain .NET formatting, or a three-group regex split.
        /// </summary>
        private static string FormatScaled(string A_0, double A_1)
        {
            if (A_0.EndsWith(PdfNamedAction.DecodeString("", 8)) || A_0.EndsWith(PdfNamedAction.DecodeString("", 8)))
            {
                // In this branch a trailing ')' is skipped and the run of commas just before it is
                // counted. For "0,,)" two commas divide the value by 1,000,000, and removing them
                // leaves "0)".
                int count = 0;
                int last = A_0.Length - 1;
                if (A_0[last] == ')')
                {
                    last--;
                }
                int index = last;
                while (index >= 0 && A_0[index] == ',')
                {
                    count++;
                    index--;
                }
                A_1 /= Math.Pow(1000.0, (double)count);
                A_0 = A_0.Remove(last - count + 1, count);
            }
            else
            {
                // Scans back to the last digit, '#' or '.', counting every comma after it; other
                // characters are skipped without being counted. For "#,##0," with 12345 the count
                // is 1, the value becomes 12.345 and the code becomes "#,##0". Characters are
                // removed right after the last digit, or from the front when no digit exists.
                int count = 0;
                int index = A_0.Length - 1;
                while (index >= 0)
                {
                    char c = A_0[index];
                    if (char.IsDigit(c) || c == '#' || c == '.')
                    {
                        break;
                    }
                    if (c == ',')
                    {
                        count++;
                    }
                    index--;
                }
                if (count > 0)
                {
                    A_1 /= Math.Pow(1000.0, (double)count);
                    if (index >= 0)
                    {
                        A_0 = A_0.Remove(index + 1, count);
                    }
                    else
                    {
                        A_0 = A_0.Substring(count);
                    }
                }
            }
            if (A_0.IndexOf(PdfNamedAction.DecodeString("", 8)) != -1 || A_0.IndexOf(PdfNamedAction.DecodeString("", 8)) != -1)
            {
                return FormatFraction(A_0, A_1);
            }
            // Codes with quoted text or an exponent letter go straight to double.ToString, which
            // handles both itself.
            if (A_0.IndexOf('"') != -1 || A_0.IndexOf('E') != -1 || A_0.IndexOf('e') != -1)
            {
                return A_1.ToString(A_0);
            }
            if (A_0.StartsWith(PdfNamedAction.DecodeString("", 8)))
            {
                A_0 = A_0.Replace(PdfNamedAction.DecodeString("", 8), (string)null);
            }
            Regex regex = new Regex(PdfNamedAction.DecodeString("", 8));
            Match match = regex.Match(A_0);
            if (!match.Success)
            {
                return A_1.ToString(A_0);
            }
            // Group 1 and group 3 of the match are kept as literal text around group 2, which is
            // formatted after the decoded text is removed from it.
            return match.Groups[1].Value + A_1.ToString(match.Groups[2].Value.Replace(PdfNamedAction.DecodeString("", 8), (string)null)) + match.Groups[3].Value;
        }

        /// <summary>
        /// Scans from the end, skipping quoted runs. A '#' or '0' met before any separator gives 1,
        /// so "#,##0" gives 1. A run of separators directly after a '#' or '0' gives 1000 for each
        /// one: "#,##0,," gives 1,000,000, and 0, "k" gives 1000.
        /// </summary>
        private static int GetScaleDivisor(string A_0, char A_1)
        {
            int divisor = 1;
            int num = A_0.Length - 1;
            while (num >= 0)
            {
                char c = A_0[num];
                if (c == '"')
                {
                    num--;
                    while (num >= 0 && A_0[num] != '"')
                    {
                        num--;
                    }
                    num--;
                    continue;
                }
                if (c == '#' || c == '0')
                {
                    return 1;
                }
                if (c != A_1)
                {
                    num--;
                    continue;
                }
                divisor = 1000;
                num--;
                while (num >= 0)
                {
                    c = A_0[num];
                    if (c == '#' || c == '0')
                    {
                        return divisor;
                    }
                    // A separator run that ends on some other character resets the divisor to 1,
                    // and the scan goes on from that character. A run that reaches the start of
                    // the code keeps its accumulated divisor.
                    if (c != A_1)
                    {
                        divisor = 1;
                        break;
                    }
                    divisor *= 1000;
                    num--;
                }
            }
            return divisor;
        }

        /// <summary>
        /// Differences below double.Epsilon count as equal. Small differences (under 0.0001) are
        /// compared after converting both values to decimal, and the magnitude check keeps that
        /// conversion within decimal's range. Because the conversion rounds to at most 15
        /// significant digits, 0.1 + 0.2 and 0.3 compare equal. Larger differences need exact
        /// equality.
        /// </summary>
        private static bool AreClose(double A_0, double A_1)
        {
            double num = System.Math.Abs(A_0 - A_1);
            if (num < double.Epsilon)
            {
                return true;
            }
            if (System.Math.Abs(A_0) < 7.922816251426434E+28 && num < 0.0001)
            {
                return (decimal)A_0 == (decimal)A_1;
            }
            return A_0 == A_1;
        }

        /// <summary>
        /// The text before the first space is the whole-number format, and the rest is the fraction
        /// format. A whole value is formatted as an integer. With a whole format, the integer part
        /// is written first and A_1 is reduced to its fractional part; without one, A_1 keeps its
        /// integer part, so the numerator grows with it. A code with no '/' returns only the whole
        /// part.
        /// </summary>
        private static string FormatFraction(string A_0, double A_1)
        {
            int space = A_0.IndexOf(' ');
            string wholeFormat = null;
            double whole = Math.Floor(A_1);
            double fraction = A_1 - whole;
            if (space != -1)
            {
                wholeFormat = A_0.Substring(0, space);
                A_0 = A_0.Substring(space + 1);
            }
            StringBuilder sim = new StringBuilder();
            if (whole == A_1)
            {
                if (wholeFormat == null)
                {
                    return A_1.ToString(PdfNamedAction.DecodeString("", 15));
                }
                return A_1.ToString(wholeFormat);
            }
            if (wholeFormat != null)
            {
                sim.Append(whole.ToString(wholeFormat));
                sim.Append(' ');
                A_1 -= whole;
            }
            string[] array = A_0.Split('/');
            if (array.Length == 1)
            {
                return sim.ToString();
            }
            int numerator;
            int denominator = 2;
            if (array[1].IndexOf('?') != -1)
            {
                // For '?' denominators every denominator from 2 up to 10^(digits) - 1 is tried;
                // "?" tries 2 to 9. The one whose product with the fraction lies closest to an
                // integer wins, and ties keep the smaller one. For 2.75 with "# ?/?", n = 4 gives
                // exactly 3.0, so the output is "2 ", then 3, then the decoded separator, then 4.
                int limit = (int)System.Math.Pow(10d, (double)array[1].Length);
                double best = 1d;
                for (int n = 2; n < limit; n++)
                {
                    double error = fraction * n;
                    error -= (int)error;
                    if (!(error < 0.5))
                    {
                        error = 1d - error;
                    }
                    if (error < best)
                    {
                        best = error;
                        denominator = n;
                    }
                }
                numerator = (int)(A_1 * denominator + 0.5);
                if (numerator == 0)
                {
                    return PdfNamedAction.DecodeString("", 15);
                }
                sim.Append(numerator);
                sim.Append(PdfNamedAction.DecodeString("", 15));
                sim.Append(denominator);
                return sim.ToString();
            }
            // A fixed denominator must parse as an integer, or int.Parse throws to FormatValue's
            // catch. A numerator that rounds up to the denominator moves to the next whole number:
            // 2.97 with "# ?/8" gives 0.97 × 8 + 0.5 = 8.26, so the numerator is 8 and the output
            // is "3". A zero numerator leaves only the whole part.
            denominator = int.Parse(array[1]);
            numerator = (int)(A_1 * denominator + 0.5);
            if (numerator == denominator)
            {
                return (whole + 1d).ToString(wholeFormat);
            }
            if (numerator == 0)
            {
                return sim.ToString();
            }
            sim.Append(numerator);
            sim.Append(PdfNamedAction.DecodeString("", 15));
            sim.Append(array[1]);
            return sim.ToString();
        }

        /// <summary>
        /// Rewrites a spreadsheet-style code into .NET custom-format text one character at a time.
        /// For example, "mm/dd/yyyy" becomes "MM/dd/yyyy" and "hh:mm" becomes "HH:mm".
        /// FormatSection passes 1 as A_1, so the branches for 39 and 49 are not taken from there.
        /// </summary>
        private static string ConvertFormat(string A_0, int A_1)
        {
            int length = A_0.Length;
            StringBuilder sim = new StringBuilder(length);
            int i = 0;
            while (i < length)
            {
                char c = A_0[i];
                switch (c)
                {
                    case 'm':
                    case 'M':
                        {
                            int end = i + 1;
                            // A run of m's continues only on lowercase 'm'. Minutes or month is
                            // decided by the characters on either side of the run: "h:mm" and
                            // "mm:ss" keep minutes, while "yyyy-mm" becomes month "MM".
                            while (end < length && A_0[end] == 'm')
                            {
                                end++;
                            }
                            bool minutes = (i > 0 && IsTimeChar(A_0[i - 1])) || (end < length && IsTimeChar(A_0[end]));
                            sim.Append(minutes ? 'm' : 'M', end - i);
                            i = end;
                            continue;
                        }
                    case 'y':
                    case 'Y':
                        sim.Append('y');
                        break;
                    case 'd':
                    case 'D':
                        sim.Append('d');
                        break;
                    case 'g':
                    case 'G':
                        if (A_1 != 39)
                        {
                            sim.Append(c);
                        }
                        else
                        {
                            sim.Append('d');
                        }
                        break;
                    case 'h':
                    case 'H':
                        // An 'h' becomes 'H' when it is first, follows a character other than 'h',
                        // or comes before ':'. So in "hh:mm" both h's are kept, and in "hhh" only
                        // the first one is.
                        if (i == 0 || A_0[i - 1] != 'h' || (i < A_0.Length - 1 && A_0[i + 1] == ':'))
                        {
                            sim.Append('H');
                        }
                        break;
                    case 'J':
                        sim.Append(A_1 != 49 ? 'J' : 'y');
                        break;
                    case 'T':
                        sim.Append(A_1 != 49 ? 'T' : 'd');
                        break;
                    // A backslash is dropped before a space, apostrophe, '-' or '/', and kept
                    // otherwise. The next character is handled normally on the following pass, and
                    // a trailing backslash is dropped.
                    case '\\':
                        if (i + 1 < length)
                        {
                            char next = A_0[i + 1];
                            if (next != ' ' && next != '\'' && next != '-' && next != '/')
                            {
                                sim.Append(c);
                            }
                        }
                        break;
                    // The padding character after '_' is skipped, and '_' itself is never written.
                    case '_':
                        if (i != length - 1)
                        {
                            i++;
                        }
                        break;
                    case 'a':
                    case 'A':
                        {
                            // Counts every lowercase 'a' after position i, not just consecutive
                            // ones, and then skips count - 1 characters as if they formed one run.
                            if (A_0.Length - i >= 3)
                            {
                                int count = 1;
                                for (int j = i + 1; j < A_0.Length; j++)
                                {
                                    if (A_0[j] == 'a')
                                    {
                                        count++;
                                    }
                                }
                                if (count >= 3)
                                {
                                    if (count != 3)
                                    {
                                        sim.Append(PdfNamedAction.DecodeString("", 19));
                                    }
                                    else
                                    {
                                        sim.Append(PdfNamedAction.DecodeString("", 19));
                                    }
                                    i += count - 1;
                                    break;
                                }
                            }
                            // "AM/PM" adds the decoded marker and changes each 'H' written so far
                            // to 'h'; an 'H' added later stays 24-hour.
                            if (A_0.Length > i + 4 && A_0[i + 1] == 'M' && A_0[i + 2] == '/' && A_0[i + 3] == 'P' && A_0[i + 4] == 'M')
                            {
                                if (A_1 != 49 || !A_0.StartsWith(PdfNamedAction.DecodeString("", 19)))
                                {
                                    sim.Append(PdfNamedAction.DecodeString("", 19));
                                    sim.Replace('H', 'h');
                                }
                                i += 4;
                            }
                            else if (A_1 != 39)
                            {
                                sim.Append(c);
                            }
                            else
                            {
                                sim.Append('y');
                            }
                            break;
                        }
                    // After the decoded opening text, more apostrophes are copied as-is and a
                    // backslash copies the character after it. The first other character closes
                    // the run with '"' and is handled again on the next pass.
                    case '\'':
                        sim.Append(PdfNamedAction.DecodeString("", 19));
                        while (true)
                        {
                            i++;
                            if (i >= length)
                            {
                                sim.Append('"');
                                break;
                            }
                            if (A_0[i] == '\'')
                            {
                                sim.Append('\'');
                                continue;
                            }
                            if (A_0[i] == '\\')
                            {
                                sim.Append(A_0[i + 1]);
                                i++;
                                continue;
                            }
                            sim.Append('"');
                            i--;
                            break;
                        }
                        break;
                    // Quoted literal text, quotes included, is copied without translation, so
                    // letters inside it are never turned into date or time letters.
                    case '"':
                        sim.Append(c);
                        i++;
                        while (i < length)
                        {
                            sim.Append(A_0[i]);
                            if (A_0[i] == '"')
                            {
                                break;
                            }
                            i++;
                        }
                        break;
                    // A '*' is dropped, and the fill character after it is handled as an ordinary
                    // character.
                    case '*':
                        break;
                    default:
                        sim.Append(c);
                        break;
                }
                i++;
            }
            string result = sim.ToString();
            if (A_1 == 49 && result.StartsWith(PdfNamedAction.DecodeString("", 19)))
            {
                result = result.Replace(PdfNamedAction.DecodeString("", 19), PdfNamedAction.DecodeString("", 19));
            }
            return result;
        }

        /// <summary>
        /// Marks the neighbors that make an m-run mean minutes: 'h', 's' and ':'.
        /// </summary>
        private static bool IsTimeChar(char A_0)
        {
            if (A_0 != 'h')
            {
                return A_0 == 's' || A_0 == ':';
            }
            return true;
        }
    }
}
