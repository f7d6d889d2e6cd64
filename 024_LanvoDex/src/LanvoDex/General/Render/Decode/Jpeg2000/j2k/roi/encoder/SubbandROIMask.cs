/*
 * Represents one rectangle of a subband, which may be split into four child masks, and walks down
 * that tree to the leaf covering a point; the upper-left corner of the high-high child is the
 * split point on both axes.
 */
using System;
using LanvoDex.General.Render.Decode.Jpeg2000.wavelet.analysis;

namespace LanvoDex.General.Render.Decode.Jpeg2000.j2k.roi.encoder
{
	abstract public class SubbandROIMask
	{
		protected internal SubbandROIMask LowLowChild;
		protected internal SubbandROIMask LowHighChild;
		protected internal SubbandROIMask HighLowChild;
		protected internal SubbandROIMask HighHighChild;
		protected internal bool isNode;
		public int ulx, uly, w, h;
		public SubbandROIMask(int ulx, int uly, int w, int h)
		{
			this.ulx = ulx;
			this.uly = uly;
			this.w = w;
			this.h = h;
		}
		virtual public SubbandROIMask getSubbandRectROIMask(int x, int y)
		{
			// the point must lie inside this subband
			if (x < ulx || y < uly || x >= ulx + w || y >= uly + h)
			{
				throw new System.ArgumentException();
			}

			SubbandROIMask current = this;
			// The walk stops at the first mask whose isNode is false, so every inner node must
			// have all four children set or reading HighHighChild throws.
			while (current.isNode)
			{
				SubbandROIMask highHigh = current.HighHighChild;
				// A point left of the high-high child's left edge takes a low column child, and
				// one above its top takes a low row child; with the split at (4,4), point (2,6)
				// goes to LowHighChild.
				if (x < highHigh.ulx)
				{
					if (y < highHigh.uly)
					{
						current = current.LowLowChild;
					}
					else
					{
						current = current.LowHighChild;
					}
				}
				else
				{
					if (y < highHigh.uly)
					{
						current = current.HighLowChild;
					}
					else
					{
						current = current.HighHighChild;
					}
				}
			}
			return current;
		}
	}
}
