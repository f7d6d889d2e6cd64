/*
 * Turns brush descriptions into System.Drawing brushes. CreateBrush checks for a
 * SimpleGradientSource first and otherwise picks a builder from the type value returned by rcq().
 * The gradient and texture builders share a pattern: they take a transform from rcu() through
 * TransformConverter.way and a wrap mode from rcw(), then add optional blend data. The texture
 * builder decodes image bytes and prepares ImageAttributes before it creates the brush.
 * RenderGradientToTexture builds a path gradient through CreateBrush, paints it into a bitmap and
 * returns the PNG bytes wrapped in a new ImageSource2.
 */
using System;
using System.IO;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing;

internal class BrushFactory
{
    private BrushFactory()
    {
    }

    /// <summary>
    /// The type test runs before the switch, so a SimpleGradientSource is handled whatever rcq()
    /// returns. Each case casts A_0 and assumes the value from rcq() matches its runtime type; a
    /// mismatch throws InvalidCastException.
    /// </summary>
    public static Brush CreateBrush(BrushBase2 A_0)
    {
        if (A_0 is SimpleGradientSource)
        {
            return CreateSimpleGradientBrush((SimpleGradientSource)A_0);
        }
        switch (A_0.rcq())
        {
            case PsBrushType.PathGradient:
                return CreatePathGradientBrush((PathGradientBrush2)A_0);

            case PsBrushType.LinearGradient:
                return CreateLinearGradientBrush((LinearGradientSource)A_0);

            case PsBrushType.Texture:
                return CreateTextureBrush((ImageSource2)A_0);

            case PsBrushType.Hatch:
                return CreateHatchBrush((HatchPatternBrush)A_0);

            case PsBrushType.Solid:
                return CreateSolidBrush((ColorSpaceInfo)A_0);

            default:
                // Any type value without a case ends here, with the message taken from
                // spr0.StaticResources.
                throw new InvalidOperationException(spr0.StaticResources);
        }
    }

    private static Brush CreatePathGradientBrush(PathGradientBrush2 A_0)
    {
        // The surface writes its outline into the builder, and asiv() then turns that outline into
        // the GraphicsPath for the brush.
        GraphicsPathBuilder spr = new GraphicsPathBuilder();
        A_0.GetSurface().__n454f63ac30c8322997ef025e(spr);
		Brush result;
        // result is assigned inside the block, so the brush is returned while the path is disposed
        // when the block ends.
        using (GraphicsPath shape = spr.asiv())
        {
            PathGradientBrush pathGradientBrush = new PathGradientBrush(shape);
            pathGradientBrush.CenterPoint = A_0.GetCenter();
            // CenterColor is set only when the focus stop passes the aaof check against null;
            // otherwise the brush keeps its default center color.
            if (ColorValue2.aaof(A_0.GetFocusStop(), null))
            {
                pathGradientBrush.CenterColor = A_0.GetFocusStop().aaog();
            }
            // On a freshly created brush, MultiplyTransform starts from the identity, so the
            // result equals the converted transform.
            pathGradientBrush.MultiplyTransform(TransformConverter.way(A_0.rcu()));
            pathGradientBrush.WrapMode = A_0.rcw();
            if (A_0.wbe() != null)
            {
                pathGradientBrush.InterpolationColors = CreateColorBlend(A_0, true);
            }
            ApplySurroundColors(A_0, pathGradientBrush);
            result = pathGradientBrush;
        }
        return result;
    }

    private static void ApplySurroundColors(PathGradientBrush2 A_0, PathGradientBrush A_1)
    {
        if (A_0.GetFocusStops() == null)
        {
            return;
        }
        // Colors are converted in stop order into an array of the same length. When there are no
        // focus stops, the early return leaves the brush's default surround color.
        System.Drawing.Color[] array = new System.Drawing.Color[A_0.GetFocusStops().Length];
        for (int i = 0; i < A_0.GetFocusStops().Length; i = unchecked(i + 1))
        {
            array[i] = A_0.GetFocusStops()[i].aaog();
        }
        A_1.SurroundColors = array;
    }

