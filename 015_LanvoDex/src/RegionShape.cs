/*
 * Clip shape backed by a System.Drawing Region that starts as the default Region and narrows by
 * intersection with graphics paths or other clip shapes' regions.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.TextFormatting;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class RegionShape : IClipShape {
	private Region region;

	public RegionShape() {
		region = new Region();
	}

	/// <summary>
	/// Used by CloneRegion to wrap the copied region.
	/// </summary>
	private RegionShape(Region region) {
		this.region = region;
	}

	public object GetRegion() {
		return region;
	}

	/// <summary>
	/// The value must be a Region or the cast throws InvalidCastException.
	/// </summary>
	public void SetRegion(object value) {
		region = (Region)value;
	}

	public void IntersectPath(IGraphicsContext path) {
		// A null path leaves the region unchanged; otherwise GetPath must return a GraphicsPath.
		if(path == null) {
			return;
		}
		region.Intersect((GraphicsPath)path.GetPath());
	}

	public void IntersectRegion(IClipShape shape) {
		// A null shape is skipped; otherwise its GetRegion must return a Region.
		if(shape == null) {
			return;
		}
		region.Intersect((Region)shape.GetRegion());
	}

	public bool Transform(FontFile value) {
		if(value == null) {
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 14));
		}
		throw new NotSupportedException();
	}

	public bool ContainsPoint(FontFile value) {
		if(value == null) {
			throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 2));
		}
		throw new NotSupportedException();
	}

	public IClipShape CloneRegion() {
		// Region.Clone gives a separate copy, so later intersections on either shape leave the
		// other alone.
		return new RegionShape(region.Clone());
	}
}
