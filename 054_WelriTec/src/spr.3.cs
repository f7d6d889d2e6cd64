using System;
using System.Text.RegularExpressions;
using  Spire.CompoundFile.Doc;
using System.Collections;
using WelriTec.Fields;
using System.Drawing;
using WelriTec.Documents;
using WelriTec;
using System.Security;
class QuotedValueParser
{
    #region Regex

    private bool isQuoted;
    private string quotedValue = null;
    private string plainText = null;
    private Regex pattern = null;
    private Regex Pattern
    {
        get
        {
            if (pattern == null)
            {
                pattern = new Regex(ClipboardData.b("", 2));
            }
            return this.pattern;
        }
    }
    #endregion

    internal string QuotedValue
    {
        get
        {
            return quotedValue;
        }
    }
    internal string PlainText
    {
        get
        {
            return plainText;
        }
        set
        {
            plainText = value;
        }
    }

    internal bool IsQuoted
    {
        get
        {
            return isQuoted;
        }
    }
    internal QuotedValueParser(string value)
    {
        if (value == null)
        {
            return;
        }
        if (value.IndexOf(ClipboardData.b("", 11)) != -1)
        {
            Match match = Pattern.Match(value);
            if (match.Groups.Count > 1)
            {
                quotedValue = match.Groups[1].Value;
                isQuoted = true;
            }
            return;
        }
        char[] chars = { '"' };
        string[] values = value.Split(chars);
            if (values.Length == 1)
            {
                plainText = value.Trim();
                return;
            }
        else if (values.Length == 3)
        {
            plainText = values[1];
            return;
        }
        plainText = string.Empty;
    }
}
#if WELRITEC_SPR3_SHAPELAYOUTBASE_UNUSED // abstract shape-layout base over ImageWriter entries (thw/thu/thv, members no built ImageWriter has); its subclasses ShapeLayoutBase.cs/.2/.3, CanvasShapeBuilder, ShapeRenderer.6, ShapeFactory2, DocumentBase are all out
internal abstract class ShapeLayoutBase
{
    #region 属性

    protected readonly IEntryContext layoutContext;
    private readonly Hashtable entries;
    internal const float DefaultCoordinateSize = 21600f;

    #endregion

    #region Ctor
    internal ShapeLayoutBase(IEntryContext context,Hashtable entryTable)
    {
        layoutContext = context;
        entries = entryTable;
    }

    #endregion

    #region 方法


    protected GroupElement ExportEntry(LayoutWriter writer, bool includeSize)
    {
        ImageWriter imageWriter = (ImageWriter)entries[writer.eow()];
        if (imageWriter == null)
        {
            return null;
        }
        writer.eov(imageWriter.thw());
        if (includeSize)
        {
            RectangleF bounds = imageWriter.thw();
            writer.eov(bounds.Size);
        }
        writer.eov(imageWriter.thu());
        return imageWriter.thv().__nd6d824abba4afde81129c71d();
    }

    protected void RegisterEntry(ShapeObject2 shape,ImageWriter imageWriter)
    {
        entries[shape] = imageWriter;
    }

    protected void UnregisterEntry(ShapeObject2 shape)
    {
        entries[shape] = null;
    }
    #endregion
}
#endif
#if WELRITEC_INFINITELINE // InfiniteLine: a second rendering of Line2 (Line2.2.cs, built: slope/intercept line, CreateUnitStep, TryGetIntersection), named by nothing built
internal class InfiniteLine
{
    private float slope = 0;
    private float intercept = 0;
    private bool isVertical = false;

    #region Ctor

    internal InfiniteLine()
    { 
    }
    internal InfiniteLine(PointF first, PointF second)
    {
        if (PointMath.__n5feceb66ffc86f38d952786c(first.X, second.X))
        {
            isVertical = true;
            Intercept = first.X;
        }
        else
        {
            Slope = (first.Y - second.Y) / (first.X - second.X);
            Intercept = first.Y - Slope * first.X;
        }
    }
    #endregion

    #region 方法

    internal float GetYAt(float x)
    {
        if (!IsVertical)
            return Slope * x + Intercept;
        else
            return Intercept; 
    }
    internal bool IsBelow(PointF point)
    {
        if (!IsVertical)
            return GetYAt(point.X) < point.Y;
        else
            return Intercept < point.X; 
    }
    internal InfiniteLine Shift(float distance)
    {
        float lvalue_deltaX;
        if (Slope == 0)
        {
            lvalue_deltaX = distance;
        }
        else
        {
            double lvalue_cosA = Math.Abs(Math.Cos(Math.Atan(Slope)));
            lvalue_deltaX = distance / (float)lvalue_cosA;
        }
        InfiniteLine lvalue_result = new InfiniteLine();
        lvalue_result.isVertical = IsVertical;
        lvalue_result.Slope = Slope;
        lvalue_result.Intercept = Intercept + lvalue_deltaX;
        return lvalue_result;
    }

