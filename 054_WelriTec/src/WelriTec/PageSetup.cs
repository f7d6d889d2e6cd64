using System.Drawing;
using WelriTec.Documents;

namespace WelriTec
{
	/// <summary>
	/// The page of a section: size, orientation, margins, header and footer distances and page borders, in
	/// points. A new section has a Letter page with one-inch margins.
	/// </summary>
	public partial class PageSetup : OwnerHolder
	{
		private MarginsF m_margins = new MarginsF(72f, 72f, 72f, 72f);
		private bool m_differentFirstPageHeaderFooter;
		private bool m_differentOddAndEvenPagesHeaderFooter;
		private bool m_restartPageNumbering;
		private int m_pageStartingNumber = 1;
		private Borders m_borders;
		private bool m_gutterAtTop;
		private PageBorderOffsetFrom m_pageBorderOffsetFrom = PageBorderOffsetFrom.Text;
		private bool m_alignBordersAndEdges;
		private bool m_pageBorderIncludeFooter = true;
		private bool m_pageBorderIncludeHeader = true;
		private CharacterSpacing m_characterSpacingControl = CharacterSpacing.doNotCompress;
		private PageAlignment m_verticalAlignment = PageAlignment.Top;
		private float m_defaultTabWidth = 36f;
		private bool m_isFrontPageBorder;

		internal PageSetup(Section owner)
			: base(owner.Document, owner)
		{
		}

		/// <summary>
		/// A copy of this page setup for <paramref name="owner" />.
		/// </summary>
		internal PageSetup Clone(Section owner)
		{
			PageSetup clone = (PageSetup)MemberwiseClone();
			clone.SetOwner(owner);
			clone.m_margins = new MarginsF(m_margins.Left, m_margins.Top, m_margins.Right, m_margins.Bottom);
			clone.m_margins.Gutter = m_margins.Gutter;
			clone.m_borders = null;
			if (m_borders != null)
			{
				m_borders.CopyPropertiesTo(clone.Borders);
			}
			return clone;
		}

		internal Section OwnerSection
		{
			get { return OwnerBase as Section; }
		}

		public SizeF PageSize
		{
			get { return new SizeF(OwnerSection.SectPr.GetPageWidth(), OwnerSection.SectPr.GetPageHeight()); }
			set
			{
				OwnerSection.SectPr[SectionFormat.PageWidthKey] = value.Width;
				OwnerSection.SectPr[SectionFormat.PageHeightKey] = value.Height;
			}
		}

		/// <summary>
		/// Turning the page swaps its width and height.
		/// </summary>
		public PageOrientation Orientation
		{
			get { return (PageOrientation)OwnerSection.SectPr[SectionFormat.OrientationKey]; }
			set
			{
				if (value != Orientation)
				{
					SizeF size = PageSize;
					PageSize = new SizeF(size.Height, size.Width);
					OwnerSection.SectPr[SectionFormat.OrientationKey] = value;
				}
			}
		}

		public MarginsF Margins
		{
			get { return m_margins; }
			set { m_margins = value; }
		}

		public float HeaderDistance
		{
			get { return OwnerSection.SectPr.HeaderDistance; }
			set { OwnerSection.SectPr.HeaderDistance = value; }
		}

		public float FooterDistance
		{
			get { return OwnerSection.SectPr.FooterDistance; }
			set { OwnerSection.SectPr.FooterDistance = value; }
		}

		/// <summary>
		/// Width of the text area: the page less the side margins and the gutter.
		/// </summary>
		public float ClientWidth
		{
			get { return PageSize.Width - m_margins.Left - m_margins.Right - m_margins.Gutter; }
		}

		/// <summary>
		/// Height of the text area: the page less the top and bottom margins.
		/// </summary>
		public float ClientHeight
		{
			get { return PageSize.Height - m_margins.Top - m_margins.Bottom; }
		}

		public bool DifferentFirstPageHeaderFooter
		{
			get { return m_differentFirstPageHeaderFooter; }
			set { m_differentFirstPageHeaderFooter = value; }
		}

		public bool DifferentOddAndEvenPagesHeaderFooter
		{
			get { return m_differentOddAndEvenPagesHeaderFooter; }
			set { m_differentOddAndEvenPagesHeaderFooter = value; }
		}

		/// <summary>
		/// Line numbering of the section: every how many lines a number is shown (0: no numbering), where the count
		/// restarts, the first number (0 when not given) and the distance of the numbers from the text in points.
		/// </summary>
		public int LineNumberingStep
		{
			get { return (int)OwnerSection.SectPr[SectionFormat.LineNumberingStepKey]; }
			set { OwnerSection.SectPr[SectionFormat.LineNumberingStepKey] = value; }
		}

