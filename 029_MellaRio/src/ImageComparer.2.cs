    /// <summary>
    /// Decides whether two images are the same: first by exact byte equality of their encoded data,
    /// then by decoding both with System.Drawing and comparing every pixel channel by channel
    /// within the tolerance field. CompareFiles opens two files as streams and passes them to
    /// CompareStreams, which tries StreamBytesEqual and falls back to ImagesMatch, which decodes
    /// the streams and calls BitmapsMatch. HighlightDifferences and ToGrayscale build new bitmaps
    /// for showing a comparison, using the same tolerance through ColorsMatch. With the
    /// parameterless constructor the tolerance stays 0, so only identical channel values match.
    /// </summary>
    internal class ImageComparer
    {
    	private int tolerance;
    
    	public ImageComparer(int tolerance)
    	{
    		this.tolerance = tolerance;
    	}
    
    	public ImageComparer()
    	{
    	}
    
    	public bool CompareFiles(string path1, string path2)
    	{
    		// Both streams stay open while CompareStreams runs and are closed only after it
    		// returns.
    		System.IO.Stream stream = System.IO.File.OpenRead(path1);
    		System.IO.Stream stream2 = System.IO.File.OpenRead(path2);
    		bool result = CompareStreams(stream, stream2);
    		stream.Close();
    		stream2.Close();
    		return result;
    	}
    
    	public bool CompareStreams(System.IO.Stream stream1, System.IO.Stream stream2)
    	{
    		// Identical bytes prove identical images without decoding, so the pixel comparison
    		// runs only when the raw data differs.
    		if (StreamBytesEqual(stream1, stream2))
    		{
    			return true;
    		}
    		if (ImagesMatch(stream1, stream2))
    		{
    			return true;
    		}
    		return false;
    	}
    
    	private bool StreamBytesEqual(System.IO.Stream stream1, System.IO.Stream stream2)
    	{
    		// Different lengths skip reading the streams at all.
    		if (stream1.Length != stream2.Length)
    		{
    			return false;
    		}
    		byte[] a = ReadAllBytes(stream1);
    		byte[] b = ReadAllBytes(stream2);
    		return BytesEqual(a, b);
    	}
    
    	private byte[] ReadAllBytes(System.IO.Stream stream)
    	{
    		// The buffer is sized from the stream length and filled from the stream's current
    		// position.
    		byte[] array = new byte[stream.Length];
    		stream.Read(array, 0, (int)stream.Length);
    		return array;
    	}
    
    	private bool ImagesMatch(System.IO.Stream stream1, System.IO.Stream stream2)
    	{
    		System.Drawing.Bitmap bitmap = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(stream1);
    		System.Drawing.Bitmap bitmap2 = (System.Drawing.Bitmap)System.Drawing.Image.FromStream(stream2);
    		return BitmapsMatch(bitmap, bitmap2);
    	}
    
    	public bool BitmapsMatch(System.Drawing.Bitmap expected, System.Drawing.Bitmap actual)
    	{
    		bool result = true;
    		// A size mismatch sets result to false, and the outer loop's result test then skips
    		// the pixel scan entirely.
    		if (expected.Size != actual.Size)
    		{
    			result = false;
    		}
    		for (int i = 0; result && i < expected.Width; i++)
    		{
    			for (int j = 0; j < expected.Height; j++)
    			{
    				System.Drawing.Color pixel = expected.GetPixel(i, j);
    				System.Drawing.Color pixel2 = actual.GetPixel(i, j);
    				if (ColorsMatch(pixel, pixel2, tolerance))
    				{
    					continue;
    				}
    				result = false;
    				// Break leaves the column, and the outer condition, now false, stops the scan
    				// at the first mismatching pixel.
    				break;
    			}
    		}
    		// Both input bitmaps are disposed here, so callers must not use them after this method
    		// returns.
    		if (expected != null)
    		{
    			expected.Dispose();
    		}
    		if (actual != null)
    		{
    			actual.Dispose();
    		}
    		return result;
    	}
    
    	internal System.Drawing.Bitmap ToGrayscale(System.Drawing.Bitmap expected, System.Drawing.Bitmap actual)
    	{
    		if (expected.Size != actual.Size)
    		{
    			// Bitmaps of different sizes give null rather than a bitmap.
    			return null;
    		}
    		System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(actual.Width, actual.Height);
    		bitmap.SetResolution(actual.HorizontalResolution, actual.VerticalResolution);
    		System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
    		// The actual image is drawn first as the background, and expected is then blended over
    		// it.
    		graphics.DrawImage(actual, 0, 0);
    		graphics.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
    		System.Drawing.Imaging.ImageAttributes imageAttributes = new System.Drawing.Imaging.ImageAttributes();
    		// The matrix keeps red, green and blue, halves alpha and adds 0.2 to each colour
    		// channel, so an opaque expected pixel (100,100,100) is drawn over actual as about
    		// (151,151,151) at half opacity.
    		float[][] array = new float[5][]
    		{
    			new float[5] { 1f, 0f, 0f, 0f, 0f },
    			new float[5] { 0f, 1f, 0f, 0f, 0f },
    			new float[5] { 0f, 0f, 1f, 0f, 0f },
    			new float[5] { 0f, 0f, 0f, 0.5f, 0f },
    			new float[5] { 0.2f, 0.2f, 0.2f, 0f, 1f }
    		};
    		System.Drawing.Imaging.ColorMatrix newColorMatrix = new System.Drawing.Imaging.ColorMatrix(array);
    		imageAttributes.SetColorMatrix(newColorMatrix, System.Drawing.Imaging.ColorMatrixFlag.Default, System.Drawing.Imaging.ColorAdjustType.Bitmap);
    		graphics.DrawImage(expected, new System.Drawing.Rectangle(0, 0, expected.Width, expected.Height), 0, 0, expected.Width, expected.Height, System.Drawing.GraphicsUnit.Pixel, imageAttributes);
    		if (graphics != null)
    		{
    			graphics.Dispose();
    		}
    		return bitmap;
    	}
    
    	internal System.Drawing.Bitmap HighlightDifferences(System.Drawing.Bitmap expected, System.Drawing.Bitmap actual)
    	{
    		if (expected.Size == actual.Size)
    		{
    			// Pixels that are never set stay at the new bitmap's initial colour, so only
    			// differing pixels become visible.
    			System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(actual.Width, actual.Height);
    			bitmap.SetResolution(actual.HorizontalResolution, actual.VerticalResolution);
    			for (int i = 0; i < expected.Width; i++)
    			{
    				for (int j = 0; j < expected.Height; j++)
    				{
    					System.Drawing.Color pixel = expected.GetPixel(i, j);
    					System.Drawing.Color pixel2 = actual.GetPixel(i, j);
    					// The same per-channel tolerance as BitmapsMatch decides which pixels are
    					// marked red.
    					if (!ColorsMatch(pixel, pixel2, tolerance))
    					{
    						bitmap.SetPixel(i, j, System.Drawing.Color.Red);
    					}
    				}
    			}
    			return bitmap;
    		}
    		// When sizes differ, a fixed 480 by 288 bitmap holding both sizes as text is returned
    		// instead of a pixel map.
    		System.Drawing.Bitmap bitmap2 = new System.Drawing.Bitmap(480, 288);
    		System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap2);
    		try
    		{
    			string text = "Expected Bitmap Size" + expected.Size.ToString() + "Actual Bitmap Size" + actual.Size.ToString();
    			System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, bitmap2.Width, bitmap2.Height);
    			int num = 15;
    			System.Drawing.Font font = GeometryHelper2.CreateFont("Courier New", num, System.Drawing.FontStyle.Regular);
    			System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.Red);
    			// Text wraps at 80 percent of the width, 384 pixels here.
    			System.Drawing.SizeF sizeF = graphics.MeasureString(text, font, (int)((float)rect.Width * 0.8f));
    			// The measured text is centred: a block 300 pixels wide gives x = (480 - 300) / 2
    			// = 90.
    			float x = (float)rect.Left + ((float)rect.Width - sizeF.Width) / 2f;
    			float y = (float)rect.Top + ((float)rect.Height - sizeF.Height) / 2f;
    			System.Drawing.RectangleF layoutRectangle = new System.Drawing.RectangleF(x, y, sizeF.Width, sizeF.Height);
    			graphics.DrawString(text, font, brush, layoutRectangle);
    			return bitmap2;
    		}
    		finally
    		{
    			if (graphics != null)
    			{
    				graphics.Dispose();
    			}
    		}
    	}
    
    	private bool ColorsMatch(System.Drawing.Color color1, System.Drawing.Color color2, int maxDifference)
    	{
    		// Each of alpha, red, green and blue must be within maxDifference on its own; with
    		// tolerance 5, red 100 against 104 passes but against 106 fails.
    		if (!WithinTolerance((int)color1.A, (int)color2.A, maxDifference))
    		{
    			return false;
    		}
    		if (!WithinTolerance((int)color1.R, (int)color2.R, maxDifference))
    		{
    			return false;
    		}
    		if (!WithinTolerance((int)color1.G, (int)color2.G, maxDifference))
    		{
    			return false;
    		}
    		if (!WithinTolerance((int)color1.B, (int)color2.B, maxDifference))
    		{
    			return false;
    		}
    		return true;
    	}
    
    	private bool WithinTolerance(int value1, int value2, int maxDifference)
    	{
    		// A negative maxDifference makes every comparison false, since the absolute difference
    		// is never below zero.
    		return System.Math.Abs(value1 - value2) <= maxDifference;
    	}
    
    	private bool BytesEqual(byte[] bytes1, byte[] bytes2)
    	{
    		// Arrays of different lengths are unequal before any element is compared.
    		if (bytes1.Length != bytes2.Length)
    		{
    			return false;
    		}
    		for (int i = 0; i < bytes1.Length; i++)
    		{
    			if (bytes1[i] != bytes2[i])
    			{
    				return false;
    			}
    		}
    		return true;
    	}
    }
