/*
 * Provides glyph metrics for a SimpleFont from the font's current page descriptor. ResolveRun maps
 * a character code through the cmap ranges to a page and merges that page's run with the current
 * page's run. CachedValue computes the reciprocal of the run scale once, under a lock.
 */
using System.Threading;

using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.OpenTypeFont.Internal.Collection;

namespace LanvoDex.Attachments
{
	internal class SimpleFontMetricsSource : GlyphMetricsSource
	{
		private uint cachedValue;
		private object syncRoot;

		public SimpleFontMetricsSource(SimpleFont font)
		{
			this.syncRoot = new object();
			this.font = font;
		}

		public override double Ascent()
		{
			return this.Metrics().Ascent;
		}

		public override double Descent()
		{
			return this.Metrics().Descent;
		}

		public override GlyphMetrics2 Metrics()
		{
			return this.font.CurrentPage().Descriptor().Metrics;
		}

		public override TextRun3 CurrentRun()
		{
			if (this.font.CurrentPage().Descriptor().Run != null)
			{
				return this.font.CurrentPage().Descriptor().Run;
			}
			return NullLayout.Instance;
		}

		public TextRun3 ResolveRun(CharCode code)
		{
			int num;
			FontPage page;
			if (code is GlyphCode)
			{
				num = ((GlyphCode)code).Code();
			}
			else
			{
				// Any code that is not a GlyphCode is cast to GlyphName and looked up by name.
				num = this.font.IndexOfName(((GlyphName)code).Value());
			}
			page = this.font.CurrentPage();
			if (this.font.Pages() != null && this.font.Pages().Length != 0)
			{
				byte index = this.font.Cmap().Ranges().GetPageIndex(num);
				// If the page index is out of range, the current page is kept.
				if (index < this.font.Pages().Length)
				{
					page = this.font.Pages()[(int)index];
				}
			}
			// A different page's run is returned alone when the current page has no run. Otherwise
			// it is merged with the current run.
			if (!object.ReferenceEquals(page, this.font.CurrentPage()) && page.Descriptor().Run != null)
			{
				if (this.font.CurrentPage().Descriptor().Run == null)
				{
					return page.Descriptor().Run;
				}
				return page.Descriptor().Run.Merge(this.font.CurrentPage().Descriptor().Run);
			}
			if (this.font.CurrentPage().Descriptor().Run != null)
			{
				return this.font.CurrentPage().Descriptor().Run;
			}
			return NullLayout.Instance;
		}

		public override uint CachedValue()
		{
			// Zero means "not yet computed", so a result that truncates to 0 (scale above 1) is
			// recomputed on every call. A scale of 0.001 caches 1000.
			if (this.cachedValue == 0u)
			{
				Monitor.Enter(this.syncRoot);
				try
				{
					if (this.cachedValue == 0u)
					{
						this.cachedValue = (uint)(1.0 / this.CurrentRun().Scale());
					}
				}
				finally
				{
					Monitor.Exit(this.syncRoot);
				}
			}
			return this.cachedValue;
		}

		public override double MeasureValue(CharCode code)
		{
			double num = base.MeasureValue(code);
			// A zero width from the base falls back to the glyph's own width, if the glyph exists.
			if (num == 0.0)
			{
				Glyph glyph = this.font.GetGlyphByCode(code);
				if (glyph != null)
				{
					return glyph.Width();
				}
			}
			return num;
		}

		public override int ComputeHash(CharCode code)
		{
			GlyphCode glyphCode = code as GlyphCode;
			if (glyphCode != null)
			{
				// Glyph codes hash by their number, so equal codes in separate objects hash alike.
				return glyphCode.Code().GetHashCode();
			}
			return code.GetHashCode();
		}
	}
}