		public LineNumberingRestartMode LineNumberingRestartMode
		{
			get { return (LineNumberingRestartMode)OwnerSection.SectPr[SectionFormat.LineNumberingRestartKey]; }
			set { OwnerSection.SectPr[SectionFormat.LineNumberingRestartKey] = value; }
		}

		public int LineNumberingStartValue
		{
			get { return (int)OwnerSection.SectPr[SectionFormat.LineNumberingStartKey]; }
			set { OwnerSection.SectPr[SectionFormat.LineNumberingStartKey] = value; }
		}

		public float LineNumberingDistanceFromText
		{
			get { return (float)OwnerSection.SectPr[SectionFormat.LineNumberingDistanceKey]; }
			set { OwnerSection.SectPr[SectionFormat.LineNumberingDistanceKey] = value; }
		}

		/// <summary>
		/// The section's text columns are of equal width (the section format's w:cols equalWidth).
		/// </summary>
		public bool EqualColumnWidth
		{
			get { return (bool)OwnerSection.SectPr[SectionFormat.EqualWidthKey]; }
			set { OwnerSection.SectPr[SectionFormat.EqualWidthKey] = value; }
		}

		public bool RestartPageNumbering
		{
			get { return m_restartPageNumbering; }
			set { m_restartPageNumbering = value; }
		}

		public int PageStartingNumber
		{
			get { return m_pageStartingNumber; }
			set { m_pageStartingNumber = value; }
		}

		/// <summary>
		/// Where the text stands between the top and bottom margins (top by default).
		/// </summary>
		public PageAlignment VerticalAlignment
		{
			get { return m_verticalAlignment; }
			set { m_verticalAlignment = value; }
		}

		/// <summary>
		/// The distance between default tab stops, in points (half an inch by default).
		/// </summary>
		public float DefaultTabWidth
		{
			get { return m_defaultTabWidth; }
			set { m_defaultTabWidth = value; }
		}

		/// <summary>
		/// The page border is drawn in front of the page content (else beneath it).
		/// </summary>
		internal bool IsFrontPageBorder
		{
			get { return m_isFrontPageBorder; }
			set { m_isFrontPageBorder = value; }
		}

		/// <summary>
		/// The number format of the page numbers (the section format's page number style).
		/// </summary>
		public PageNumberStyle PageNumberStyle
		{
			get { return OwnerSection.SectPr.PageNumberStyle; }
			set { OwnerSection.SectPr.PageNumberStyle = value; }
		}

		/// <summary>
		/// The gutter margin stands at the top of the page (the docx settings' gutterAtTop, copied to every section).
		/// </summary>
		public bool GutterAtTop
		{
			get { return m_gutterAtTop; }
			set { m_gutterAtTop = value; }
		}

		/// <summary>
		/// What the page border offsets are measured from (the text by default).
		/// </summary>
		public PageBorderOffsetFrom PageBorderOffsetFrom
		{
			get { return m_pageBorderOffsetFrom; }
			set { m_pageBorderOffsetFrom = value; }
		}

		/// <summary>
		/// Page borders measured from the text are aligned with the page edges (settings' alignBordersAndEdges).
		/// </summary>
		public bool AlignBordersAndEdges
		{
			get { return m_alignBordersAndEdges; }
			set { m_alignBordersAndEdges = value; }
		}

		/// <summary>
		/// The page border surrounds the footer (the default).
		/// </summary>
		public bool PageBorderIncludeFooter
		{
			get { return m_pageBorderIncludeFooter; }
			set { m_pageBorderIncludeFooter = value; }
		}

		/// <summary>
		/// The page border surrounds the header (the default).
		/// </summary>
		public bool PageBorderIncludeHeader
		{
			get { return m_pageBorderIncludeHeader; }
			set { m_pageBorderIncludeHeader = value; }
		}

		/// <summary>
		/// How punctuation and kana are compressed on the section's lines (settings' characterSpacingControl).
		/// </summary>
		public CharacterSpacing CharacterSpacingControl
		{
			get { return m_characterSpacingControl; }
			set { m_characterSpacingControl = value; }
		}

		/// <summary>
		/// The page borders.
		/// </summary>
		public Borders Borders
		{
			get
			{
				if (m_borders == null)
				{
					m_borders = new Borders();
				}
				return m_borders;
			}
		}
	}
}
