/// <summary>
/// Holds font measurements, either given directly or copied from another FontMetrics through its
/// virtual getters, with an optional uniform scale applied to the length values. Both copying
/// constructors derive descent and lineHeight instead of copying them, so these two fields differ
/// from the source's unless it already met the same relations.
/// </summary>
internal class FontMetrics
{
	internal float italicAngle;

	internal int weight;

	internal float stemWidth;

	internal float ascent;

	internal int flags;

	internal float[] boundingBox;

	internal float capHeight;

	internal float xHeight;

	internal float leading;

	internal float averageWidth;

	internal float maxWidth;

	internal float descent;

	internal float lineHeight;

	public FontMetrics()
	{
	}

	/// <summary>
	/// Copies every value unscaled except descent and lineHeight, which are derived below.
	/// </summary>
	public FontMetrics(FontMetrics source)
	{
		ascent = source.GetAscent();
		flags = source.GetFlags();
		// Keeps the array that GetBoundingBox returns without cloning it, so this instance and the
		// source can end up holding one array, unlike the scaling constructor.
		boundingBox = source.GetBoundingBox();
		capHeight = source.GetCapHeight();
		xHeight = source.GetXHeight();
		italicAngle = source.GetItalicAngle();
		weight = source.GetWeight();
		stemWidth = source.GetStemWidth();
		leading = source.GetLeading();
		averageWidth = source.GetAverageWidth();
		maxWidth = source.GetMaxWidth();
		// Descent is set to the negated ascent and lineHeight to maxWidth, whatever the source's
		// own GetDescent and GetLineHeight return.
		descent = -ascent;
		lineHeight = maxWidth;
	}

	public FontMetrics(FontMetrics source, float scale)
	{
		ascent = source.GetAscent() * scale;
		flags = source.GetFlags();
		// Cloning before scaling leaves the source's array untouched; for example, the box {0,
		// -200, 1000, 800} with scale 0.012 becomes {0, -2.4, 12, 9.6} here only.
		boundingBox = (float[])source.GetBoundingBox().Clone();
		for (int i = 0; i < boundingBox.Length; i++)
		{
			boundingBox[i] *= scale;
		}
		capHeight = source.GetCapHeight() * scale;
		xHeight = source.GetXHeight() * scale;
		// Angle, weight and flags are copied as they are, because only length-like values are
		// multiplied by scale.
		italicAngle = source.GetItalicAngle();
		weight = source.GetWeight();
		stemWidth = source.GetStemWidth() * scale;
		leading = source.GetLeading() * scale;
		averageWidth = source.GetAverageWidth() * scale;
		maxWidth = source.GetMaxWidth() * scale;
		descent = -ascent;
		lineHeight = maxWidth;
	}

	/// <summary>
	/// Stores every argument as given, including the bounding box array by reference, with no
	/// derivation of descent or lineHeight.
	/// </summary>
	public FontMetrics(float ascent, int flags, float[] boundingBox, float capHeight, float xHeight, float italicAngle, int weight, float stemWidth, float leading, float averageWidth, float maxWidth, float descent, float lineHeight)
	{
		this.ascent = ascent;
		this.flags = flags;
		this.boundingBox = boundingBox;
		this.capHeight = capHeight;
		this.xHeight = xHeight;
		this.italicAngle = italicAngle;
		this.weight = weight;
		this.stemWidth = stemWidth;
		this.leading = leading;
		this.averageWidth = averageWidth;
		this.maxWidth = maxWidth;
		this.descent = descent;
		this.lineHeight = lineHeight;
	}

	/// <summary>
	/// The copying constructors read through these virtual getters, so a subclass that overrides
	/// them changes what the copies receive.
	/// </summary>
	public virtual float GetAscent()
	{
		return ascent;
	}

	public virtual int GetFlags()
	{
		return flags;
	}

	public virtual float[] GetBoundingBox()
	{
		return boundingBox;
	}

	public virtual float GetCapHeight()
	{
		return capHeight;
	}

	public virtual float GetXHeight()
	{
		return xHeight;
	}

	public virtual float GetAverageWidth()
	{
		return averageWidth;
	}

	public virtual float GetMaxWidth()
	{
		return maxWidth;
	}

	public virtual float GetDescent()
	{
		return descent;
	}

	public virtual float GetLineHeight()
	{
		return lineHeight;
	}

	public virtual float GetItalicAngle()
	{
		return italicAngle;
	}

	public virtual int GetWeight()
	{
		return weight;
	}

	public virtual float GetStemWidth()
	{
		return stemWidth;
	}

	public virtual float GetLeading()
	{
		return leading;
	}
}
