/*
 * Combines up to three text effects (a primary style, a shadow layer and a glow layer) and passes
 * draw and measure calls on to them. Each setter builds a new configured effect object and stores
 * it in a field, so it replaces whatever that slot held before. DrawText paints the shadow and
 * glow first, shifted by ShadowOffset, and then the primary effect on top. MeasureText gets the
 * primary effect's size and, when the shadow is on, compares it with the shadow's size plus the
 * offset converted to pixels.
 */
using System.Drawing;
using System.Drawing.Imaging;

internal partial class TextEffectRenderer : IGraphicsCanvas
{
	/// <summary>
	/// Starts with no effects, effect drawing off and a blur radius of 2. GlowLayer, ShadowOffset,
	/// IsGlowEnabled and UsesOffsetShadow keep their default values of null, (0,0) and false.
	/// </summary>
	public TextEffectRenderer()
	{
		this.PrimaryEffect = null;
		this.ShadowLayer = null;
		this.MaskLayer = null;
		this.Canvas = null;
		this.EffectColor = Color.FromArgb(0, 0, 0);
		this.IsEffectEnabled = false;
		this.UsesBlur = false;
		this.BlurRadius = 2;
	}

	public void SetOutlineStyle(Color A_0, Color A_1, int A_2)
	{
		OutlinedTextStyle @object = new OutlinedTextStyle();
		@object.SetStyle(A_0, A_1, A_2);
		this.PrimaryEffect = @object;
	}

	public void SetOutlineStyle(Brush A_0, Color A_1, int A_2)
	{
		OutlinedTextStyle @object = new OutlinedTextStyle();
		@object.SetStyle(A_0, A_1, A_2);
		this.PrimaryEffect = @object;
	}

	/// <summary>
	/// Builds the primary effect and the glow layer from the same three arguments. The glow is
	/// drawn only by the Point overload of DrawText, and only after SetGlowEnabled(true).
	/// </summary>
	public void DrawLine(Color A_0, Color A_1, int A_2)
	{
		TextPainter @object = new TextPainter();
		@object.SetSolidPaint(A_0, A_1, A_2);
		this.PrimaryEffect = @object;
		TextPathRenderer object2 = new TextPathRenderer();
		object2.ApplyColorStyle(A_0, A_1, A_2);
		this.GlowLayer = object2;
	}

	public void DrawLineBrush(Brush A_0, Color A_1, int A_2)
	{
		TextPainter @object = new TextPainter();
		@object.SetBrushPaint(A_0, A_1, A_2);
		this.PrimaryEffect = @object;
		TextPathRenderer object2 = new TextPathRenderer();
		object2.ApplyBrushStyle(A_0, A_1, A_2);
		this.GlowLayer = object2;
	}

	public void SetOutlinedTextStyle(Color A_0, Color A_1, Color A_2, int A_3, int A_4)
	{
		OutlinedTextRenderer @object = new OutlinedTextRenderer();
		@object.Configure(A_0, A_1, A_2, A_3, A_4);
		this.PrimaryEffect = @object;
	}

	public void SetOutlinedTextStyle(Brush A_0, Color A_1, Color A_2, int A_3, int A_4)
	{
		OutlinedTextRenderer @object = new OutlinedTextRenderer();
		@object.Configure(A_0, A_1, A_2, A_3, A_4);
		this.PrimaryEffect = @object;
	}

	public void SetCanvas(Bitmap A_0)
	{
		this.Canvas = A_0;
	}

	public void CreateCanvas(Color A_0, int A_1, int A_2)
	{
		// A_1 is the width and A_2 the height; the new 32bpp ARGB bitmap is then filled entirely
		// with A_0.
		this.Canvas = new Bitmap(A_1, A_2, PixelFormat.Format32bppArgb);
		using (Graphics graphics = Graphics.FromImage(this.Canvas))
		using (SolidBrush solidBrush = new SolidBrush(A_0))
		{
			graphics.FillRectangle(solidBrush, 0, 0, this.Canvas.Width, this.Canvas.Height);
		}
	}

	/// <summary>
	/// Leaves IsEffectEnabled, ShadowOffset and EffectColor as they are; DrawText skips the shadow
	/// only because of its null check.
	/// </summary>
	public void ClearShadow()
	{
		this.MaskLayer = null;
		this.ShadowLayer = null;
	}

