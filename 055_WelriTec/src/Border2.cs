using System;
using System.Collections;
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;

/// <summary>
/// Represents a border.
/// Border properties are based on BorderStyle, Color, LineWidth.
/// </summary>
internal class Border2
{
    #region Constants
    private const int MaxLineWidth = 31;
    private const int MaxDistanceFromText = 31;
    private const int ExtendedStyleStart = 64;
    #endregion

    #region Fields
    private BorderCollection parent;
    private int key;

    private BorderStyle lineStyle;
    private int lineWidth;
    private Color color = Color.Empty;
    private int distanceFromText;
    private bool shadow;
    private bool frame;
    private string styleName;
    private string styleLabel;
    private string styleTag;

    private static readonly Hashtable dashPatterns;
    private static readonly Hashtable dashSpacings;
    private static readonly Hashtable compoundPatterns;
    private static readonly Hashtable equivalentStyles;
    private static readonly Hashtable styleCodes;
    internal static readonly Border2 Default;
    #endregion

    #region Construction

    static Border2()
    {
        Default = new Border2();

        dashPatterns = new Hashtable();
        dashPatterns.Add(BorderStyle.Dot, new float[] { 1, 1 });
        dashPatterns.Add(BorderStyle.DashSmallGap, new float[] { 4, 1 });
        dashPatterns.Add(BorderStyle.DashLargeGap, new float[] { 4, 4 });
        dashPatterns.Add(BorderStyle.DotDash, new float[] { 7, 3, 3, 3 });
        dashPatterns.Add(BorderStyle.DotDotDash, new float[] { 6, 2, 2, 2, 2, 2 });

        dashSpacings = new Hashtable();
        dashSpacings.Add(BorderStyle.Dot, 2.00f);
        dashSpacings.Add(BorderStyle.DashSmallGap, 5.00f);
        dashSpacings.Add(BorderStyle.DashLargeGap, 8.00f);
        dashSpacings.Add(BorderStyle.DotDash, 16.00f);
        dashSpacings.Add(BorderStyle.DotDotDash, 16.00f);

        compoundPatterns = new Hashtable();
        compoundPatterns.Add(BorderStyle.Double, new float[] { 1, 1, 1 });
        compoundPatterns.Add(BorderStyle.Triple, new float[] { 1, 1, 1, 1, 1 });
        compoundPatterns.Add(BorderStyle.ThinThickSmallGap, new float[] { 1, -0.75f, -0.75f });
        compoundPatterns.Add(BorderStyle.ThinThinSmallGap, new float[] { -0.75f, -0.75f, 1 });
        compoundPatterns.Add(BorderStyle.ThinThickMediumGap, new float[] { 1, 0.5f, 0.5f });
        compoundPatterns.Add(BorderStyle.ThickThinMediumGap, new float[] { 0.5f, 0.5f, 1 });
        compoundPatterns.Add(BorderStyle.ThinThickLargeGap, new float[] { -1.5f, 1.0f, -0.75f });
        compoundPatterns.Add(BorderStyle.ThickThinLargeGap, new float[] { -0.75f, 1.0f, -1.5f });
        compoundPatterns.Add(BorderStyle.ThinThickThinSmallGap, new float[] { -0.75f, -0.75f, 1, -0.75f, -0.75f });
        compoundPatterns.Add(BorderStyle.ThickThickThinMediumGap, new float[] { 0.5f, 0.5f, 1, 0.5f, 0.5f });
        compoundPatterns.Add(BorderStyle.ThinThickThinLargeGap, new float[] { -0.75f, 1.0f, -1.5f, 1.0f, -0.75f });
        compoundPatterns.Add(BorderStyle.Emboss3D, new float[] { 0.25f, 0, 1, 0, 0.25f });
        compoundPatterns.Add(BorderStyle.Engrave3D, new float[] { 0.25f, 0, 1, 0, 0.25f });


        equivalentStyles = new Hashtable();
        equivalentStyles.Add(BorderStyle.ThinThickSmallGap, BorderStyle.ThinThinSmallGap);
        equivalentStyles.Add(BorderStyle.ThinThickMediumGap, BorderStyle.ThickThinMediumGap);
        equivalentStyles.Add(BorderStyle.ThinThickLargeGap, BorderStyle.ThickThinLargeGap);

        styleCodes = new Hashtable(27);
        styleCodes.Add(BorderStyle.Single, 1);
        styleCodes.Add(BorderStyle.Thick, 2);
        styleCodes.Add(BorderStyle.Double, 3);
        styleCodes.Add(BorderStyle.Dot, 4);
        styleCodes.Add(BorderStyle.DashLargeGap, 5);
        styleCodes.Add(BorderStyle.DotDash, 8);
        styleCodes.Add(BorderStyle.DotDotDash, 9);
        styleCodes.Add(BorderStyle.Triple, 10);
        styleCodes.Add(BorderStyle.ThinThickSmallGap, 11);
        styleCodes.Add(BorderStyle.ThinThinSmallGap, 12);
        styleCodes.Add(BorderStyle.ThinThickThinSmallGap, 13);
        styleCodes.Add(BorderStyle.ThinThickMediumGap, 14);
        styleCodes.Add(BorderStyle.ThickThinMediumGap, 15);
        styleCodes.Add(BorderStyle.ThickThickThinMediumGap, 16);
        styleCodes.Add(BorderStyle.ThinThickLargeGap, 17);
        styleCodes.Add(BorderStyle.ThickThinLargeGap, 18);
        styleCodes.Add(BorderStyle.ThinThickThinLargeGap, 19);
        styleCodes.Add(BorderStyle.Wave, 20);
        styleCodes.Add(BorderStyle.DoubleWave, 21);
        styleCodes.Add(BorderStyle.DashSmallGap, 22);
        styleCodes.Add(BorderStyle.DashDotStroker, 23);
        styleCodes.Add(BorderStyle.Emboss3D, 24);
        styleCodes.Add(BorderStyle.Engrave3D, 25);
        styleCodes.Add(BorderStyle.Outset, 26);
        styleCodes.Add(BorderStyle.Inset, 27);
        styleCodes.Add(BorderStyle.None, 0);
        styleCodes.Add(BorderStyle.Hairline, 1);
    }

