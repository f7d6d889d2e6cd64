/*
 * Holds a bitmap with its color space, dimensions and a loaded flag, and hands them out through
 * accessor methods, while subclasses supply Data. Width and height come from explicit arguments,
 * or from the bitmap itself in the constructor taking isLoaded. After Dispose, Render and
 * GetBitmap return null.
 */
using System;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal abstract class BitmapLayerBase : IPageRenderer
{
	/// <summary>
	/// Stays false unless the constructor taking isLoaded sets it.
	/// </summary>
	private bool loaded;

	protected int Height;

	protected int Width2;

	private Bitmap bitmap;

	private IColorSpace colorSpace;

	[System.Runtime.CompilerServices.SpecialName]
	public abstract object Data();

	public BitmapLayerBase()
	{
	}

	public BitmapLayerBase(Bitmap bitmap, IColorSpace colorSpace, int width, int height)
	{
		// Both bitmap-taking constructors reject a null bitmap, while the width/height constructor
		// leaves it null.
		if (bitmap == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("", 0));
		}
		this.bitmap = bitmap;
		this.colorSpace = colorSpace;
		Height = height;
		Width2 = width;
	}

	public BitmapLayerBase(Bitmap bitmap, IColorSpace colorSpace, bool isLoaded)
	{
		if (bitmap == null)
		{
			throw new ArgumentNullException(PdfNamedAction.b("圗怃故", 16));
		}
		this.bitmap = bitmap;
		this.colorSpace = colorSpace;
		Height = bitmap.Height;
		Width2 = bitmap.Width;
		loaded = isLoaded;
	}

	public BitmapLayerBase(int width, int height)
	{
		Width2 = width;
		Height = height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int PageCount()
	{
		// Returns the stored height.
		return Height;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int Width()
	{
		return Width2;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsLoaded()
	{
		return loaded;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Bitmap Render()
	{
		return bitmap;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public IColorSpace ColorSpace()
	{
		return colorSpace;
	}

	[System.Runtime.CompilerServices.SpecialName]
	protected Bitmap GetBitmap()
	{
		return bitmap;
	}

	public void Dispose()
	{
		// The null check turns a repeated Dispose into a no-op.
		if (bitmap != null)
		{
			bitmap.Dispose();
			bitmap = null;
		}
	}
}