    internal InfiniteLine PerpendicularThrough(PointF point)
    {
        return this.PerpendicularThroughChecked(point,false);
    }
    internal InfiniteLine PerpendicularThroughChecked(PointF point, bool checkOnLine)
    {
        InfiniteLine lvalue_result = new InfiniteLine();
        if (IsVertical)
        {
            if (checkOnLine && !PointMath.__n5feceb66ffc86f38d952786c(point.X, Intercept))
                return null;
            return new InfiniteLine(point, new PointF(point.X + 1, point.Y));
        }
        if (Slope == 0)
        {
            if (checkOnLine && !PointMath.__n5feceb66ffc86f38d952786c(point.Y, Intercept))
                return null;
            lvalue_result.isVertical = true;
            lvalue_result.Intercept = point.X;
            return lvalue_result;
        }
        if (checkOnLine && !PointMath.__n5feceb66ffc86f38d952786c(GetYAt(point.X), point.Y))
            return null;
        lvalue_result.Slope = -1 / Slope;
        lvalue_result.Intercept = point.X * (Slope - lvalue_result.Slope) + Intercept;
        return lvalue_result;
    }

    internal InfiniteLine ParallelThrough(PointF point)
    {
      InfiniteLine lvalue_result;
      lvalue_result = new InfiniteLine();
      if (IsVertical)
        {
            lvalue_result.isVertical = true;
            lvalue_result.Intercept = point.X;
            return lvalue_result;
        }
      lvalue_result.Slope = Slope;
      lvalue_result.Intercept = point.Y - Slope * point.X;
      return lvalue_result;
    }

    internal bool PassesThrough(PointF point)
    {
        if (IsVertical)
            return PointMath.__n5feceb66ffc86f38d952786c(point.X, Intercept);
        else
            return PointMath.__n5feceb66ffc86f38d952786c(point.Y, GetYAt(point.X));
    }

    internal void GetPointAtDistance(PointF point, float distance, PointF[] result)
    {
      this.TryGetPointAtDistance(point,distance,result,false);
    }
    internal bool TryGetPointAtDistance(PointF point, float distance, PointF[] result, bool checkOnLine)
    {
      double lvalue_angle;
      float lvalue_deltaX;
      float lvalue_deltaY;
      if (checkOnLine && !PassesThrough(point))
      {
          return false;
      }
      if (IsVertical)
      {
          result[0] = new PointF(point.X, point.Y + distance);
          return true;
      }
      if (Slope < 0)
      {
          distance *= -1;
      }
      lvalue_angle = Math.Atan(Slope);
      lvalue_deltaX = (float)(Math.Cos(lvalue_angle) * distance + point.X);
      lvalue_deltaY = (float)(Math.Sin(lvalue_angle) * distance + point.Y);
      result[0] = new PointF(lvalue_deltaX, lvalue_deltaY);
      return  true;
    }
    static internal bool AreParallel(InfiniteLine first, InfiniteLine second)
    {
        if (first.IsVertical && second.IsVertical)
            return true;
        if (!PointMath.__n5feceb66ffc86f38d952786c(first.Slope, second.Slope))
            return false;
        if (first.IsVertical || second.IsVertical)
            return false;
        return true;
    }

    internal static void GetIntersection(InfiniteLine first, InfiniteLine second, PointF[] result)
    {
        TryGetIntersection(first, second, result, false);
    }
    internal static bool TryGetIntersection(InfiniteLine first, InfiniteLine second, PointF[] result, bool checkParallel)
    {
      float lvalue_x;
      float lvalue_y;
      if (checkParallel && AreParallel(first, second))
      {
          return false;
      }
      if (first.IsVertical)
      {
          lvalue_x = first.Intercept;
          lvalue_y = second.GetYAt(lvalue_x);
      }
      else if (second.IsVertical)
      {
          lvalue_x = second.Intercept;
          lvalue_y = first.GetYAt(lvalue_x);
      }
      else
      {
          lvalue_x = (second.Intercept - first.Intercept) / (first.Slope - second.Slope);
          lvalue_y = first.Slope * lvalue_x + first.Intercept;
      }
      result[0] = new PointF(lvalue_x, lvalue_y);
      return true;
    }
    static internal bool TryIntersect(InfiniteLine first, InfiniteLine second, PointF[] result)
    {
        if (first.IsVertical && second.IsVertical)
            return false;
        if (first.Slope != second.Slope)
            return TryGetIntersection(first, second, result, false);
        return false;
    }
    static internal InfiniteLine CreateAxisAligned(PointF point, bool horizontal)
    {
        return new InfiniteLine(point, new PointF(point.X + (horizontal == true ? 1 : 0), point.Y + (horizontal == false ? 1 : 0)));
    }
    #endregion

