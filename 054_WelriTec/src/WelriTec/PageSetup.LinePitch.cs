// Written from its callers (SectionCodec, the .doc section reader and writer; also read by RtfExporter.PageSetup, the layout and the
// docx writers): the document grid, right-to-left page, line between columns and page border scope of a section.
using WelriTec.Documents;

namespace WelriTec
{
	public partial class PageSetup
	{
		private float m_linePitch;
		private bool m_bidi;
		private PageBordersApplyType m_pageBordersApplyType = PageBordersApplyType.AllPages;

		/// <summary>
		/// The document grid's line pitch, in points ([MS-DOC] sprmSDyaLinePitch, w:docGrid/@w:linePitch).
		/// </summary>
		public float LinePitch
		{
			get { return m_linePitch; }
			set { m_linePitch = value; }
		}

		/// <summary>
		/// The document grid type, kept in the section format under the key the section readers set (no grid by default).
		/// </summary>
		public GridPitchType PitchType
		{
			get
			{
				return OwnerSection.SectPr.HasKey(SectionFormat.GridTypeKey) ? (GridPitchType)OwnerSection.SectPr[SectionFormat.GridTypeKey] : GridPitchType.NoGrid;
			}
			set { OwnerSection.SectPr.SetGridType(value); }
		}

		/// <summary>
		/// The section's page runs right to left ([MS-DOC] sprmSFBiDi, w:bidi).
		/// </summary>
		public bool Bidi
		{
			get { return m_bidi; }
			set { m_bidi = value; }
		}

		/// <summary>
		/// A line is drawn between the text columns (the section format's line-between value, w:cols/@w:sep).
		/// </summary>
		public bool ColumnsLineBetween
		{
			get { return OwnerSection.SectPr.GetLineBetween(); }
			set { OwnerSection.SectPr.SetLineBetween(value); }
		}

		/// <summary>
		/// The pages the page border is drawn on ([MS-DOC] sprmSPgbProp bits 0-2, w:pgBorders/@w:display).
		/// </summary>
		public PageBordersApplyType PageBordersApplyType
		{
			get { return m_pageBordersApplyType; }
			set { m_pageBordersApplyType = value; }
		}
	}
}