	public void SetClip(bool A_0)
	{
		this.IsEffectEnabled = A_0;
	}

	public void SetGlowEnabled(bool A_0)
	{
		this.IsGlowEnabled = A_0;
	}

	public void SetShadow(Color A_0, int A_1, Point A_2)
	{
		TextPainter @object = new TextPainter();
		// The shadow painter gets a fully transparent first color, with the shadow color and A_1
		// as the second color and width.
		@object.SetSolidPaint(Color.FromArgb(0, 0, 0, 0), A_0, A_1);
		this.EffectColor = A_0;
		TextPainter object2 = new TextPainter();
		object2.SetSolidPaint(Color.FromArgb(255, 255, 255), Color.FromArgb(0, 0, 0, 0), 0);
		this.MaskLayer = object2;
		this.ShadowOffset = A_2;
		this.ShadowLayer = @object;
		this.UsesBlur = false;
	}

	public void SetBlurShadow(Color A_0, int A_1, Point A_2)
	{
		TextPathPainter @object = new TextPathPainter();
		@object.SetStyle(Color.FromArgb(0, 0, 0, 0), A_0, A_1, true);
		this.EffectColor = A_0;
		TextPathPainter object2 = new TextPathPainter();
		// The mask's alpha follows the shadow color's alpha, so a shadow color with alpha 128
		// gives a mask color of (128,255,255,255).
		object2.SetStyle(Color.FromArgb(A_0.A, 255, 255, 255), Color.FromArgb(0, 0, 0, 0), 0, true);
		this.MaskLayer = object2;
		this.ShadowOffset = A_2;
		this.ShadowLayer = @object;
		this.UsesBlur = true;
		this.UsesOffsetShadow = false;
		this.BlurRadius = A_1;
	}

	public void SetOffsetShadow(Color A_0, int A_1, Point A_2)
	{
		ShadowedTextRenderer @object = new ShadowedTextRenderer();
		// The offset goes into both renderers' Configure calls and also into ShadowOffset, which
		// DrawText adds to the drawing position.
		@object.Configure(Color.FromArgb(0, 0, 0, 0), A_0, A_1, A_2.X, A_2.Y);
		this.EffectColor = A_0;
		ShadowedTextRenderer object2 = new ShadowedTextRenderer();
		object2.Configure(Color.FromArgb(A_0.A, 255, 255, 255), Color.FromArgb(0, 0, 0, 0), 0, A_2.X, A_2.Y);
		this.MaskLayer = object2;
		this.ShadowOffset = A_2;
		this.ShadowLayer = @object;
		this.UsesOffsetShadow = true;
		this.UsesBlur = false;
		this.BlurRadius = A_1;
	}

	public bool DrawText(Canvas A_0, FontFamily A_1, FontStyle A_2, int A_3, string A_4, Point A_5, StringFormat A_6)
	{
		// The shadow is drawn before the primary effect so the primary text ends up on top.
		if (this.IsEffectEnabled && this.ShadowLayer != null)
		{
			this.ShadowLayer.DrawText(A_0, A_1, A_2, A_3, A_4, new Point(A_5.X + this.ShadowOffset.X, A_5.Y + this.ShadowOffset.Y), A_6);
		}
		if (this.IsGlowEnabled && this.GlowLayer != null)
		{
			this.GlowLayer.DrawText(A_0, A_1, A_2, A_3, A_4, new Point(A_5.X + this.ShadowOffset.X, A_5.Y + this.ShadowOffset.Y), A_6);
		}
		// Returns false only when there is no primary effect; the results of the shadow and glow
		// calls are ignored.
		if (this.PrimaryEffect == null)
		{
			return false;
		}
		return this.PrimaryEffect.DrawText(A_0, A_1, A_2, A_3, A_4, A_5, A_6);
	}

	/// <summary>
	/// Unlike the Point overload, this one draws no glow layer. The shadow rectangle is moved by
	/// the offset and keeps its size.
	/// </summary>
	public bool DrawText(Canvas A_0, FontFamily A_1, FontStyle A_2, int A_3, string A_4, Rectangle A_5, StringFormat A_6)
	{
		if (this.IsEffectEnabled && this.ShadowLayer != null)
		{
			this.ShadowLayer.DrawText(A_0, A_1, A_2, A_3, A_4, new Rectangle(A_5.X + this.ShadowOffset.X, A_5.Y + this.ShadowOffset.Y, A_5.Width, A_5.Height), A_6);
		}
		if (this.PrimaryEffect == null)
		{
			return false;
		}
		return this.PrimaryEffect.DrawText(A_0, A_1, A_2, A_3, A_4, A_5, A_6);
	}

