/// <summary>
/// Produces a blur effect by drawing a shape's layout node through an EffectRenderer into PNG bytes
/// and putting the result back as one image node centred on the shape. The nested-position
/// accessors at the end pass their values straight to the same renderer.
/// </summary>
internal class BlurEffect : ShapeEffectBase, DmlEffect
{
	private EffectRenderer renderer;

	/// <summary>
	/// Uses EMU as the default unit.
	/// </summary>
	internal BlurEffect(ActionContext A_0)
		: this(A_0, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu)
	{
	}

	internal BlurEffect(ActionContext A_0, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits A_1)
		: base(A_0, A_1)
	{
		renderer = new EffectRenderer(A_0.__ne7f6c011776e8db7cd330b54());
		renderer.aqjj(false);
	}

	public override LayoutNode ApplyEffect(LayoutNode A_0)
	{
		// When the effect type is None, the node passes through unchanged and nothing is drawn.
		if (lxh.__n7902699be42c8a8e46fbbb45().__nd4735e3a265e16eee03f5971() == LanvoDex.General.Paper.Enums.ShapeEffectType.None)
		{
			return A_0;
		}
		return RenderBlurred(A_0);
	}

	private LayoutNode RenderBlurred(LayoutNode A_0)
	{
		System.Drawing.RectangleF rectangleF = lxl().__nf5ca38f748a1d6eaf726b8a4(A_0);
		// The shape is drawn only if neither its width nor its height passes AngleMath.ajrg;
		// otherwise the input node comes back unchanged.
		if (!AngleMath.ajrg(rectangleF.Width) && !AngleMath.ajrg(rectangleF.Height))
		{
			byte[] array;
			using (BitWriter2 writer = new BitWriter2(__n9400f1b21cb527d7fa3d3eab(A_0)))
			{
				PngImageStream a_ = new PngImageStream(writer);
				renderer.__n6b86b273ff34fce19d6b804e(a_, LanvoDex.General.Paper.Base.FileFormat.Png, null);
				// The PNG bytes are read after the writer has been disposed.
				array = a_.wrs();
			}
			DpiRect dpiRect = ImageFormatDetector.ReadImageInfoFromBytes(array);
			// Image size in inches from the PNG header, divided by lxk() to give layout units.
			System.Drawing.SizeF size = new System.Drawing.SizeF((float)dpiRect.WidthInches() / lxk(), (float)dpiRect.HeightInches() / lxk());
			// Centres the larger blurred image on the original bounds: a 100-wide shape at x 0
			// with a 120-wide image gets x = -10.
			float x = rectangleF.X - (size.Width - rectangleF.Width) / 2f;
			float y = rectangleF.Y - (size.Height - rectangleF.Height) / 2f;
			// The returned node holds only the image; the vector content of the input node is not
			// kept.
			LayoutNode layoutNode = new LayoutNode();
			layoutNode.__n454f63ac30c8322997ef025e(new ImageElement2(new System.Drawing.PointF(x, y), size, array));
			return layoutNode;
		}
		return A_0;
	}

	public override bool SupportsRasterization()
	{
		return true;
	}

	public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType GetEffectType()
	{
		return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.Blur;
	}

	internal bool IsEnabled()
	{
		return renderer.__nc2356069e9d1e79ca9243781();
	}

	internal void SetEnabled(bool A_0)
	{
		renderer.__nc2356069e9d1e79ca9243781(A_0);
	}

	internal double GetOpacity()
	{
		return renderer.aqji();
	}

	internal void SetOpacity(double A_0)
	{
		renderer.__nc2356069e9d1e79ca9243781(A_0);
	}

	internal ColorValue GetOffset()
	{
		return renderer.aqjk();
	}

	internal void SetOffset(ColorValue A_0)
	{
		renderer.__nc2356069e9d1e79ca9243781(A_0);
	}
}
