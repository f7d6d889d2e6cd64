/*
 * Fill style that paints one solid colour parsed from its Path string. A null or empty path yields
 * BrushCore.Empty, and Clone copies the path plus the base state.
 */
using System.Runtime.CompilerServices;

internal partial class FillStyleCore : FillStyleAbstractive
{
	public FillStyleCore()
	{
	}

	public FillStyleCore(string path)
	{
		SetPath(path);
	}

	[SpecialName]
	public string GetPath()
	{
		// A null Path is stored back as empty, so callers never receive null.
		if (Path == null)
		{
			Path = string.Empty;
		}
		return Path;
	}

	[SpecialName]
	public void SetPath(string value)
	{
		Path = value;
	}

	protected override BrushCore GetBrush(SRecordInfo record)
	{
		if (GetPath().Length == 0)
		{
			return BrushCore.Empty;
		}
		return GetBrush(GetPath());
	}

	public override SRDObjectAbstractive Clone()
	{
		FillStyleCore fillStyleCore = new FillStyleCore();
		fillStyleCore.SetPath(GetPath());
		CopyCore(fillStyleCore);
		return fillStyleCore;
	}

	internal static BrushCore GetBrush(string value)
	{
		// OR-ing with -16777216 (0xFF000000) sets the alpha byte to 255, so the parsed colour is
		// always opaque.
		int color = ColorUtil.FromArgb(value) | -16777216;
		return new BrushCore(color);
	}
}
