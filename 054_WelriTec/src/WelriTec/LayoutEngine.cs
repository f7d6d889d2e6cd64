/*
 * Works out where each column of a section sits on the page, and walks a layout tree to find the
 * last paragraph or section. MeasureColumnOffset and GetColumnRectangleAt both step past earlier
 * columns by their Width + Space. GetColumnRectangleAt passes a running offset to
 * ComputeColumnRectangle and then advances it, so calling it for indices 0, 1, 2 with one variable
 * places the columns side by side. Both offset and rectangle code swap the left and right margins
 * on odd section indexes when the document setting ᜟ is set. The three Find methods descend from
 * the last entry of Borders() through each node's last child.
 */
using System;
using System.Drawing;

using WelriTec.Documents;
using WelriTec.Interface;

namespace WelriTec
{
	internal partial class LayoutEngine : IDisposable
	{
		/// <summary>
		/// Starts from the left margin, or the right one when mirrored, and treats a margin of
		/// -0.05f as zero. For multi-column sections it then adds Width + Space for each column
		/// before columnIndex. Example: left 72 and columns of width 200 and space 20 give 72 + 220
		/// + 220 = 512 for index 2.
		/// </summary>
		internal float MeasureColumnOffset(int columnIndex)
		{
			WelriTec.Column column = null;
			MarginsF margins = pageSetup.Margins;
			float num = 0f;
			if (SectionIndex() % 2 == 1 && section.Document.Settings.ᜟ)
			{
				if (margins.Right != -0.05f)
				{
					num = margins.Right;
				}
				else
				{
					num = 0f;
				}
			}
			else if (margins.Left != -0.05f)
			{
				num = margins.Left;
			}
			else
			{
				num = 0f;
			}
			if (section.Columns.Count > 1)
			{
				for (int i = 0; i < columnIndex; i++)
				{
					column = (section.Columns.Count > i) ? section.Columns[i] : null;
					if (column != null)
					{
						num += column.Width + column.Space;
					}
				}
			}
			return num;
		}

		protected internal RectangleF ComputeColumnRectangle(WelriTec.Column column, float offset)
		{
			WelriTec.Documents.MarginsF marginsF = pageSetup.Margins;
			float pageWidth = pageSetup.PageSize.Width;
			float pageHeight = pageSetup.PageSize.Height;
			// Top and bottom are made positive here, but marginsF.Top stays signed below to choose
			// the placement.
			float top = Math.Abs((marginsF.Top != -0.05f) ? marginsF.Top : 0f);
			bool mirrorMargins = SectionIndex() % 2 == 1 && section.Document.Settings.ᜟ;
			float left;
			float right;
			if (mirrorMargins)
			{
				left = (marginsF.Right != -0.05f) ? marginsF.Right : 0f;
				right = (marginsF.Left != -0.05f) ? marginsF.Left : 0f;
			}
			else
			{
				left = (marginsF.Left != -0.05f) ? marginsF.Left : 0f;
				right = (marginsF.Right != -0.05f) ? marginsF.Right : 0f;
			}
			float bottom = Math.Abs((marginsF.Bottom != -0.05f) ? marginsF.Bottom : 0f);
			float gutter = marginsF.Gutter;
			bool noOwnHeadersFooters = headersFooters.IsEmpty && !headersFooters.LinkToPrevious;

			// The header reserve is zero when the section has no headers of its own and
			// HeaderDistance fits inside the top margin. Otherwise it comes from the first
			// Borders() entry or from key 2320. The footer block below repeats this with entry 1
			// and key 2330.
			float headerHeight;
			if (noOwnHeadersFooters && pageSetup.HeaderDistance < top)
			{
				headerHeight = 0f;
			}
			else if (Borders().Count > 0 && Borders().ᜀ(0).dpj().Height > 0f)
			{
				headerHeight = pageSetup.HeaderDistance + Borders().ᜀ(0).dpj().Height;
			}
			else if (Borders().Count > 0 && Borders().ᜀ(0).ᜈ().Count == 0)
			{
				headerHeight = 0f;
			}
			else if (pageSetup.OwnerSection.SectPr.HasKey(2320))
			{
				headerHeight = pageSetup.HeaderDistance;
			}
			else
			{
				headerHeight = 0f;
			}

			float footerHeight;
			if (noOwnHeadersFooters && pageSetup.FooterDistance < bottom)
			{
				footerHeight = 0f;
			}
			else if (Borders().Count > 1 && Borders().ᜀ(1).dpj().Height > 0f)
			{
				footerHeight = pageSetup.FooterDistance + Borders().ᜀ(1).dpj().Height;
			}
			else if (Borders().Count > 1 && Borders().ᜀ(1).ᜈ().Count == 0)
			{
				footerHeight = 0f;
			}
			else if (pageSetup.OwnerSection.SectPr.HasKey(2330))
			{
				footerHeight = pageSetup.FooterDistance;
			}
			else
			{
				footerHeight = 0f;
			}

			// A multi-column section with no column object spans the page minus both margins.
			float width;
			if (section.Columns.Count <= 1)
			{
				width = section.PageSetup.ClientWidth;
			}
			else if (column == null)
			{
				width = pageWidth - (left + right);
			}
			else
			{
				width = column.Width;
			}

			RectangleF result;
			// A negative Top margin pins the top at its magnitude and ignores the header reserve.
			// Example: page 792, top 72, header 50, bottom 72, footer 90 gives y 72 and height 792
			// - (72 + 90) = 630.
			if (marginsF.Top < 0f)
			{
				result = new RectangleF(left + offset, Math.Abs(marginsF.Top), width, pageHeight - (Math.Abs(marginsF.Top) + Math.Max(bottom, footerHeight)));
			}
			else
			{
				result = new RectangleF(left + offset, Math.Max(top, headerHeight), width, pageHeight - (Math.Max(top, headerHeight) + Math.Max(bottom, footerHeight)));
			}

			// A gutter at the top pushes the rectangle down and shortens it. A side gutter shifts
			// it right, but not on alternate sections when odd and even headers differ, and it
			// narrows only single-column sections.
			if (gutter > 0f)
			{
				if (pageSetup.GutterAtTop)
				{
					result = new RectangleF(result.Left, result.Top + gutter, result.Width, result.Height - gutter);
				}
				else
				{
					float gutterWidth = (section.Columns.Count == 1) ? (result.Width - gutter) : result.Width;
					float x;
					if (!pageSetup.DifferentOddAndEvenPagesHeaderFooter)
					{
						x = result.Left + gutter;
					}
					else if ((SectionIndex() + 1) % 2 == 1)
					{
						x = result.Left + gutter;
					}
					else
					{
						x = result.Left;
					}
					result = new RectangleF(x, result.Top, gutterWidth, result.Height);
				}
			}
			return result;
		}