    #region 访问器

    internal float Slope
    {
        get
        {
            return slope;
        }
        set
        {
            slope = value;
        }
    }
    internal float Intercept
    {
        get
        {
            return intercept;
        }
        set
        {
            intercept = value;
        }
    }
    internal bool IsVertical
    {
        get
        {
            return isVertical;
        }
    }
    #endregion
}
#endif
#if WELRITEC_SPR3_BEZIERMATH_UNUSED // BezierMath (arc/bezier helpers over ArcData, declared nowhere): named by no built file
internal class BezierMath
{
    #region 双方程

    internal static double GetCurvature(ArcData curve, float t)
    {
        double lvalue_xt;
        double lvalue_yt;
        double lvalue_x;
        double lvalue_y;
        double lvalue_result;
        //xt= -3xo(1-t)²+3x'1*(1-t)(1-3t)+3x'2*t(2-3t)+3x3t²
        //yt= -3yo(1-t)²+3y'1*(1-t)(1-3t)+3y'2*t(2-3t)+3y3t²
        //xt' =6xo(1-t)-6x'1(2-3t)+6x'2(1-3t)+6x3t
        //yt' =6yo(1-t)-6y'1(2-3t)+6y'2(1-3t)+6y3t
        {
            double lvalue_minusT;
            lvalue_minusT = 1 - t;
            double lvalue_minusT_2 = System.Math.Pow(lvalue_minusT, 2);
            double lvalue_t_2 = System.Math.Pow(t, 2);


            lvalue_xt = (-3) * curve.__ne7f6c011776e8db7cd330b54().X * lvalue_minusT_2 +
                            3 * curve.__n7902699be42c8a8e46fbbb45().X * lvalue_minusT * (1 - 3 * t) +
                            3 * curve.__nef2d127de37b942baad06145().X * t * (2 - 3 * t) +
                            3 * curve.__n2c624232cdd221771294dfbb().X * lvalue_t_2;

            lvalue_yt = (-3) * curve.__ne7f6c011776e8db7cd330b54().Y * lvalue_minusT_2 +
                            3 * curve.__n7902699be42c8a8e46fbbb45().Y * lvalue_minusT * (1 - 3 * t) +
                            3 * curve.__nef2d127de37b942baad06145().Y * t * (2 - 3 * t) +
                            3 * curve.__n2c624232cdd221771294dfbb().Y * lvalue_t_2;

            lvalue_x = 6 * curve.__ne7f6c011776e8db7cd330b54().X * lvalue_minusT -
                            6 * curve.__n7902699be42c8a8e46fbbb45().X * (2 - 3 * t) +
                            6 * curve.__nef2d127de37b942baad06145().X * (1 - 3 * t) +
                            6 * curve.__n2c624232cdd221771294dfbb().X * t;

            lvalue_y = 6 * curve.__ne7f6c011776e8db7cd330b54().Y * lvalue_minusT -
                            6 * curve.__n7902699be42c8a8e46fbbb45().Y * (2 - 3 * t) +
                            6 * curve.__nef2d127de37b942baad06145().Y * (1 - 3 * t) +
                            6 * curve.__n2c624232cdd221771294dfbb().Y * t;
        }
        double xt2;
        double yt2;

        xt2 = System.Math.Pow(lvalue_xt, 2);
        yt2 = System.Math.Pow(lvalue_yt, 2);
        lvalue_result = System.Math.Abs((lvalue_xt * lvalue_y - lvalue_x * lvalue_yt) / System.Math.Pow(xt2 + yt2, 1.50));
        return lvalue_result;
    }
    internal static double GetArcLength(ArcData curve)
    {
        double lvalue_result = 0;
        PointF lvalue_tempPt = GetPointOnCurve(curve, 0);
        for (int lvalue_step = 1; lvalue_step <= 10; lvalue_step++)
        {
            float lvalue_t = lvalue_step * 0.1f;
            PointF lvalue_pt = lvalue_tempPt;
            lvalue_tempPt = GetPointOnCurve(curve, lvalue_t);
            lvalue_result += Math.Sqrt((Math.Pow((lvalue_pt.X - lvalue_tempPt.X),2) + Math.Pow((lvalue_pt.Y - lvalue_tempPt.Y),2)));
        }
        return lvalue_result;
    }
    internal static PointF GetPointOnCurve(ArcData curve, float t)
    {
        float lvalue_minusT;
        double lvalue_minusTPower;
        double lvalue_minusTPower2;
        double lvalue_tPower;
        double lvalue_tPower2;
        PointF lvalue_result;
        lvalue_minusT = 1 - t;
        lvalue_minusTPower = System.Math.Pow(lvalue_minusT, 2);
        lvalue_minusTPower2 = System.Math.Pow(lvalue_minusT, 3);
        lvalue_tPower = System.Math.Pow(t, 2);
        lvalue_tPower2 = System.Math.Pow(t, 3);


        lvalue_result = new PointF(
            (float)(curve.__ne7f6c011776e8db7cd330b54().X * lvalue_minusTPower2 +
                3 * t * lvalue_minusTPower * curve.__n7902699be42c8a8e46fbbb45().X +
                3 * lvalue_tPower * lvalue_minusT * curve.__nef2d127de37b942baad06145().X +
                lvalue_tPower2 * curve.__n2c624232cdd221771294dfbb().X),
            (float)(curve.__ne7f6c011776e8db7cd330b54().Y * lvalue_minusTPower2 + 
                3 * t * lvalue_minusTPower * curve.__n7902699be42c8a8e46fbbb45().Y +
                3 * lvalue_tPower *lvalue_minusT *curve.__nef2d127de37b942baad06145().Y +
                lvalue_tPower2 * curve.__n2c624232cdd221771294dfbb().Y));
        return lvalue_result;
    }
    #endregion
}
#endif
internal class TextBoxProperties
{
    private readonly WelriTec.Fields.Shape.ShapeBase properties;
    