    private static Brush CreateLinearGradientBrush(LinearGradientSource A_0)
    {
        LinearGradientBrush textureBrush;
        PointF startPoint = A_0.aczl();
        // The end point is read only when the start point is non-empty. A start of (0,0) counts as
        // IsEmpty, so a gradient starting at the origin takes the rectangle-based branch.
        PointF endPoint = startPoint.IsEmpty ? PointF.Empty : A_0.aczm();
        if (!startPoint.IsEmpty && !endPoint.IsEmpty)
        {
            textureBrush = new LinearGradientBrush(A_0.aczl(), A_0.aczm(), A_0.aczj().aaog(), A_0.aczk().aaog());
        }
        else
        {
            // The angle is fixed at 0 degrees, and the last argument is the constructor's
            // isAngleScalable flag.
            textureBrush = new LinearGradientBrush(A_0.aczh(), A_0.aczj().aaog(), A_0.aczk().aaog(), 0f, A_0.aczn());
        }
        textureBrush.MultiplyTransform(TransformConverter.way(A_0.rcu()));
        textureBrush.WrapMode = A_0.rcw();
        if (A_0.wbi() != null)
        {
            textureBrush.Blend = CreateBlend(A_0);
        }
        if (A_0.wbe() != null)
        {
            textureBrush.InterpolationColors = CreateColorBlend(A_0, false);
        }
        return textureBrush;
    }


    /// <summary>
    /// The four values go straight to the constructor. No transform, wrap mode or blend is applied
    /// to this kind of brush.
    /// </summary>
    private static Brush CreateSimpleGradientBrush(SimpleGradientSource A_0)
    {
        LinearGradientBrush linearGradientBrush = new LinearGradientBrush(A_0.aoik(), A_0.aoij(), A_0.aoii(), A_0.aoih());
        return linearGradientBrush;
    }

    private static ColorBlend CreateColorBlend(BrushBase A_0, bool A_1)
    {
        // Builds two parallel arrays of equal length: stop i supplies Colors[i] from rdh() and
        // Positions[i] from rdi().
        Color[] array = new Color[A_0.wbe().Length];
        float[] array2 = new float[A_0.wbe().Length];
        for (int i = 0; i < A_0.wbe().Length; i = unchecked(i + 1))
        {
            array[i] = A_0.wbe()[i].rdh().aaog();
            array2[i] = A_0.wbe()[i].rdi();
        }
        ColorBlend colorBlend = new ColorBlend();
        colorBlend.Colors = array;
        colorBlend.Positions = array2;
        return colorBlend;
    }

    private static Blend CreateBlend(BrushBase A_0)
    {
        Blend blend = new Blend();
        // Factors and positions are passed as returned, with no length check here.
        blend.Factors = A_0.wbi();
        blend.Positions = A_0.wbg();
        return blend;
    }

    private static Brush CreateTextureBrush(ImageSource2 A_0)
    {
        // The remap table and color matrix go on the attributes before the image is decoded, and
        // the same attributes are used by the fallback path.
        ImageAttributes imageAttributes = new ImageAttributes();
        ApplyRemapTable(A_0, imageAttributes);
        ApplyColorMatrix(A_0, imageAttributes);
        Image image = Image.FromStream(new MemoryStream(A_0.rdb()));
        RectangleF rectangleF = GetSourceRectangle(A_0, image);
        TextureBrush textureBrush;
        try
        {
            textureBrush = new TextureBrush(image, rectangleF, imageAttributes);
        }
        catch (Exception)
        {
            // When the direct constructor throws, the image is redrawn into a new bitmap and the
            // brush is built from that copy.
            textureBrush = CreateTextureBrushFromCopy(image, rectangleF, imageAttributes);
        }
        textureBrush.Transform = TransformConverter.way(A_0.rcu());
        textureBrush.WrapMode = A_0.rcw();
        return textureBrush;
    }


	private static TextureBrush CreateTextureBrushFromCopy(Image A_0, RectangleF A_1, ImageAttributes A_2)
	{
		// The copy keeps the source's pixel size and resolution, so the source rectangle A_1
		// covers the same area in the copy.
		Bitmap bitmap = new Bitmap(A_0.Width, A_0.Height);
		bitmap.SetResolution(A_0.HorizontalResolution, A_0.VerticalResolution);
		using (Graphics graphics = Graphics.FromImage(bitmap))
		{
			graphics.DrawImage(A_0, 0, 0, A_0.Width, A_0.Height);
		}
		return new TextureBrush(bitmap, A_1, A_2);
	}


