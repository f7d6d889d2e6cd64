/*
 * Builds scaled fonts by pairing a size and style with a face that subclasses supply through
 * CreateFace; the shorter overloads pass a null path and reuse the requested style as the face
 * style.
 */
using System.Drawing;

internal abstract class FontFactory
{
	public abstract FontMetrics CreateFace(string name, FontStyle style, string path);

	public ScaledFont CreateFont(string name, float size, FontStyle style)
	{
		return this.CreateFont(name, size, style, null);
	}

	public ScaledFont CreateFont(string name, float size, FontStyle style, string path)
	{
		return this.CreateFont(name, size, style, path, style);
	}

	public ScaledFont CreateFont(string name, float size, FontStyle style, string path, FontStyle faceStyle)
	{
		return new ScaledFont(size, style, this.CreateFace(name, faceStyle, path));
	}

	protected FontFactory()
	{
	}
}
