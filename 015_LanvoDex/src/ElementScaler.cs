/*
 * Maps values and points into a target drawing size, and supplies pens and brushes for that
 * target. A caller first calls ApplyLineSettings, which derives a scale factor for each axis from
 * the initial width and height. MapPoint and ComputeScaled then evaluate values through the shared
 * evaluation context and apply those factors. CreatePen and CreateBrush both use the same layout
 * object.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ElementScaler : Canvas2
{
    private readonly ChartElementLayout mLayout;
    private readonly EffectBase mEffect;
    private readonly EvaluationContext mContext;
    private readonly ActionValue mAction;
    private readonly double mHeight;
    private readonly double mWidth;
    private double mStartValue;
    private double mEndValue;
    private double mScaleX;
    private double mScaleY;
    private bool mIsReady;
    private PointF mCenteringOffset = PointF.Empty;

    public ElementScaler(double A_0, double A_1, ActionValue A_2, EffectBase A_3, ChartElementLayout A_4, EvaluationContext A_5)
    {
        mWidth = A_0;
        mHeight = A_1;
        mAction = A_2;
        mEffect = A_3;
        mLayout = A_4;
        mContext = A_5;
    }

    public double EndValue
    {
        get { return mEndValue; }
    }

    public double StartValue
    {
        get { return mStartValue; }
    }

    public ChartElementLayout Context
    {
        get { return mLayout; }
    }

    public void ApplyLineSettings(double A_0, double A_1)
    {
        // A value of -1 selects the initial size, which gives a factor of exactly 1. An initial
        // width of 200 with A_0 of 100 gives mScaleX 2.
        mEndValue = A_0 == -1d ? mWidth : A_0;
        mStartValue = A_1 == -1d ? mHeight : A_1;

        // A zero or negative extent gives a factor of 0, so every later coordinate on that axis
        // maps to 0 instead of dividing by zero.
        if (EndValue > 0d)
            mScaleX = InitialWidth / EndValue;
        else
            mScaleX = 0d;

        if (StartValue > 0d)
            mScaleY = InitialHeight / StartValue;
        else
            mScaleY = 0d;

        Origin = PointF.Empty;
    }

    public PointF MapPoint(PointValue A_0)
    {
        return new PointF((float) ComputeScaled(A_0.X, true), (float) ComputeScaled(A_0.Y, false));
    }

    public double ComputeScaled(NamedValue A_0, bool A_1)
    {
        double value = A_0.ToNumber(Transform);
        double scale = A_1 ? mScaleX : mScaleY;
        // Math.Round without a mode rounds halves to even, so 2.5 maps to 2 and 3.5 maps to 4.
        return System.Math.Round(value * scale);
    }

    public PenSettings CreatePen()
    {
        PenSettings pen = mAction.CreatePen(Context);
        // Outset alignment is applied only after IsReady is set, and a null pen is returned
        // unchanged.
        if (IsReady && pen != null)
            pen.Alignment = PenAlignment.Outset;

        return pen;
    }

    public PsBrush CreateBrush(ColorModifier A_0, PathGeometry2 A_1)
    {
        ColorModifier cache = Context.Cache;
        PathGeometry2 format = Context.Format;
        PsBrush brush;
        // The finally block restores the previous cache and format even if GetDefault throws, so
        // the shared layout is left as it was.
        try
        {
            Context.Cache = A_0;
            Context.Format = A_1;
            brush = mEffect.GetDefault(Context);
        }
        finally
        {
            Context.Cache = cache;
            Context.Format = format;
        }

        return brush;
    }

    public double InitialWidth
    {
        get { return mWidth; }
    }

    public double InitialHeight
    {
        get { return mHeight; }
    }

    public PointF Origin
    {
        get { return mCenteringOffset; }
        set { mCenteringOffset = value; }
    }

    public EvaluationContext Transform
    {
        get { return mContext; }
    }

    public bool IsReady
    {
        get { return mIsReady; }
        set { mIsReady = value; }
    }
}
