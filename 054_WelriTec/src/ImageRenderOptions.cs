/*
 * Holds the settings for rendering a page to an image, on top of ImageOptionsBase. Several public
 * methods are other names for base members: JpegQuality uses FrameCount, Page uses MaxPages,
 * Compression uses Quality and PageSetup returns Settings. The internal methods turn stored enum
 * choices into a System.Drawing pixel format and the renderer's ColorReduction, CompressionScheme
 * and DitherMode values, throwing ArgumentOutOfRangeException for any value they do not map.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

internal class ImageRenderOptions : ImageOptionsBase
{
	private Phase saveFormat;

	private BorderKind layout;

	private FillKind2 alignment;

	private WatermarkSettings watermark;

	private ColorValue background = ColorValue.White;

	/// <summary>
	/// Defaults to PixelFormatKind.Value5, which PixelFormat maps to Format32bppArgb.
	/// </summary>
	private PixelFormatKind pixelFormatOption = PixelFormatKind.Value5;

	private float horizontalResolution = 96f;

	private float verticalResolution = 96f;

	/// <summary>
	/// Defaults to TextKind.Value2, which Smoothing maps to CompressionScheme.Value5, not to the
	/// value with the same number.
	/// </summary>
	private TextKind imageQuality = TextKind.Value2;

	/// <summary>
	/// Both scale factors start at 0.5, and their setters allow 0 to 1 inclusive; RenderImage hands
	/// them to the image adjustment after drawing.
	/// </summary>
	private float scaleX = 0.5f;

	private float scaleY = 0.5f;

	private float zoom = 1f;

	private EmfType metafileType = EmfType.EmfPlusDual;

	private bool transparent = true;

	private bool useGraphics = true;

	public ImageRenderOptions(Phase saveFormat)
	{
		// The format is checked first, so an invalid Phase throws before the shared page setup is
		// changed.
		ApplySaveFormat(saveFormat);
		PageSetup().method_1(ViewKind2.Value2);
		method_9(true);
	}

	public Phase SaveFormat()
	{
		return saveFormat;
	}

	public void SetSaveFormat(Phase value)
	{
		ApplySaveFormat(value);
	}

	private void ApplySaveFormat(Phase value)
	{
		switch (value)
		{
		// Only Value0, Value1, Value2, Value3, Value5 and Value6 are stored; every other Phase
		// throws and leaves saveFormat unchanged.
		default:
			throw new ArgumentException("An invalid SaveFormat for this options type was chosen.");
		case Phase.Value0:
		case Phase.Value1:
		case Phase.Value2:
		case Phase.Value3:
		case Phase.Value5:
		case Phase.Value6:
			saveFormat = value;
			break;
		}
	}

	public int JpegQuality()
	{
		// JPEG quality has no field of its own here; it is kept in the base frameCount field.
		return FrameCount();
	}

	public void SetJpegQuality(int value)
	{
		SetFrameCount(value);
	}

	public int Page()
	{
		return MaxPages();
	}

	public void SetPage(int value)
	{
		SetMaxPages(value);
	}

	public Color BackgroundColor()
	{
		return background.ToColor();
	}

	public void SetBackgroundColor(Color color)
	{
		background = ColorValue.FromColor(color);
	}

	public PixelFormatKind PixelFormatOption()
	{
		return pixelFormatOption;
	}

	public void SetPixelFormatOption(PixelFormatKind value)
	{
		pixelFormatOption = value;
	}

	public float HorizontalResolution()
	{
		return horizontalResolution;
	}

	public void SetHorizontalResolution(float value)
	{
		if (value <= 0f)
		{
			throw new ArgumentOutOfRangeException("value");
		}
		horizontalResolution = value;
	}

	public float VerticalResolution()
	{
		return verticalResolution;
	}

	public void SetVerticalResolution(float value)
	{
		if (value <= 0f)
		{
			throw new ArgumentOutOfRangeException("value");
		}
		verticalResolution = value;
	}

	public void SetResolution(float value)
	{
		if (value <= 0f)
		{
			throw new ArgumentOutOfRangeException("value");
		}
		// Sets both axes at once: SetResolution(150) leaves HorizontalResolution and
		// VerticalResolution both at 150.
		verticalResolution = (horizontalResolution = value);
	}

	public int Compression()
	{
		return Quality();
	}

	public void SetCompression(int value)
	{
		SetQuality(value);
	}

	public TextKind ImageQuality()
	{
		return imageQuality;
	}

	public void SetImageQuality(TextKind value)
	{
		imageQuality = value;
	}

	public BorderKind Layout()
	{
		return layout;
	}

	public void SetLayout(BorderKind value)
	{
		layout = value;
	}

	public float ScaleX()
	{
		return scaleX;
	}

	public void SetScaleX(float value)
	{
		// Both bounds are inclusive, so 0 and 1 pass, while 1.01 throws and the old value stays.
		if (value < 0f || value > 1f)
		{
			throw new ArgumentOutOfRangeException("value");
		}
		scaleX = value;
	}

	public float ScaleY()
	{
		return scaleY;
	}

	public void SetScaleY(float value)
	{
		if (value < 0f || value > 1f)
		{
			throw new ArgumentOutOfRangeException("value");
		}
		scaleY = value;
	}

	public float Zoom()
	{
		return zoom;
	}

	public void SetZoom(float value)
	{
		if (value <= 0f)
		{
			throw new ArgumentOutOfRangeException("value");
		}
		zoom = value;
	}

	public PageSetupOptions PageSetup()
	{
		return Settings();
	}

	public FillKind2 Alignment()
	{
		return alignment;
	}

	public void SetAlignment(FillKind2 value)
	{
		alignment = value;
	}

	public WatermarkSettings Watermark()
	{
		return watermark;
	}

	public void SetWatermark(WatermarkSettings value)
	{
		watermark = value;
	}

	internal EmfType MetafileType()
	{
		return metafileType;
	}

	internal void SetMetafileType(EmfType value)
	{
		metafileType = value;
	}

	public bool UseGraphics()
	{
		return useGraphics;
	}

	public void SetUseGraphics(bool value)
	{
		useGraphics = value;
	}

	/// <summary>
	/// MemberwiseClone is shallow, so the clone shares the watermark object and the base's
	/// PageSetupOptions instance, and a change made to either through one copy shows in the other.
	/// </summary>
	public ImageRenderOptions Clone()
	{
		return (ImageRenderOptions)MemberwiseClone();
	}

	internal ColorValue Background()
	{
		return background;
	}

	internal ColorReduction Interpolation()
	{
		// Maps the stored BorderKind onto ColorReduction with matching numbers; any other value
		// throws when RenderImage builds the adjustment.
		return layout switch
		{
			BorderKind.Value0 => ColorReduction.Value0, 
			BorderKind.Value1 => ColorReduction.Value1, 
			BorderKind.Value2 => ColorReduction.Value2, 
			_ => throw new ArgumentOutOfRangeException(), 
		};
	}

	internal System.Drawing.Imaging.PixelFormat PixelFormat()
	{
		return pixelFormatOption switch
		{
			PixelFormatKind.Value0 => System.Drawing.Imaging.PixelFormat.Format16bppRgb555, 
			PixelFormatKind.Value1 => System.Drawing.Imaging.PixelFormat.Format16bppRgb565, 
			PixelFormatKind.Value2 => System.Drawing.Imaging.PixelFormat.Format16bppArgb1555, 
			PixelFormatKind.Value3 => System.Drawing.Imaging.PixelFormat.Format24bppRgb, 
			PixelFormatKind.Value4 => System.Drawing.Imaging.PixelFormat.Format32bppRgb, 
			PixelFormatKind.Value5 => System.Drawing.Imaging.PixelFormat.Format32bppArgb, 
			PixelFormatKind.Value6 => System.Drawing.Imaging.PixelFormat.Format32bppPArgb, 
			PixelFormatKind.Value7 => System.Drawing.Imaging.PixelFormat.Format48bppRgb, 
			PixelFormatKind.Value8 => System.Drawing.Imaging.PixelFormat.Format64bppArgb, 
			PixelFormatKind.Value9 => System.Drawing.Imaging.PixelFormat.Format64bppPArgb, 
			_ => throw new ArgumentOutOfRangeException(), 
		};
	}

	internal CompressionScheme Smoothing()
	{
		// The mapping is not in order: Value2 gives Value5 and Value3 gives Value3; WriteTo passes
		// the result to SaveTiff.
		return imageQuality switch
		{
			TextKind.Value0 => CompressionScheme.Value1, 
			TextKind.Value1 => CompressionScheme.Value2, 
			TextKind.Value2 => CompressionScheme.Value5, 
			TextKind.Value3 => CompressionScheme.Value3, 
			TextKind.Value4 => CompressionScheme.Value4, 
			_ => throw new ArgumentOutOfRangeException(), 
		};
	}

	internal DitherMode TextRendering()
	{
		return alignment switch
		{
			FillKind2.Value1 => DitherMode.Value1, 
			FillKind2.Value0 => DitherMode.Value0, 
			_ => throw new ArgumentOutOfRangeException(), 
		};
	}

	/// <summary>
	/// Starts true; RenderPage fills the whole canvas with Background only while this is true.
	/// </summary>
	internal bool Transparent()
	{
		return transparent;
	}

	internal void SetTransparent(bool value)
	{
		transparent = value;
	}
}
