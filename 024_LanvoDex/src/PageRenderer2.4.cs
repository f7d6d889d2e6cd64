/*
 * Turns layout bytes taken from the conversion context into a transformed page, falling back to a
 * solid brush when the layout yields no bytes. RenderPage runs the steps in a fixed order: clip,
 * then bounds from the image data (scaled by Zoom, cut to the margins) and padding, then an
 * optional rotation, then mirroring. The settings objects are created lazily on first access.
 * Clone copies Zoom, IsRotated and whichever of margins, padding and layout are set.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PageRenderer2 : ConverterBase, IConverter
{
	private LayoutSettings layout;

	private PaddingSettings padding;

	private ClipSettings clip;

	private MarginSettings margins;

	private uint zoom;

	private bool isRotated;

	public PageRenderer2()
	{
		margins = new MarginSettings();
	}

	public LayoutSettings Layout
	{
		get
		{
			if (layout == null)
			{
				layout = new LayoutSettings();
			}
			return layout;
		}
		set
		{
			layout = value;
		}
	}

	public uint Zoom
	{
		get
		{
			return zoom;
		}
		set
		{
			zoom = value;
		}
	}

	public bool IsRotated
	{
		get
		{
			return isRotated;
		}
		set
		{
			isRotated = value;
		}
	}

	public MarginSettings Margins
	{
		get
		{
			if (margins == null)
			{
				margins = new MarginSettings();
			}
			return margins;
		}
		set
		{
			margins = value;
		}
	}

	public PaddingSettings Padding
	{
		get
		{
			if (padding == null)
			{
				padding = new PaddingSettingsImpl();
			}
			return padding;
		}
		set
		{
			padding = value;
		}
	}

	internal ClipSettings Clip
	{
		get
		{
			if (clip == null)
			{
				clip = new ClipSettingsImpl();
			}
			return clip;
		}
		set
		{
			clip = value;
		}
	}

	public override IRenderAttribute RenderPage(ConversionContext context)
	{
		byte[] array = Layout.xso(context.agvy());
		// A null byte array ends rendering early, so no PageContent is built and no clip, bounds
		// or transforms are applied.
		if (array == null)
		{
			return new SolidBrush2(ColorValue.ycb);
		}
		PageContent page = new PageContent(array);
		Clip.__n5feceb66ffc86f38d952786c(page, context, Layout.xso());
		ApplyImageBounds(page, context, array);
		// Rotation is appended before mirroring, so swapping these two calls changes the order in
		// which the transforms stack.
		ApplyRotation(page, context);
		ApplyMirroring(page, context);
		return page;
	}

	public override void ApplyVisitor(Color2 visitor)
	{
	}

	public override ConverterBase Clone()
	{
		PageRenderer2 copy = new PageRenderer2();
		copy.Zoom = Zoom;
		copy.IsRotated = IsRotated;
		if (margins != null)
		{
			copy.Margins = margins.nfd();
		}
		if (padding != null)
		{
			copy.Padding = padding.__n5feceb66ffc86f38d952786c();
		}
		if (layout != null)
		{
			copy.Layout = layout.xsq();
		}
		return copy;
	}

	public override ColorValue GetResult(ConversionContext context)
	{
		return ColorValue.xwx;
	}

	internal RectangleF GetVisibleBounds(float width, float height)
	{
		// The rectangle sits at the origin. Intersecting it with the margin-adjusted copy keeps
		// the result inside the page. A 100×50 page can never yield bounds past 100×50. With no
		// overlap the result is empty.
		RectangleF rect = new RectangleF(0f, 0f, width, height);
		RectangleF rectangle = Margins.nfc(rect);
		return RectangleF.Intersect(rectangle, rect);
	}

	private void ApplyImageBounds(PageContent page, ConversionContext context, byte[] data)
	{
		PdfBox box = BitmapFactory.idm(data);
		box = ScaleBox(box);
		page.pur(GetVisibleBounds((float)box.ieu(), (float)box.iev()));
		Padding.__n5feceb66ffc86f38d952786c(page, context, box);
	}

	private PdfBox ScaleBox(PdfBox box)
	{
		// A zoom of 0 leaves the box unchanged. Any other value is passed as both of the last two
		// arguments.
		if (Zoom == 0)
		{
			return box;
		}
		return PdfBox.ifh(box.ieq(), box.ier(), box.ies(), box.iet(), (double)Zoom, (double)Zoom);
	}

	private void ApplyRotation(PageContent page, ConversionContext context)
	{
		if (!IsRotated)
		{
			return;
		}
		RectangleF rectangleF = context.agwc();
		// The centre uses only width and height, so it is measured from the origin and ignores the
		// rectangle's X and Y.
		PointF center = new PointF(rectangleF.Width / 2f, context.agwc().Height / 2f);
		ChartTransform transform = MatrixFactory.wbl(context, center);
		page.puj().ahbp(transform, MatrixOrder.Append);
	}

	private void ApplyMirroring(PageContent page, ConversionContext context)
	{
		// A negative factor flips content across the origin, so the width or height is added back.
		// With factor -1 and width 200, x=50 maps to -50+200=150. Positive factors get no offset.
		float offsetX = context.agwe() < 0.0 ? context.agwc().Width : 0f;
		float offsetY = context.agwf() < 0.0 ? context.agwc().Height : 0f;
		ChartTransform transform = new ChartTransform((float)context.agwe(), 0f, 0f, (float)context.agwf(), offsetX, offsetY);
		page.puj().ahbp(transform, MatrixOrder.Append);
	}
}