    internal Border2()
    {
        Reset();
    }

    internal Border2(BorderStyle style,
              int width,
              Color lineColor)
    {
        lineStyle = style;
        lineWidth = width;
        color = lineColor;
    }

    internal Border2(BorderCollection owner, int ownerKey)
    {
        parent = owner;
        key = ownerKey;
    }
    #endregion      

    public void Reset()
    {
        parent = null;

        OnPropertyChanging(
          lineStyle != BorderStyle.None,
          Shape.PrId.LineStyle, lineStyle);

        lineStyle = BorderStyle.None;

        OnPropertyChanging(
          lineWidth != 0,
          Shape.PrId.RawLineWidth, lineWidth);

        lineWidth = 0;

        OnPropertyChanging(
          !color.IsEmpty,
          Shape.PrId.Color, color);

        color = Color.Empty;

        OnPropertyChanging(
          distanceFromText != 0,
          Shape.PrId.RawDistanceFromText, distanceFromText);

        distanceFromText = 0;

        OnPropertyChanging(
          shadow != false,
          Shape.PrId.Shadow, shadow);

        shadow = false;

        OnPropertyChanging(
          frame != false,
          Shape.PrId.Frame, frame);

        frame = false;
        OnPropertyChanged(this);
        styleName = null;
        styleLabel = null;
        styleTag = null;
    }

    public BorderStyle LineStyle
    {
        get
        {
            return IsLinked() ? GetParentBorder().LineStyle : lineStyle;
        }
        set
        {
            Detach();
            OnPropertyChanging(
              lineStyle != value,
              Shape.PrId.LineStyle, lineStyle);

            lineStyle = value;

            if (value == BorderStyle.None)
            {
                SetLineWidthPoints(0);
            }

            OnPropertyChanged(this);
        }
    }

    public double GetLineWidthPoints()
    {
        return IsLinked() ? GetParentBorder().GetLineWidthPoints()
          :
          IsExtendedStyle() ? lineWidth
              : UnitConverter.EighthPointsToPoints(lineWidth);
    }

    public void SetLineWidthPoints(double width)
    {
        SetLineWidthCore(width, true);
    }

    internal double GetEffectiveWidth()
    {
        double width = GetLineWidthPoints();

        return width == 0 && HasLineStyle() ? 0.25 : width;
    }

    internal bool IsExtendedStyle()
    {
        return (int)LineStyle >= ExtendedStyleStart;
    }

    public bool HasLineStyle()
    {
        return LineStyle != BorderStyle.None;
    }

    internal static bool IsVisibleStyle(BorderStyle style, float width, float space)
    {
        return (style != BorderStyle.None && width > 0) ? true
          :
          space > 0;
    }

    internal float GetRenderedWidth()
    {
        return ComputeStyleWidth(LineStyle, (float)GetEffectiveWidth());
    }