	private static void ApplyRemapTable(ImageSource2 A_0, ImageAttributes A_1)
    {
        if (A_0.rde() == null)
        {
            return;
        }
        // Entries are read in pairs: an even index gives the old color and the next index gives
        // its new color. Five entries make two maps, and the fifth entry is not used.
        ColorMap[] array = new ColorMap[A_0.rde().Length / 2];
        for (int i = 0; i < array.Length; i = unchecked(i + 1))
        {
            ColorMap colorMap = new ColorMap();
            colorMap.OldColor = A_0.rde()[i * 2].aaog();
            colorMap.NewColor = A_0.rde()[i * 2 + 1].aaog();
            array[i] = colorMap;
        }
        A_1.SetRemapTable(array);
    }

    private static void ApplyColorMatrix(ImageSource2 A_0, ImageAttributes A_1)
	{
		// float.MinValue marks that no value is set; any other value is applied.
		if (A_0.rdd() == float.MinValue)
		{
			return;
		}
	
		ColorMatrix colorMatrix = new ColorMatrix();
	
		FileFormat fileFormat = BitmapFactory.iqo(A_0.rdb());
		// For GIF data, the value scales diagonal entries 0 to 3, which are red, green, blue and
		// alpha. For other formats only the alpha entry changes, and the rest of the matrix stays
		// the identity.
		if (fileFormat == FileFormat.Gif)
		{
			for (int i = 0; i < 4; i++)
			{
				colorMatrix[i, i] = A_0.rdd();
			}
		}
		else
		{
			colorMatrix[3, 3] = A_0.rdd();
		}

		A_1.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
	}


	private static RectangleF GetSourceRectangle(ImageSource2 A_0, Image A_1)
    {
        // An empty rectangle falls back to the whole image in pixels. For example, a 64x32 image
        // gives (0,0,64,32).
        if (A_0.rdc() != RectangleF.Empty)
        {
            return A_0.rdc();
        }
        return new System.Drawing.RectangleF(0f, 0f, (float)A_1.Width, (float)A_1.Height);
    }

    private static Brush CreateHatchBrush(HatchPatternBrush A_0)
    {
        return new HatchBrush(A_0.Style, A_0.BackBrush.aaog(), A_0.ForeBrush.aaog());
    }

    private static Brush CreateSolidBrush(ColorSpaceInfo A_0)
    {
        return new SolidBrush(A_0.aahw().aaog());
    }

    public static ImageSource2 RenderGradientToTexture(PathGradientBrush2 A_0)
    {
        // The cast relies on CreateBrush returning a PathGradientBrush for this input. The finally
        // block disposes the brush even if rendering throws.
        PathGradientBrush brush = (PathGradientBrush)CreateBrush(A_0);
		ImageSource2 result;
		
        try
        {
            RectangleF vst = brush.Rectangle;

            using (Bitmap bitmap = new Bitmap(100, 100))
            {
                bitmap.SetResolution(96f, 96f);
                // spr maps the brush's bounding rectangle onto the 100x100 bitmap at 96 dpi, so
                // filling vst under this transform covers the whole bitmap.
                ElementGroup spr = ElementGroup.akoj(vst, new RectangleF(0f, 0f, (float)bitmap.Width, (float)bitmap.Height));
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.PageUnit = GraphicsUnit.Pixel;
                    graphics.Transform = TransformConverter.way(spr);
                    graphics.FillRectangle(brush, vst);
                }
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    bitmap.Save(memoryStream, ImageFormat.Png);
                    byte[] input = BitFlags.aawb(memoryStream);
                    ImageSource2 psTextureBrush = new ImageSource2(input);
                    // rcv receives spr.akok(), a value taken from the same mapping used for
                    // painting.
                    psTextureBrush.rcv(spr.akok());
                    result = psTextureBrush;
                }
            }
        }
        finally
        {
            if (brush != null)
            {
                brush.Dispose();
            }
        }
        return result;
    }
}
