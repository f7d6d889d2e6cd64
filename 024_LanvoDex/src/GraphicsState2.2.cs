/*
 * Holds one graphics state (stroke settings, colour spaces, alphas, patterns, blend mode, clip
 * path, font and masks), each kept in a backing field behind a getter/setter method pair. The
 * constructor passes its layer type to the base and seeds a few defaults. Clip path, font and soft
 * mask are created lazily through ResourceFactory on first read, using the value returned by
 * jhe(). Clone builds a new state from jhe() and transfers each field, calling a method on the
 * clip path, font and patterns rather than storing those references directly.
 */
using System.Drawing;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class GraphicsState2 : GraphicsStateBase, IGraphicsState
{
    #region Constructors

    public GraphicsState2(LayerType A_0) : base(A_0)
    {
        // Miter limit starts at 10, and flatness and both alphas at 1; every other field keeps its
        // type default, such as line width 0 and a null dash pattern.
        yuz = 10f;
        yva = 1f;
        yvj = 1f;
        yvk = 1f;
    }

    public override object Clone()
{
GraphicsState2 parseddata =
    new GraphicsState2(jhe());

// Reading through ClipPath() instead of yut means a clip path is created here first if this state
// never built one.
parseddata.yut = ClipPath().__n7902699be42c8a8e46fbbb45();

		parseddata.yuv = LineWidth();
		parseddata.yuw = LineCap();
		parseddata.yuy = DashPattern();
		parseddata.yux = LineJoin();
		parseddata.yva = Flatness();
		parseddata.yvb = Overprint();
		parseddata.yuz = MiterLimit();
		parseddata.yuu = RenderingIntent();
		// Font() likewise creates the font before the clone receives it.
		parseddata.yvc = Font().__n4fc82b26aecb47d2868c4efb();
		
		// Patterns have no lazy creation and may be null, so the method is called only when one is
		// set; otherwise the clone keeps null.
		if (StrokePattern() != null)
		{
			parseddata.yvf = StrokePattern().__n4ec9599fc203d176a301536c();
		}
		if (FillPattern() != null)
		{
			parseddata.yve = FillPattern().__n4ec9599fc203d176a301536c();
		}
		
		parseddata.yvg = FillColorSpace();
		parseddata.yvh = StrokeColorSpace();
		parseddata.yvk = StrokeAlpha();
		parseddata.yvj = FillAlpha();

		parseddata.yvi = BlendMode();
		parseddata.Smask(Smask());
		// The brush reference is assigned as is, so both states point to the same TextureBrush
		// object.
		parseddata.yvm = TilingBrush();

		return parseddata;
    }

    #endregion

    #region Methods

    public override void __n4e07408562bedb8b60ce05c1()
    {
        
        {
            // Nothing to do.
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// The first call asks ResourceFactory.ahvq for a clip path based on jhe() and caches it in
    /// yut; later calls return the cached object.
    /// </summary>
    public ClipPathData ClipPath()
    {
        if (yut == null)
        {
            yut = ResourceFactory.ahvq(jhe());
        }

        return yut;
    }

    public RenderingIntents RenderingIntent()
    {
        return yuu;
    }

    public void RenderingIntent(RenderingIntents A_0)
    {
        yuu = A_0;
    }

    public BlendModes BlendMode()
    {
        return yvi;
    }

    public void BlendMode(BlendModes A_0)
    {
        yvi = A_0;
    }

    public double LineWidth()
    {
        return yuv;
    }

    public void LineWidth(double A_0)
    {
        yuv = A_0;
    }

    public LineCap LineCap()
    {
        return yuw;
    }

    public void LineCap(LineCap A_0)
    {
        yuw = A_0;
    }

    public LineJoin LineJoin()
    {
        return yux;
    }

    public void LineJoin(LineJoin A_0)
    {
        yux = A_0;
    }

    /// <summary>
    /// The stored array itself is returned, so a caller that edits it changes this state.
    /// </summary>
    public float[] DashPattern()
    {
        return yuy;
    }

    public void DashPattern(float[] A_0)
    {
        yuy = A_0;
    }

    public float MiterLimit()
    {
        return yuz;
    }

    public void MiterLimit(float A_0)
    {
        yuz = A_0;
    }

    public float Flatness()
    {
        return yva;
    }

    public void Flatness(float A_0)
    {
        yva = A_0;
    }

    public bool Overprint()
    {
        return yvb;
    }

    public void Overprint(bool A_0)
    {
        yvb = A_0;
    }

    public float FillAlpha()
    {
        return yvj;
    }

    public void FillAlpha(float A_0)
    {
        yvj = A_0;
    }

    public float StrokeAlpha()
    {
        return yvk;
    }

    public void StrokeAlpha(float A_0)
    {
        yvk = A_0;
    }

    public FontResource Font()
    {
        if (yvc == null)
        {
            yvc = ResourceFactory.ahvp(jhe());
        }

        return yvc;
    }

    /// <summary>
    /// Passing null to the setter below makes the next read create a fresh soft mask through
    /// ResourceFactory.ahvr.
    /// </summary>
    public SoftMaskResource SoftMask()
    {
        if (yvd == null)
        {
            yvd = ResourceFactory.ahvr(jhe());
        }

        return yvd;
    }

    public void SoftMask(SoftMaskResource A_0)
    {
        yvd = A_0;
    }

    public PatternResource2 FillPattern()
    {
        return yve;
    }

    public void FillPattern(PatternResource2 A_0)
    {
        yve = A_0;
    }

    public PatternResource2 StrokePattern()
    {
        return yvf;
    }

    public void StrokePattern(PatternResource2 A_0)
    {
        yvf = A_0;
    }

    public IColorSpace FillColorSpace()
    {
        return yvg;
    }

    public void FillColorSpace(IColorSpace A_0)
    {
        yvg = A_0;
    }

    public IColorSpace StrokeColorSpace()
    {
        return yvh;
    }

    public void StrokeColorSpace(IColorSpace A_0)
    {
        yvh = A_0;
    }

    public SmaskData Smask()
    {
        return yvl;
    }

    public void Smask(SmaskData A_0)
    {
        yvl = A_0;
    }

    /// <summary>
    /// Stays null until the setter or Clone assigns a brush.
    /// </summary>
    public TextureBrush TilingBrush()
    {
        return yvm;
    }

    public void TilingBrush(TextureBrush A_0)
    {
        yvm = A_0;
    }

    #endregion
}
