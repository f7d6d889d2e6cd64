using LanvoDex.Graphics;
using System;

namespace LanvoDex.Lists
{
	/// <summary>
	/// Represents an unordered list.
	/// </summary>
	public class PdfList : PdfListBase
	{
		#region Contrustors

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfList"/> class.
		/// </summary>
		public PdfList() : this(CreateMarker(PdfUnorderedMarkerStyle.Disk))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfList"/> class.
		/// </summary>
		/// <param name="items">The items.</param>
		public PdfList(PdfListItemCollection items) : this(items, CreateMarker(PdfUnorderedMarkerStyle.Disk))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfList"/> class.
		/// </summary>
		/// <param name="font">The font.</param>
		public PdfList(PdfFontBase font) : base(font)
		{
			this.Marker = CreateMarker(PdfUnorderedMarkerStyle.Disk);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfList"/> class.
		/// </summary>
		/// <param name="marker">The marker.</param>
		public PdfList(PdfMarker marker)
		{
			this.Marker = marker;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfList"/> class.
		/// </summary>
		/// <param name="items">The items.</param>
		/// <param name="marker">The marker.</param>
		public PdfList(PdfListItemCollection items, PdfMarker marker) : base(items)
		{
			this.Marker = marker;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfList"/> class.
		/// </summary>
		/// <param name="text">The text.</param>
		public PdfList(string text) : this(text, CreateMarker(PdfUnorderedMarkerStyle.Disk))
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PdfList"/> class.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="marker">The marker.</param>
		public PdfList(string text, PdfMarker marker) : this(CreateItems(text), marker)
		{
		}

		static PdfMarker CreateMarker(PdfUnorderedMarkerStyle style)
		{
			return new PdfMarker(style);
		}

		#endregion

		#region Fields

		PdfMarker marker;

		#endregion

		#region Properties
		/// <summary>
		/// Gets or sets the marker.
		/// </summary>
		/// <value>The marker.</value>
		public PdfMarker Marker
		{
			get { return this.marker; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.marker = value;
			}
		}


		#endregion
	}
}
