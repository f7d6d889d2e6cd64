/*
 * Turns a ShapeBase into render data, sizes and saved images. The constructor builds the render
 * data from a ShapeContext, and SetSource then adds a shift that moves the source bounds' top-left
 * corner to the origin. Sizes come from those bounds, and the pixel and render measurements are
 * handed to helper classes. Save writes the render data to a stream, and it adds a 32 by 32
 * placeholder when the size is empty.
 */
using System;
using WelriTec.Fields.Shape;

internal class ShapeRenderer
{
	private IShapeSource shapeSource;

	private readonly spr䟎 renderData;

	private spr䟚 placeholderShape;

	public ShapeRenderer(ShapeBase shape)
	{
		if (shape == null)
		{
			throw new ArgumentNullException("shape");
		}
		ShapeContext context = new ShapeContext(shape);
		// The render data must exist before SetSource, since SetSource adds the origin shift to
		// it.
		renderData = ShapeRenderer2.RenderShape(context, null);
		SetSource(context);
	}

	public System.Drawing.SizeF GetSize()
	{
		return shapeSource.imethod_0().Size;
	}

	public System.Drawing.Size GetPixelSize(float dpiX, float dpiY)
	{
		return spr㽻.ᜀ(GetSize(), dpiX, dpiY);
	}

	public System.Drawing.SizeF GetRenderSize(System.Drawing.Graphics graphics, float value1, float value2, float value3)
	{
		GraphicsMeasurer measurer = new GraphicsMeasurer();
		return measurer.method_3(renderData, GetSize(), graphics, value1, value2, value3);
	}

	public float GetRenderScale(System.Drawing.Graphics graphics, float value1, float value2, float value3, float value4)
	{
		GraphicsMeasurer measurer = new GraphicsMeasurer();
		return measurer.method_4(renderData, GetSize(), graphics, value1, value2, value3, value4);
	}

	public void Save(string fileName)
	{
		spr㾒.ᜂ(fileName, "fileName");
		// File.Create replaces any existing file, and the using block disposes the stream after
		// the image is written.
		using (System.IO.Stream stream = System.IO.File.Create(fileName))
		{
			Save(stream);
		}
	}

	public void Save(System.IO.Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		StreamWriterOptions options = new StreamWriterOptions();
		System.Drawing.SizeF size = GetSize();
		// The placeholder branch runs only when the size is empty and either a placeholder already
		// exists or renderData.ᜏ() is zero. The placeholder is created and added once, then reused
		// on later saves.
		if (size == System.Drawing.SizeF.Empty && (placeholderShape != null || renderData.ᜏ() == 0))
		{
			if (placeholderShape == null)
			{
				placeholderShape = new spr䟚(new System.Drawing.PointF(0f, 0f), new System.Drawing.SizeF(32f, 32f), spr㾒.ᜂ());
				renderData.ᜀ(placeholderShape);
			}
			size = placeholderShape.ᜄ();
		}
		ShapeImageWriter.smethod_0(renderData, size, stream, sprノ.const_2, options);
	}

	private void SetSource(IShapeSource source)
	{
		shapeSource = source;
		// This passes the negated Left and Top of the source bounds. For example, bounds with Left
		// 10 and Top 20 give offsets -10 and -20.
		renderData.ᜀ(new spr䎮(1f, 0f, 0f, 1f, -shapeSource.imethod_0().Left, -shapeSource.imethod_0().Top));
	}
}
