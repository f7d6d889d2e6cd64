/*
 * The shorter overloads fill in defaults: a null file name, and a descriptor style equal to the
 * requested style. The last concrete overload builds a FontMetrics from the size, the style and
 * the descriptor that the abstract overload returns for the name.
 */
using System.Drawing;

internal abstract class FontFactory
{
	public FontMetrics __n5feceb66ffc86f38d952786c(string name, float size, FontStyle style)
	{
		return this.__n5feceb66ffc86f38d952786c(name, size, style, null);
	}

	public FontMetrics __n5feceb66ffc86f38d952786c(string name, float size, FontStyle style, string fileName)
	{
		return this.__n5feceb66ffc86f38d952786c(name, size, style, fileName, style);
	}

	public FontMetrics __n5feceb66ffc86f38d952786c(string name, float size, FontStyle style, string fileName, FontStyle descriptorStyle)
	{
		return new FontMetrics(size, style, this.__n5feceb66ffc86f38d952786c(name, descriptorStyle, fileName));
	}

	public abstract FontDescriptor __n5feceb66ffc86f38d952786c(string name, FontStyle style, string fileName);

	protected FontFactory()
	{
	}
}