    internal float GetTotalSpace()
    {
        if (!HasLineStyle())
            return 0f;

        float space = GetRenderedWidth();

        if (Shadow)
            space *= 2;

        space += (float)DistanceFromText;
        return space;
    }

    public Color LineColor
    {
        get
        {
            return ResolveLineColor();
        }
        set
        {
            ApplyLineColor(value);
        }
    }

    internal Color ResolveLineColor()
    {
        return IsLinked() ? GetParentBorder().ResolveLineColor() : color;
    }

    internal void ApplyLineColor(Color lineColor)
    {
        Detach();
        OnPropertyChanging(
          color != lineColor,
          Shape.PrId.Color, color);

        color = lineColor;
        OnPropertyChanged(this);
    }

    public double DistanceFromText
    {
        get
        {
            return IsLinked() ? GetParentBorder().DistanceFromText : distanceFromText;
        }
        set
        {
            SetDistanceFromTextCore(value, true);
        }
    }

    public bool Shadow
    {
        get
        {
            return IsLinked() ? GetParentBorder().Shadow : shadow;
        }
        set
        {
            Detach();
            OnPropertyChanging(
              shadow != value,
              Shape.PrId.Shadow, shadow);

            shadow = value;
            OnPropertyChanged(this);
        }
    }

    internal bool Frame
    {
        get
        {
            return IsLinked() ? GetParentBorder().Frame : frame;
        }
        set
        {
            Detach();
            OnPropertyChanging(
              frame != value,
              Shape.PrId.Frame, frame);

            frame = value;
            OnPropertyChanged(this);
        }
    }

    internal string StyleName
    {
        get { return styleName; }
        set { styleName = value; }
    }

    internal string StyleLabel
    {
        get { return styleLabel; }
        set { styleLabel = value; }
    }

    internal string StyleTag
    {
        get { return styleTag; }
        set { styleTag = value; }
    }

    internal int LineWidth
    {
        get
        {
            return lineWidth;
        }
        set
        {
            OnPropertyChanging(
              lineWidth != value,
              Shape.PrId.RawLineWidth, lineWidth);

            lineWidth = value;

            OnPropertyChanged(this);
        }
    }

    internal int DistanceFromTextRaw
    {
        get
        {
            return distanceFromText;
        }
        set
        {
            OnPropertyChanging(
              distanceFromText != value,
              Shape.PrId.RawDistanceFromText, distanceFromText);

            distanceFromText = value;

            OnPropertyChanged(this);
        }
    }

    internal int GetPatternCount()
    {
        float[] pattern = (float[])
          compoundPatterns[LineStyle];

        return
          pattern != null ?
          pattern.Length :
          1;
    }

    internal void ApplyLineWidth(double width)
    {
        SetLineWidthCore(width, false);
    }

    private void SetLineWidthCore(double width, bool strict)
    {
        double clamped = MathHelper.Clamp(width,
          0,
          MaxLineWidth);

        if (clamped != width && strict)
        {
            throw new
              ArgumentOutOfRangeException();
        }

        Detach();

        int rawWidth;

        if (IsExtendedStyle())
        {
            rawWidth = MathHelper.RoundToInt(clamped);
        }
        else
        {
            rawWidth = UnitConverter.EighthPointsRounded(clamped);
        }

        LineWidth = rawWidth;

        if (clamped > 0 && LineStyle == BorderStyle.None)
        {
            LineStyle = BorderStyle.Single;
        }
    }

    internal void ApplyDistanceFromText(double distance)
    {
        SetDistanceFromTextCore(distance, false);
    }

    private void SetDistanceFromTextCore(double distance, bool strict)
    {
        if (distance < 0)
        {
            if (strict)
            {
                throw new
                  ArgumentOutOfRangeException();
            }

            distance = 0;
        }
        else if (distance > MaxDistanceFromText)
        {
            if (strict)
            {
                throw new
                  ArgumentOutOfRangeException();
            }

            distance = MaxDistanceFromText;
        }

        Detach();
        DistanceFromTextRaw = (int)distance;
    }