    internal TextBoxProperties(WelriTec.Fields.Shape.ShapeBase propertyBag )
    {
        properties = propertyBag;
    }
    /// <summary>
    /// Gets or sets left of shape's internal text rectangle.
    /// </summary>
    public double InsetLeft
    {
        get
        {
            return UnitConverter.EmuToPoints((int)this.GetProperty(129));
        }
        set
        {
            if (value < 0)
                throw new ArgumentOutOfRangeException(ClipboardData.b("", 19));
            this.SetProperty(129, UnitConverter.PointsToEmu(value));
        }
    }
    /// <summary>
    /// Gets or sets right of shape's internal text rectangle.
    /// </summary>
    public double InsetRight
    {
        get
        {
            return UnitConverter.EmuToPoints((int)this.GetProperty(131));
        }
        set
        {
            if (value < 0)
                throw new ArgumentOutOfRangeException(ClipboardData.b("", 12));
            this.SetProperty(131, UnitConverter.PointsToEmu(value));
        }
    }
    /// <summary>
    /// Gets or sets top of shape's internal text rectangle.
    /// </summary>
    public double InsetTop
    {
        get
        {
            return UnitConverter.EmuToPoints((int)this.GetProperty(130));
        }
        set
        {
            if (value < 0)
                throw new ArgumentOutOfRangeException(ClipboardData.b("", 5));
            this.SetProperty(130, UnitConverter.PointsToEmu(value));
        }
    }
    /// <summary>
    /// Gets or sets bottom of shape's internal text rectangle.
    /// </summary>
    public double InsetBottom
    {
        get
        {
            return UnitConverter.EmuToPoints((int)this.GetProperty(132));
        }
        set
        {
            if (value < 0)
                throw new ArgumentOutOfRangeException(ClipboardData.b("", 10));
            this.SetProperty(132, UnitConverter.PointsToEmu(value));
        }
    }
    public bool AllowOverlap
    {
        get
        {
            return (bool)this.GetProperty(190);
        }
        set
        {
            this.SetProperty(190, value);
        }
    }
    /// <summary>
    /// Gets or sets flow of text in this shape.
    /// </summary>
    public Shape.LayoutFlow TextFlow
    {
        get
        {
            return (Shape.LayoutFlow)this.GetProperty(136);
        }
        set
        {
            this.SetProperty(136, value);
        }
    }
    /// <summary>
    /// Gets or sets word wrapping mode for text in this shape.
    /// </summary>
    internal TextBoxWrapMode WrapMode
    {
        get
        {
            return (TextBoxWrapMode)this.GetProperty(133);
        }
        set
        {
            this.SetProperty(133, value);
        }
    }
    /// <summary>
    /// Gets or sets the alignment of text within this shape.
    /// </summary>
    internal Shape.TextBoxAnchor VerticalAnchor
    {
        get
        {
            return (Shape.TextBoxAnchor)this.GetProperty(135);
        }
        set
        {
            this.SetProperty(135, value);
        }
    }
    private object GetProperty(int key)
    {
            return properties.__nd4735e3a265e16eee03f5971(key);
        }
    private void SetProperty(int key, object value)
    {
            properties.__n5feceb66ffc86f38d952786c(key, value);
        }
}