		/// <summary>
		/// Returns null when Borders() has two or fewer entries. A node without children ends the
		/// walk untested, so a childless Paragraph node is never returned.
		/// </summary>
		internal WelriTec.Documents.Paragraph FindLastParagraph()
		{
			WelriTec.Documents.Paragraph result = null;
			if (Borders().Count <= 2)
			{
				return result;
			}
			sprᩥ item = Borders().ᜀ(Borders().Count - 1);
			while (item != null && item.ᜈ().Count > 0)
			{
				if (item.dpl() is WelriTec.Documents.Paragraph)
				{
					result = (item.dpl() as WelriTec.Documents.Paragraph);
					break;
				}
				item = item.ᜈ().ᜀ(item.ᜈ().Count - 1);
			}
			return result;
		}

		/// <summary>
		/// Walks the same path as FindLastParagraph but returns the node instead of its Paragraph.
		/// </summary>
		internal sprᩥ FindLastBodyElement()
		{
			sprᩥ result = null;
			if (Borders().Count <= 2)
			{
				return result;
			}
			sprᩥ item = Borders().ᜀ(Borders().Count - 1);
			while (item != null && item.ᜈ().Count > 0)
			{
				if (item.dpl() is WelriTec.Documents.Paragraph)
				{
					result = item;
					break;
				}
				item = item.ᜈ().ᜀ(item.ᜈ().Count - 1);
			}
			return result;
		}

		/// <summary>
		/// A node matches when dpl() is a Section, or when it is an sprṼ whose ᜁ() is a Section.
		/// </summary>
		internal sprᩥ FindLastSection()
		{
			sprᩥ result = null;
			if (Borders().Count <= 2)
			{
				return result;
			}
			sprᩥ item = Borders().ᜀ(Borders().Count - 1);
			while (item != null && item.ᜈ().Count > 0)
			{
				if (item.dpl() is WelriTec.Section)
				{
					result = item;
					break;
				}
				if (item.dpl() is sprṼ && (item.dpl() as sprṼ).ᜁ() is WelriTec.Section)
				{
					result = item;
					break;
				}
				item = item.ᜈ().ᜀ(item.ᜈ().Count - 1);
			}
			return result;
		}

		protected internal RectangleF GetColumnRectangleAt(int columnIndex, ref float offset)
		{
			// An out-of-range index yields a null column, so the rectangle spans the full margin
			// width and offset is left unchanged.
			WelriTec.Column column = (section.Columns.Count > columnIndex) ? section.Columns[columnIndex] : null;
			RectangleF result = ComputeColumnRectangle(column, offset);
			if (column != null)
			{
				offset = offset + (column.Width + column.Space);
			}
			return result;
		}
	}
}
