/*
 * Models a list whose items share one marker. Every constructor assigns the marker through the
 * Marker setter and uses a disk-style unordered marker when none is given. The text constructors
 * first turn the text into items through PdfListBase.CreateItems.
 */
using System;

using LanvoDex.Graphics;
using LanvoDex;

namespace LanvoDex.Lists
{
	public class PdfList : PdfListBase
	{
		private PdfMarker marker;

		
		public PdfList()
			: this(new PdfMarker(PdfUnorderedMarkerStyle.Disk))
		{

		}

		
		public PdfList(PdfListItemCollection items)
			: this(items, new PdfMarker(PdfUnorderedMarkerStyle.Disk))
		{

		}

		
		public PdfList(PdfFontBase font) : base(font)
		{
			this.Marker = new PdfMarker(PdfUnorderedMarkerStyle.Disk);
		}

		
		public PdfList(PdfMarker marker)
		{
			this.Marker = marker;
		}
		
		
		public PdfList(PdfListItemCollection items, PdfMarker marker) : base(items)
		{
			this.Marker = marker;
		}

		
		public PdfList(string text)
			: this(text, new PdfMarker(PdfUnorderedMarkerStyle.Disk))
		{
		}

		
		public PdfList(string text, PdfMarker marker) 
			: this(PdfListBase.CreateItems(text), marker)
		{
		}
		public PdfMarker Marker
		{
			get
			{
				return this.marker;
			}
			set
			{
				// Rejecting null here means no constructor can leave marker null, because they all
				// assign through this setter.
				if (value == null) throw new ArgumentNullException("marker");
				this.marker = value;
			}
		}
	}
}
