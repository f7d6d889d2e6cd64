/*
 * Fills a bitmap with one fixed color whose alpha carries a lighting level. Render reads the
 * spectrum source's color and scales it so its largest channel becomes 255. It then takes one of
 * three paths, chosen by a boolean query on the source and by its type, to compute a per-pixel
 * level from a dot product. That level is raised to exponent, scaled by intensity and clamped to
 * 0–255. WritePixels copies the packed array back into the same bitmap.
 */
using System;
using System.Drawing;

class SpectralRenderer
{
	private const float Rounding = 0.5f;

	private Bitmap sourceImage;

	private double stepX;

	private double stepY;

	private double intensity;

	private double exponent;

	private SpectrumSource source;

	private Rectangle bounds;

	private bool linearColor;

	public SpectralRenderer(Bitmap image, Rectangle bounds, double intensity, double exponent, SpectrumSource source, double stepX, double stepY, bool linearColor)
	{
		sourceImage = image;
		this.bounds = bounds;
		this.stepX = stepX;
		this.intensity = intensity;
		this.exponent = exponent;
		this.source = source;
		this.stepY = stepY;
		this.linearColor = linearColor;
	}

	public void Render(Bitmap image)
	{
		float[] color = source.__n4ec9599fc203d176a301536c(linearColor);
		int width = image.Width;
		int height = image.Height;
		double xStep = stepX;
		double yStep = stepY;
		int originX = 0;
		int originY = 0;
		int[] pixels = new int[width * height];
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				pixels[y * width + x] = PixelPacker.lgd(image.GetPixel(x, y));
			}
		}
		// The origins are 0, so startX and startY are 0, and stride is 0 because width comes from
		// the same image; offset therefore runs through the array with no gap between rows.
		int offset = 0;
		int stride = image.Width - width;
		double startX = xStep * originX;
		double startY = yStep * originY;
		// Example: color (0.5, 0.25, 0.1) gives maximum 0.5 and factor 510, so the channels round
		// to 255, 128 and 51 and rgb becomes 0xFF8033.
		double maxComponent = (color[0] > color[1]) ? color[0] : color[1];
		maxComponent = (maxComponent > color[2]) ? maxComponent : color[2];
		double factor = 255.0 / maxComponent;
		int rgb = (int)(color[0] * factor + 0.5);
		int component = (int)(color[1] * factor + 0.5);
		rgb = (rgb << 8) | component;
		component = (int)(color[2] * factor + 0.5);
		rgb = (rgb << 8) | component;
		// From here maxComponent is the level multiplier: with maximum 0.5 and intensity 1 it is
		// 127.5, so a term of 1 yields level 128.
		maxComponent *= 255.0 * intensity;
		float[][][] normals = new float[height][][];
		for (int row = 0; row < height; row++)
		{
			normals[row] = new float[width][];
			for (int col = 0; col < width; col++)
			{
				normals[row][col] = new float[3];
			}
		}
		if (source.__nd4735e3a265e16eee03f5971())
		{
			if (source is RgbSpectrumSource)
			{
				RgbSpectrumSource rgbSource = (RgbSpectrumSource)source;
				float[][] lights = new float[width][];
				for (int row = 0; row < height; row++)
				{
					float[][] normalRow = normals[row];
					// Each call handles one row, starting at startX and stepping xStep per column,
					// with startY + row * yStep as the row coordinate.
					rgbSource.__nd4735e3a265e16eee03f5971((float)startX, (float)(startY + row * yStep), (float)xStep, width, normalRow, lights);
					for (int col = 0; col < width; col++)
					{
						float[] normal = normalRow[col];
						float[] light = lights[col];
						double value = light[3];
						int level;
						// When the fourth light component is exactly zero the pixel gets level 0
						// and no length or power is computed; otherwise that component scales the
						// result.
						if (value != 0.0)
						{
							// Adding 1 to z changes the stored vector before its length is taken;
							// the dot product is divided by that length and then raised to
							// exponent.
							light[2]++;
							float length = light[0] * light[0] + light[1] * light[1] + light[2] * light[2];
							length = (float)Math.Sqrt(Convert.ToDouble(length));
							double dot = normal[0] * light[0] + normal[1] * light[1] + normal[2] * light[2];
							value *= Math.Pow(dot / length, exponent);
							level = (int)(maxComponent * value + 0.5);
							if (level < 0)
							{
								level = 0;
							}
							else if (level > 255)
							{
								level = 255;
							}
						}
						else
						{
							level = 0;
						}
						// Example: level 200 over rgb 0xFF8033 stores 0xC8FF8033, the level
						// sitting in the alpha byte.
						pixels[offset++] = (level << 24) | rgb;
					}
					offset += stride;
				}
				WritePixels(image, pixels, width, height);
				return;
			}
			// One direction, fetched once with zero arguments, serves every pixel on this path.
			float[] direction = new float[3];
			source.__nd4735e3a265e16eee03f5971(0f, 0f, 0f, direction);
			direction[2]++;
			float directionLength = (float)Math.Sqrt(direction[0] * direction[0] + direction[1] * direction[1] + direction[2] * direction[2]);
			// The guard skips the division for a zero-length vector, which is then used as it is.
			if (directionLength > 0f)
			{
				direction[0] /= directionLength;
				direction[1] /= directionLength;
				direction[2] /= directionLength;
			}
			for (int row = 0; row < height; row++)
			{
				float[][] normalRow = normals[row];
				for (int col = 0; col < width; col++)
				{
					float[] normal = normalRow[col];
					int level = (int)(maxComponent * Math.Pow(normal[0] * direction[0] + normal[1] * direction[1] + normal[2] * direction[2], exponent) + 0.5);
					if (level < 0)
					{
						level = 0;
					}
					else if (level > 255)
					{
						level = 255;
					}
					pixels[offset++] = (level << 24) | rgb;
				}
				offset += stride;
			}
			WritePixels(image, pixels, width, height);
			return;
		}
		// These four-float buffers are reused for every row, while each row's normals are replaced
		// by fresh four-float arrays before the source call.
		float[][] rowLights = new float[width][];
		for (int col = 0; col < width; col++)
		{
			rowLights[col] = new float[4];
		}
		for (int row = 0; row < height; row++)
		{
			float[][] normalRow = normals[row];
			for (int col = 0; col < width; col++)
			{
				normalRow[col] = new float[4];
			}
			source.__nd4735e3a265e16eee03f5971((float)startX, (float)(startY + row * yStep), (float)xStep, width, normalRow, rowLights);
			for (int col = 0; col < width; col++)
			{
				float[] normal = normalRow[col];
				float[] light = rowLights[col];
				light[2]++;
				float length = light[0] * light[0] + light[1] * light[1] + light[2] * light[2];
				length = (float)Math.Sqrt(length);
				double dot = normal[0] * light[0] + normal[1] * light[1] + normal[2] * light[2];
				length = (float)Math.Pow(dot / length, exponent);
				int level = (int)(maxComponent * length + 0.5);
				if (level < 0)
				{
					level = 0;
				}
				else if (level > 255)
				{
					level = 255;
				}
				pixels[offset++] = (level << 24) | rgb;
			}
			offset += stride;
		}
		WritePixels(image, pixels, width, height);
	}

	/// <summary>
	/// Reads pixels in the same row-major y * width + x order that Render filled them in;
	/// Color.FromArgb treats the top byte as alpha.
	/// </summary>
	private static void WritePixels(Bitmap image, int[] pixels, int width, int height)
	{
		for (int y = 0; y < height; y++)
		{
			for (int x = 0; x < width; x++)
			{
				image.SetPixel(x, y, Color.FromArgb(pixels[y * width + x]));
			}
		}
	}
}
