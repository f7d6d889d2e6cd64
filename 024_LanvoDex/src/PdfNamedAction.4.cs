using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

class PdfBitmapImage : ImageSourceBase, IImageSource
{
	/// <summary>
	/// Initializes a new instance of the <see cref="PdfBitmapImage"/> class.
	/// </summary>
	/// <param name="imageData">The image data.</param>
	/// <exception cref="ArgumentNullException"><c>ArgumentNullException</c>.</exception>
	public PdfBitmapImage(PdfImageData imageData)
	{
		if (imageData == null)
		{
			throw (new ArgumentNullException("imageData"));
		}

		m_image = imageData;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfBitmapImage"/> class.
	/// </summary>
	/// <param name="stream">The stream.</param>
	/// <exception cref="ArgumentNullException"><c>ArgumentNullException</c>.</exception>
	public PdfBitmapImage(System.IO.Stream stream)
	{
		if (stream == null)
		{
			throw (new ArgumentNullException("stream"));
		}

		//  the image is converted to a bitmap with format bmp
		Bitmap bmp = LoadBitmap(stream);

		byte[] data;
		using (MemoryStream ms = new MemoryStream())
		{
			bmp.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
			data = ms.ToArray();
		}
		PdfImageData image = new PdfImageData(new PointF(0, 0), new SizeF(bmp.Width, bmp.Height), data);
		m_image = image;
	}

	public PdfBitmapImage(System.Drawing.Bitmap image)
		: this(image, null, false)
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PdfBitmapImage"/> class.
	/// </summary>
	/// <param name="image">The image.</param>
	/// <param name="colorspace">color space</param>
	/// <param name="lossless">if set to <c>true</c>, the image is stored as png; otherwise it is stored as png only when it has an alpha channel.</param>
	public PdfBitmapImage(System.Drawing.Bitmap image, IColorSpace colorspace, bool lossless)
		: base(image, colorspace, lossless)
	{
		byte[] data;
		if (lossless || (image.Flags & (int)ImageFlags.HasAlpha) > 0)
		{
			using (MemoryStream ms = new MemoryStream())
			{
				image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
				data = ms.ToArray();
			}
		}
		else
		{
			using (MemoryStream ms = new MemoryStream())
			{
				image.Save(ms, System.Drawing.Imaging.ImageFormat.Jpeg);
				data = ms.ToArray();
			}
		}
		PdfImageData tmpimage = new PdfImageData(new PointF(0, 0), new SizeF(Width, Height), data);
		m_image = tmpimage;
	}

	/// <summary>
	/// Loads the bitmap.
	/// </summary>
	/// <param name="stream">The stream.</param>
	/// <returns>The bitmap.</returns>
	public static Bitmap LoadBitmap(System.IO.Stream stream)
	{
		return new Bitmap(stream);
	}

	public override object Source
	{
		get
		{
			return m_image;
		}
	}
}

class RollOperation : StackOperationBase, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		object shiftValue = stack.Pop();
		object countValue = stack.Pop();
		int shift = shiftValue is int ? (int)shiftValue : (int)((double)shiftValue);
		int count = countValue is int ? (int)countValue : (int)((double)countValue);
		if (count < 0)
		{
			throw new System.ArgumentException("Invalid operand count.");
		}
		if (stack.Count < count)
		{
			throw new System.ArgumentException("Not enough operands on the stack.");
		}
		if (count == 0)
		{
			return;
		}
		shift %= count;
		object[] array = new object[count];
		for (int i = count - 1; i >= 0; i--)
		{
			array[i] = stack.Pop();
		}
		if (shift < 0)
		{
			for (int rotations = Math.Abs(shift); rotations > 0; rotations--)
			{
				object first = array[0];
				for (int j = 0; j < count - 1; j++)
				{
					array[j] = array[j + 1];
				}
				array[count - 1] = first;
			}
		}
		else
		{
			for (; shift > 0; shift--)
			{
				object last = array[count - 1];
				for (int j = count - 1; j >= 1; j--)
				{
					array[j] = array[j - 1];
				}
				array[0] = last;
			}
		}
		for (int k = 0; k < array.Length; k++)
		{
			stack.Push(array[k]);
		}
	}
}

class GreaterThanOperation : StackOperationBase, IStackOperation
{
	public override void Execute(Stack<object> stack)
	{
		double obj = ToDouble(stack.Pop());
		double arg = ToDouble(stack.Pop());
		stack.Push(arg > obj);
	}
}
