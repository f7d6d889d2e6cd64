/*
 * Holds an optional GDI+ clip Region over a bounds rectangle kept by the base class. A null clip
 * means no clip. Every change except a skipped translate ends with a call to skn().
 */
using System;

using System.Drawing;
using System.Drawing.Drawing2D;

internal class ClipRegion : ClipRegionBase
{
	Region clip;

	public ClipRegion(RectangleF bounds)
		:base(bounds)
	{}
	
	public void ClearClip()
	{
		clip = null;
		skn();
	}
		
	public void CombineClip(Region region, CombineMode mode)
	{
		switch(mode)
		{
			case CombineMode.Replace:
				// Replace stores the caller's Region object itself, so later changes made through
				// that object show up here.
				clip = region;
				break;
				
			case CombineMode.Exclude:
				EnsureClip();
				clip.Exclude(region);
				break;
				
			case CombineMode.Complement:
				EnsureClip();
				clip.Complement(region);
				break;
				
			case CombineMode.Intersect:
				EnsureClip();
				clip.Intersect(region);
				break;
				
			case CombineMode.Union:
				EnsureClip();
				clip.Union(region);
				break;
				
			case CombineMode.Xor:
				EnsureClip();
				clip.Xor(region);
				break;

			default:
				throw new ArgumentOutOfRangeException("mode");
		}
		skn();
	}
	
	public void TranslateClip(SizeF offset)
	{
		if(offset.IsEmpty)
		{
			return;
		}
		if(clip == null)
		{
			return;
		}
		clip.Translate(offset.Width, offset.Height);
		skn();
	}
	
	public ClipRegion CloneClip()
	{
		ClipRegion l = new ClipRegion(skk);
		if(clip != null)
		{
			// Region.Clone gives the copy its own region, so the two clips can change
			// independently.
			l.clip = clip.Clone();
		}
		return l;
	}
	
	void EnsureClip()
	{
		if(clip == null)
		{
			// A parameterless GDI+ Region is infinite, so a first Intersect yields the given
			// region and a first Exclude leaves everything outside it.
			clip = new Region();
		}
	}
	
	protected override Region GetClipRegion()
	{
		return clip;
	}
}