	/// <summary>
	/// PrimaryEffect must be set, because it is called without a null check.
	/// </summary>
	public bool MeasureText(Canvas A_0, FontFamily A_1, FontStyle A_2, int A_3, string A_4, Point A_5, StringFormat A_6, ref float A_7, ref float A_8)
	{
		float num = 0f;
		float num2 = 0f;
		bool flag = this.PrimaryEffect.MeasureText(A_0, A_1, A_2, A_3, A_4, A_5, A_6, ref num, ref num2);
		if (!flag)
		{
			return false;
		}
		float num3 = 0f;
		float num4 = 0f;
		if (this.IsEffectEnabled && this.ShadowLayer != null)
		{
			flag = this.ShadowLayer.MeasureText(A_0, A_1, A_2, A_3, A_4, A_5, A_6, ref num3, ref num4);
			if (!flag)
			{
				return false;
			}
			float num5 = 0f;
			float num6 = 0f;
			// If converting the offset fails, the shadow's size is used without the offset.
			if (TextPathMetrics.ConvertToPixels(A_0, this.ShadowOffset.X, this.ShadowOffset.Y, ref num5, ref num6))
			{
				num3 += num5;
				num4 += num6;
			}
		}
		// The winning pair is taken whole. For example, primary 100x20 against shadow-plus-offset
		// 103x18: since 20 > 18, the result is 100x20.
		if (num > num3 || num2 > num4)
		{
			A_7 = num;
			A_8 = num2;
		}
		else
		{
			A_7 = num3;
			A_8 = num4;
		}
		return true;
	}

	/// <summary>
	/// Same steps as the Point overload, but with a layout rectangle.
	/// </summary>
	public bool MeasureText(Canvas A_0, FontFamily A_1, FontStyle A_2, int A_3, string A_4, Rectangle A_5, StringFormat A_6, ref float A_7, ref float A_8)
	{
		float num = 0f;
		float num2 = 0f;
		bool flag = this.PrimaryEffect.MeasureText(A_0, A_1, A_2, A_3, A_4, A_5, A_6, ref num, ref num2);
		if (!flag)
		{
			return false;
		}
		float num3 = 0f;
		float num4 = 0f;
		if (this.IsEffectEnabled && this.ShadowLayer != null)
		{
			flag = this.ShadowLayer.MeasureText(A_0, A_1, A_2, A_3, A_4, A_5, A_6, ref num3, ref num4);
			if (!flag)
			{
				return false;
			}
			float num5 = 0f;
			float num6 = 0f;
			if (TextPathMetrics.ConvertToPixels(A_0, this.ShadowOffset.X, this.ShadowOffset.Y, ref num5, ref num6))
			{
				num3 += num5;
				num4 += num6;
			}
		}
		if (num > num3 || num2 > num4)
		{
			A_7 = num;
			A_8 = num2;
		}
		else
		{
			A_7 = num3;
			A_8 = num4;
		}
		return true;
	}

	protected TextEffectBase PrimaryEffect;

	/// <summary>
	/// Drawn and measured only while IsEffectEnabled is true.
	/// </summary>
	protected TextEffectBase ShadowLayer;

	protected TextEffectBase MaskLayer;

	/// <summary>
	/// Set only by DrawLine and DrawLineBrush.
	/// </summary>
	protected TextEffectBase GlowLayer;

	/// <summary>
	/// Added to the position of both the shadow and the glow layer.
	/// </summary>
	protected Point ShadowOffset;

	protected Color EffectColor;

	protected Bitmap Canvas;

	/// <summary>
	/// Set by SetClip; it gates the shadow in both DrawText and MeasureText.
	/// </summary>
	protected bool IsEffectEnabled;

	protected bool UsesBlur;

	protected bool IsGlowEnabled;

	/// <summary>
	/// Holds A_1 from SetBlurShadow or SetOffsetShadow; SetShadow leaves it unchanged.
	/// </summary>
	protected int BlurRadius;

	protected bool UsesOffsetShadow;
}
