/*
 * Computes page layout rectangles and heights for a section from its page setup, margins and
 * header and footer borders. GetColumnRect picks the section and column for a new slot and gets
 * the rectangle from GetColumnBounds. It also advances the caller's horizontal offset by
 * reference, so successive calls place columns side by side. It can reassign the shared section
 * field, which later GetColumnBounds calls read.
 */
namespace WelriTec
{
	using System;
	using WelriTec.Documents;
	using System.Drawing;

	internal partial class LayoutEngine : IDisposable
	{
		#region Methods
		/// <summary>
		/// Returns the text area of the given column on the current page
		/// </summary>
		/// <param name="column"></param>
		/// <param name="pageLeft"></param>
		/// <returns></returns>
		protected internal RectangleF GetColumnBounds(Column column, float pageLeft)
		{
			MarginsF margins = section.PageSetup.Margins;
			float width = section.PageSetup.PageSize.Width;
			float height = section.PageSetup.PageSize.Height;
			// Odd section indexes swap the left and right margins when the document mirrors
			// margins.
			bool mirrored = SectionIndex() % 2 == 1 && section.Document.Settings.MirrorMargins;

			float left = mirrored ? margins.Right : margins.Left;
			// A margin of exactly -0.05 counts as zero, and top and bottom are also made
			// non-negative.
			if (left == -0.05f)
			{
				left = 0f;
			}
			float right = mirrored ? margins.Left : margins.Right;
			if (right == -0.05f)
			{
				right = 0f;
			}
			float top = margins.Top;
			if (top == -0.05f)
			{
				top = 0f;
			}
			top = Math.Abs(top);
			float bottom = margins.Bottom;
			if (bottom == -0.05f)
			{
				bottom = 0f;
			}
			bottom = Math.Abs(bottom);
			float gutter = margins.Gutter;

			// One column uses the client width, otherwise the given column's width, or the page
			// width minus side margins when no column is given.
			float columnWidth;
			if (section.Columns.Count <= 1)
			{
				columnWidth = section.PageSetup.ClientWidth;
			}
			else if (column != null)
			{
				columnWidth = column.Width;
			}
			else
			{
				columnWidth = width - (left + right);
			}

			RectangleF rectangleF = new RectangleF(left + pageLeft, top, columnWidth, height - (top + bottom));
			// Example: page height 792 with top and bottom 72 gives height 648, and a top gutter
			// of 36 moves the top to 108 and the height to 612. A side gutter applies only when
			// pageLeft is 0.
			if (gutter > 0f)
			{
				if (pageSetup.GutterAtTop)
				{
					rectangleF = new RectangleF(rectangleF.Left, rectangleF.Top + gutter, rectangleF.Width, rectangleF.Height - gutter);
				}
				else if (pageLeft == 0f)
				{
					rectangleF = new RectangleF(rectangleF.Left + gutter, rectangleF.Top, rectangleF.Width - gutter, rectangleF.Height);
				}
			}
			return rectangleF;
		}

		/// <summary>
		/// Returns the height left for the body between header and footer
		/// </summary>
		/// <returns></returns>
		protected internal float GetBodyOffset()
		{
			MarginsF margins = pageSetup.Margins;
			float height = pageSetup.PageSize.Height;
			float top = margins.Top;
			if (top == -0.05f)
			{
				top = 0f;
			}
			top = Math.Abs(top);
			float bottom = margins.Bottom;
			if (bottom == -0.05f)
			{
				bottom = 0f;
			}
			bottom = Math.Abs(bottom);
			float gutter = margins.Gutter;

			float headerHeight;
			// Each extent falls through a cascade. An empty, unlinked header above the margin
			// gives zero. Border item 0 with height adds that height to the header distance, and
			// an empty zero-height item gives zero. Otherwise a section property key decides.
			if (headersFooters.IsEmpty && !headersFooters.LinkToPrevious && pageSetup.HeaderDistance < top)
			{
				headerHeight = 0f;
			}
			else if (Borders().Count > 0 && Borders().GetItem(0).GetBounds().Height > 0f)
			{
				headerHeight = pageSetup.HeaderDistance + Borders().GetItem(0).GetBounds().Height;
			}
			else if (Borders().Count > 0 && Borders().GetItem(0).GetBounds().Height <= 0f
				&& Borders().GetItem(0).GetChildItems().Count == 0)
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
			if (headersFooters.IsEmpty && !headersFooters.LinkToPrevious && pageSetup.FooterDistance < bottom)
			{
				footerHeight = 0f;
			}
			else if (Borders().Count > 1 && Borders().GetItem(1).GetBounds().Height > 0f)
			{
				footerHeight = pageSetup.FooterDistance + Borders().GetItem(1).GetBounds().Height;
			}
			else if (Borders().Count > 1 && Borders().GetItem(1).GetBounds().Height <= 0f
				&& Borders().GetItem(1).GetChildItems().Count == 0)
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

			// Example: height 792, top 72, header 86, bottom 72 and footer 0 give 792 - 86 - 72 =
			// 634.
			float bodyHeight = height - (Math.Max(top, headerHeight) + Math.Max(bottom, footerHeight));
			float gutterOffset = pageSetup.GutterAtTop ? gutter : 0f;
			return bodyHeight - gutterOffset;
		}

		protected internal RectangleF GetColumnRect(int newPageIndex, ref float pageLeft, bool shouldLinkToPrevious, bool isColumnBalanced)
		{
			int sectionIndex = section.Document.Sections.IndexOf(section);
			if (!isColumnBalanced)
			{
				sectionIndex--;
			}
			// When not balanced, the decrement makes sectionIndex + 1 the current section again.
			// So only balanced layout at index 0 moves to the next section.
			if (sectionIndex < section.Document.Sections.Count - 1 && newPageIndex == 0 && !shouldLinkToPrevious)
			{
				section = section.Document.Sections[sectionIndex + 1];
			}

			Column column = section.Columns.Count > newPageIndex ? section.Columns[newPageIndex] : null;
			RectangleF result = GetColumnBounds(column, pageLeft);
			if (column != null)
			{
				// Example: pageLeft 0, width 200 and space 20 leave pageLeft at 220 for the next
				// call.
				pageLeft = pageLeft + (column.Width + column.Space);
			}
			return result;
		}

		internal void Dispose2()
		{
			if (bordersStore == null)
			{
				return;
			}
			// The store is emptied, but the field keeps its reference.
			if (bordersStore.Count > 0)
			{
				bordersStore.Clear();
			}
		}
		#endregion
	}
}