    internal bool EqualsBorder(Border2 other)
    {
        if (ReferenceEquals(null, other)) return false;
        if (ReferenceEquals(this, other)) return true;

        return LineStyle == other.LineStyle
          &&
          DistanceFromText == other.DistanceFromText
          &&
          GetLineWidthPoints() == other.GetLineWidthPoints()
          &&
          StyleLabel == other.StyleLabel
          &&
          ResolveLineColor().Equals(other.ResolveLineColor())
          &&
          StyleTag == other.StyleTag
          &&
          StyleName == other.StyleName
          &&
          Shadow == other.Shadow
          &&
          Frame == other.Frame;
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != typeof(Border2)) return false;
        return EqualsBorder((Border2)obj);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            int hash = (int)lineStyle;
            hash = (hash * 397) ^ lineWidth;
            hash = (hash * 397) ^ color.GetHashCode();
            hash = (hash * 397) ^ distanceFromText;
            hash = (hash * 397) ^ shadow.GetHashCode();
            hash = (hash * 397) ^ frame.GetHashCode();
            hash = (hash * 397) ^ (styleName != null ? styleName.GetHashCode() : 0);
            hash = (hash * 397) ^ (styleLabel != null ? styleLabel.GetHashCode() : 0);
            hash = (hash * 397) ^ (styleTag != null ? styleTag.GetHashCode() : 0);
            return hash;
        }
    }

    internal bool IsEqualIfVisible(Border2 other)
    {
        return HasLineStyle()
          ?
          EqualsBorder(other)
          :
          false;
    }

    internal bool HasSameStyle(Border2 other)
    {
        return AreStylesEquivalent(LineStyle, other.LineStyle);
    }

    internal static bool AreStylesEquivalent(BorderStyle first, BorderStyle second)
    {

        return equivalentStyles.ContainsKey(first)
                 && (BorderStyle)equivalentStyles[first] == second
                 ||
                 equivalentStyles.ContainsKey(second)
                   && (BorderStyle)equivalentStyles[second] == first;
    }

    internal bool IsMatching(Border2 other, out bool sameStyle)
    {
        if (!this.HasLineStyle() || this.GetPatternCount() == 1)
        {
            sameStyle = false;
            return false;
        }

        sameStyle = this.HasSameStyle(other);

        if (this.LineStyle != other.LineStyle && !sameStyle)
        {
            return false;
        }

        return this.GetLineWidthPoints() == other.GetLineWidthPoints()
               &&
               this.Frame == other.Frame;
    }

    private Border2 GetParentBorder()
    {
#if WELRITEC_UNSETTLED_BORDERTABLE // the owner's table (BorderTable/spr᭯) is declared nowhere; only the out BorderCollection renderings call the linking constructor, so parent stays null
        return (Border2)parent.GetKey(key);
#else
        throw new NotSupportedException("A border linked to its owner's border table is not supported: the table class is not built.");
#endif
    }

    public bool HasParent()
    {
        return IsLinked();
    }

    internal bool IsLinked()
    {
        return parent != null;
    }

    internal Border2 Clone()
    {
        if (!IsLinked()) return (Border2)MemberwiseClone();

        throw new
          InvalidOperationException();
    }

    private void Detach()
    {
        if (IsLinked())
        {
            CopyFrom(GetParentBorder());

            OnPropertyChanging(
              parent != null,
              Shape.PrId.Parent, parent);

            parent = null;
            OnPropertyChanged(this);
        }
    }

    private void CopyFrom(Border2 source)
    {
        if (source == null)
        {
            throw new
              ArgumentNullException();
        }

        OnPropertyChanging(
          key != source.key,
          Shape.PrId.Key, key);

        key = source.key;

        OnPropertyChanging(
          lineStyle != source.LineStyle,
          Shape.PrId.LineStyle, lineStyle);

        lineStyle = source.LineStyle;

        OnPropertyChanging(
          lineWidth != source.LineWidth,
          Shape.PrId.RawLineWidth, lineWidth);

        lineWidth = source.LineWidth;

        OnPropertyChanging(
          color != source.ResolveLineColor(),
          Shape.PrId.Color, color);

        color = source.ResolveLineColor();

        OnPropertyChanging(
          distanceFromText != source.DistanceFromTextRaw,
          Shape.PrId.RawDistanceFromText, distanceFromText);

        distanceFromText = source.DistanceFromTextRaw;

        OnPropertyChanging(
          shadow != source.Shadow,
          Shape.PrId.Shadow, shadow);

        shadow = source.Shadow;

        OnPropertyChanging(
          frame != source.Frame,
          Shape.PrId.Frame, frame);

        frame = source.Frame;
        OnPropertyChanged(this);
        styleName = source.StyleName;
        styleLabel = source.StyleLabel;
        styleTag = source.StyleTag;
    }

    internal static float[] GetScaledPattern(BorderStyle style,
                  float width)
    {
        float[] pattern = (float[])dashPatterns[style];

        if (pattern != null)
        {
            float[] scaled = (float[])pattern.Clone();
            for (int i = 0; i < scaled.Length; i++)
                scaled[i] *= width;
            return scaled;
        }
        else
            return null;
    }

    internal static float GetStyleSpacing(BorderStyle style,
                float width)
    {
        return (float)dashSpacings[style];
    }

    internal static float[] GetAbsolutePattern(BorderStyle style,
                  float width)
    {
        float[] pattern = (float[])compoundPatterns[style];

        if (pattern != null)
        {
            float[] result = (float[])pattern.Clone();
            for (int i = 0; i < result.Length; i++)
            {
                if (result[i] < 0)
                    result[i] = Math.Abs(result[i]);
                else
                    result[i] *= width;
            }
            return result;
        }
        else
        {
            return new float[] { width };
        }
    }

    internal static int CountPatternEntries(BorderStyle style)
    {
        float[] pattern = (float[])
          compoundPatterns[style];

        return
          pattern != null ?
          pattern.Length :
          1;
    }

    internal static float ComputeStyleWidth(BorderStyle style,
                float width)
    {
        switch (style)
        {
            case BorderStyle.None:
                return 0;

            case BorderStyle.Thick:

            case BorderStyle.Hairline:
                return 0.75f;

            case BorderStyle.Single:

            case BorderStyle.Dot:

            case BorderStyle.DashSmallGap:

            case BorderStyle.DashLargeGap:

            case BorderStyle.DotDash:

            case BorderStyle.DotDotDash:

                return width;

            case BorderStyle.Wave:
                return 2.5f * width;

            case BorderStyle.DoubleWave:
                return 6.75f * width;

            case BorderStyle.DashDotStroker:
                return width;

            case BorderStyle.Double:

            case BorderStyle.Triple:

            case BorderStyle.ThinThickSmallGap:

            case BorderStyle.ThinThinSmallGap:

            case BorderStyle.ThinThickThinSmallGap:

            case BorderStyle.ThinThickMediumGap:

            case BorderStyle.ThickThinMediumGap:

            case BorderStyle.ThickThickThinMediumGap:

            case BorderStyle.ThinThickLargeGap:

            case BorderStyle.ThickThinLargeGap:

            case BorderStyle.ThinThickThinLargeGap:

            case BorderStyle.Emboss3D:

            case BorderStyle.Engrave3D:
                {
                    float[] pattern = GetAbsolutePattern(style, width);
                    float total = 0;
                    foreach (float f in pattern)
                        total += f;
                    return total;
                }

            case BorderStyle.Outset:
                return width;
            default:
                return width;
        }
    }

    /// <summary>
    /// Gets the order of this border style. Order is used to decide order of mixed borders.
    /// </summary>
    /// <value>The priority use to decide order of mixed borders.</value>
    internal int GetStyleCode()
    {
        object o = styleCodes[LineStyle];
        return o == null ? 0 : (int)o;
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal int GetSpacingFactor()
    {
        if ((LineStyle == BorderStyle.Dot))
            return 1;
        if (LineStyle != BorderStyle.DashLargeGap)
            return GetStyleCode() * LineWidth;
        else
            return 1;
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
    internal static Border2 SelectDominant(Border2 first, Border2 second)
    {
        if (first == null) return second;
        if (second == null) return first;
        if (first.GetSpacingFactor() != second.GetSpacingFactor())
        {
            return first.GetSpacingFactor() > second.GetSpacingFactor() ? first : second;
        }

        int firstCode = first.GetStyleCode();
        int secondCode = second.GetStyleCode();
        if (firstCode != secondCode)
        {
            return firstCode > secondCode ? first : second;
        }

        int firstWeight = first.GetColorWeight();
        int secondWeight = second.GetColorWeight();
        if (firstWeight != secondWeight)
        {
            return firstWeight < secondWeight ? first : second;
        }

        firstWeight = first.GetBlueGreenWeight();
        secondWeight = second.GetBlueGreenWeight();
        if (firstWeight != secondWeight)
        {
            return firstWeight < secondWeight ? first : second;
        }

        if (first.GetGreenWeight() <= second.GetGreenWeight())
        {
            return first;
        }
        return second;
    }

    private int GetColorWeight()
    {
        return this.LineColor.R + this.LineColor.B + 2 * this.LineColor.G;
    }

    private int GetBlueGreenWeight()
    {
        return this.LineColor.B + 2 * this.LineColor.G;
    }

    private int GetGreenWeight()
    {
        return this.LineColor.G;
    }

    internal bool IsValidStyle()
    {
        return ((int)LineStyle >= 0 && (int)LineStyle <= 27);
    }

    static internal void OnPropertyChanging(params object[] args)
    {
    }

    static internal void OnPropertyChanged(params object[] args)
    {
    }
}
