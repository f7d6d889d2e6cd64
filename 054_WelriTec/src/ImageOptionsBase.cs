/*
 * Holds image options shared by derived option classes, on top of SaveOptionsBase. CreateRange
 * builds a PageRange from frameCount and maxPages, and Layers and Tags are internal names for Mode
 * and Filter. IsLossless always reports false.
 */
using System;

internal abstract class ImageOptionsBase : SaveOptionsBase
{
	private int frameCount;

	/// <summary>
	/// maxPages starts at int.MaxValue and frameCount at 0, and CreateRange passes both to
	/// PageRange as they stand.
	/// </summary>
	private int maxPages = int.MaxValue;

	private IVisitor mode;

	private Choice349 filter;

	/// <summary>
	/// Readonly, so every Settings call returns this same instance and callers change it in place.
	/// </summary>
	private readonly PageSetupOptions settings = new PageSetupOptions();

	private int quality = 95;

	private bool flatten;

	internal PageRange CreateRange()
	{
		return new PageRange(frameCount, maxPages);
	}

	internal IVisitor Layers()
	{
		return mode;
	}

	internal Choice349 Tags()
	{
		return filter;
	}

	public int FrameCount()
	{
		return frameCount;
	}

	public void SetFrameCount(int value)
	{
		frameCount = value;
	}

	public int MaxPages()
	{
		return maxPages;
	}

	public void SetMaxPages(int value)
	{
		maxPages = value;
	}

	public IVisitor Mode()
	{
		return mode;
	}

	public void SetMode(IVisitor value)
	{
		mode = value;
	}

	public Choice349 Filter()
	{
		return filter;
	}

	public void SetFilter(Choice349 value)
	{
		filter = value;
	}

	public PageSetupOptions Settings()
	{
		return settings;
	}

	public int Quality()
	{
		return quality;
	}

	public void SetQuality(int value)
	{
		// Both ends are inclusive: 0 and 100 pass, while 101 throws ArgumentException and the
		// stored quality stays.
		if (value < 0 || value > 100)
		{
			throw new ArgumentException("value");
		}
		quality = value;
	}

	public virtual bool Flatten()
	{
		return flatten;
	}

	public virtual void SetFlatten(bool value)
	{
		flatten = value;
	}

	internal override bool IsLossless()
	{
		return false;
	}
}
