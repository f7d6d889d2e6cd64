/*
 * Holds one page: an image plus lists of string-keyed rectangles and anchors, all set through the
 * constructor or the properties. Dispose empties and drops both lists but leaves the image as it
 * is.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class Page2 : IDisposable
{
	private Image image;

	private List<Dictionary<string, RectangleF>> regions;

	private List<Dictionary<string, Anchor>> links;

	public Image Image
	{
		get
		{
			return this.image;
		}
		set
		{
			this.image = value;
		}
	}

	public List<Dictionary<string, RectangleF>> Regions
	{
		get
		{
			return this.regions;
		}
		set
		{
			this.regions = value;
		}
	}

	public List<Dictionary<string, Anchor>> Links
	{
		get
		{
			return this.links;
		}
		set
		{
			this.links = value;
		}
	}

	public Page2()
	{
	}

	public Page2(Image image, List<Dictionary<string, RectangleF>> regions, List<Dictionary<string, Anchor>> links)
	{
		this.image = image;
		this.regions = regions;
		this.links = links;
	}

	/// <summary>
	/// Calls Clear before dropping each list, so any other holder of the same list object also sees
	/// it empty afterwards.
	/// </summary>
	public void Dispose()
	{
		if (this.regions != null)
		{
			this.regions.Clear();
			this.regions = null;
		}
		if (this.links != null)
		{
			this.links.Clear();
			this.links = null;
		}
	}
}
