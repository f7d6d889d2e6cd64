/*
 * Works out the rectangle each column of a section gets during page layout, and estimates a
 * balanced column height when the next section continues on the same page. GetColumnRect reads and
 * updates shared fields (bottomMargin, availableHeight, isPaginated, isFirstPass), so the first
 * call for a section records the top and height that later calls for a continuous section reuse.
 * ComputeBalancedHeight passes the column rectangles and wrap styles to ColumnBalancer, and
 * UpdateSectionBreaks reads them back from there. The LayoutBase handlers clear cell flags on
 * trailing table rows, and switch currentSection when layout enters a new section.
 */
using WelriTec.Fields.Shapes;
using WelriTec.Interface;
using WelriTec.Formatting;
using WelriTec;

using WelriTec.Documents;
using System;
using System.Collections.Generic;
using WelriTec.Fields;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

// Class declaration section.
internal partial class PageLayouter : LayoutBase, IDisposable {
	// Class method/constructor declaration section.
	private RectangleF GetColumnRect(bool balanceColumns) {
		RectangleF shared_rect = RectangleF.Empty;
		
		// A continuous (NoBreak) section after the first pass places the column below the content
		// already laid out, offsetting it by currentBottom.
		if (CurrentSection().BreakCode == SectionBreakType.NoBreak && isFirstPass == false)
		{
			// While isPaginated is set, the rect is taken without balancing arguments and its top
			// is stored in bottomMargin for the calls that follow.
			if (isPaginated == true)
			{
				shared_rect = RootBlock().lgx(columnIndex, ref accumulatedHeight);
				bottomMargin = shared_rect.Y;
				
				// When the section layout reports the flag and a positive height, that height
				// replaces the rect height. Otherwise the rect height is stored in availableHeight
				// for later unpaginated calls.
				if ((CurrentSection() as LayoutItem2).__n6b86b273ff34fce19d6b804e().__nb7a56873cd771f2c446d369b() && (CurrentSection() as LayoutItem2).__n6b86b273ff34fce19d6b804e().__n59e19706d51d39f66711c265() > 0f)
					shared_rect.Height = (CurrentSection() as LayoutItem2).__n6b86b273ff34fce19d6b804e().__n59e19706d51d39f66711c265();
				else
					availableHeight = shared_rect.Height;
			}
			else
				shared_rect = RootBlock().lgx(columnIndex, ref accumulatedHeight, columnsBalanced, balanceColumns);
			
			// Example: bottomMargin 72 and currentBottom 200 put the column top at 272.
			shared_rect.Y = bottomMargin + currentBottom;
			
			if ((CurrentSection() as LayoutItem2).__n6b86b273ff34fce19d6b804e().__nb7a56873cd771f2c446d369b() && (CurrentSection() as LayoutItem2).__n6b86b273ff34fce19d6b804e().__n59e19706d51d39f66711c265() > 0f)
			{
				// A middle column (neither first nor last) in an unpaginated pass takes the
				// override height whole. The first and last columns lose the height already used.
				if (isPaginated == false && columnIndex > 0 && columnIndex < CurrentSection().Columns.Count - 1)
					shared_rect.Height = (CurrentSection() as LayoutItem2).__n6b86b273ff34fce19d6b804e().__n59e19706d51d39f66711c265();
				else
					shared_rect.Height -= currentBottom;
			}
			else
				shared_rect.Height = availableHeight - currentBottom;
		}
		else
		{
			// On the first pass or after a real break, the rect is used as is. Its top and height
			// are then stored and both flags cleared, so the next continuous-section call takes
			// the branch above.
			shared_rect = RootBlock().lgx(columnIndex, ref accumulatedHeight);
			
			if ((CurrentSection() as LayoutItem2).__n6b86b273ff34fce19d6b804e().__nb7a56873cd771f2c446d369b() && (CurrentSection() as LayoutItem2).__n6b86b273ff34fce19d6b804e().__n59e19706d51d39f66711c265() > 0f)
			{
				if (isPaginated == false && columnIndex > 0 && columnIndex < CurrentSection().Columns.Count - 1)
					shared_rect.Height = (CurrentSection() as LayoutItem2).__n6b86b273ff34fce19d6b804e().__n59e19706d51d39f66711c265();
				else
					shared_rect.Height -= currentBottom;
			}
			
			bottomMargin = shared_rect.Y;
			isPaginated = false;
			isFirstPass = false;
			availableHeight = shared_rect.Height;
		}
		
		// For right-to-left sections, width and height are swapped and X and Y are kept.
		if (this.currentSection is WelriTec.Section)
		{
			if ((this.currentSection as WelriTec.Section).TextDirection == WelriTec.Documents.TextDirection.RightToLeft)
				shared_rect = new RectangleF(shared_rect.X, shared_rect.Y, shared_rect.Height, shared_rect.Width);
			
		}
		
		return shared_rect;
	}
	
	/// <summary>
	/// Restores the per-section break and column tracking. Setting isPaginated makes the next
	/// continuous call in GetColumnRect take its first-column path.
	/// </summary>
	private void ResetState2() {
		breakHeights.Clear();
		columnHeights.Clear();
		breakFlags.Clear();
		breakBottoms.Clear();
		accumulatedHeight2 = 0f;
		currentBottom = 0f;
		balancedHeight = 0f;
		isPaginated = true;
		isColumnFlow = false;
		columnsBalanced = false;
		firstPageLinked = false;
	}
	
	private float ComputeBalancedHeight() {
		// The lists are handed to ColumnBalancer before they are cleared here. UpdateSectionBreaks
		// assigns ColumnBalancer.oxd and oxe back into these fields.
		ColumnBalancer.oxd = this.columnRects;
		ColumnBalancer.oxe = this.wrapStyles;
		this.columnRects.Clear();
		this.wrapStyles.Clear();
		
		int colNum = CurrentSection().Columns.Count;
		float sum = 0;
		
		// Only columns of unequal width use ComputeColumnSpacing. Otherwise column heights are
		// summed until they reach this column's share of accumulatedHeight2. Example: 600 over 3
		// columns from index 0 gives a target of 200, and heights 80, 90 and 70 stop at 240.
		if (CurrentSection().PageSetup.EqualColumnWidth == false)
		{
			if (this.AreColumnsEqual() == false)
			{
				sum = this.ComputeColumnSpacing();
			}
			else
			{
				foreach (float wid in this.columnHeights)
				{
					sum += wid;
					if (sum >= (this.accumulatedHeight2 / (colNum - this.columnIndex)))
						break;
				}
			}
			
		}
		else
		{
			foreach (float colwid in this.columnHeights)
			{
				sum += colwid;
				if (sum >= (this.accumulatedHeight2 / (colNum - this.columnIndex)))
					break;
			}
			
		}
		
		// Recorded column widths are added once and then emptied, so a later call does not count
		// them again.
		if (columnWidths != null)
		{
			foreach (float w in this.columnWidths)
				sum += w;
			
			columnWidths.Clear();
		}
		
		// Rounded up to a whole unit, so 240.3 becomes 241.
		return (float)Math.Ceiling(sum);
	}
	
	/// <summary>
	/// Estimates the height for columns of unequal width. It uses the columns at the indices from
	/// FindMinColumnIndex (si) and FindMaxColumnIndex (sj), together with accumulatedHeight2 and
	/// columnWidth.
	/// </summary>
	private float ComputeColumnSpacing() {
		float shared_len = 0, columnwidth = 0, tempString = 0;
		
		int si = FindMinColumnIndex();
		int sj = FindMaxColumnIndex();
		float firstHeight = MeasureFirstItemHeight();
		
		float cjwid = CurrentSection().Columns[sj].Width - CurrentSection().Columns[si].Width;
		float result1 = 0;
		
		// Small width gap: accumulatedHeight2 is rescaled by columnWidth over the si width. Each
		// column's deviation from si, weighted by 2n−1 and then by n−1, is subtracted. Example:
		// n=2 with widths 100 and 120 and si=0 gives a deviation term of 3·20=60.
		if (cjwid < CurrentSection().Columns[si].Width)
		{
			shared_len = (columnWidth * accumulatedHeight2) / CurrentSection().Columns[si].Width - accumulatedHeight2;
			
			columnwidth = 0f;
			
			for (int index = 0; index <= (CurrentSection().Columns.Count - 1); index++)
			{
				columnwidth = columnwidth + (((2 * CurrentSection().Columns.Count) - 1) * Math.Abs(CurrentSection().Columns[index].Width - CurrentSection().Columns[si].Width));
			}
			
			result1 = shared_len - ((CurrentSection().Columns.Count - 1) * columnwidth);
		}
		else
		{
			if (sj < si)
			{
				result1 = cjwid * accumulatedHeight2 / columnWidth + CurrentSection().Columns.Count * CurrentSection().Columns[sj].Width / (cjwid * CurrentSection().Columns[si].Width);
			}
			else
			{
				result1 = cjwid * accumulatedHeight2 / columnWidth + cjwid * CurrentSection().Columns[si].Width / (CurrentSection().Columns.Count * CurrentSection().Columns[sj].Width);
				result1 -= firstHeight;
			}
			
			// The fractional digits of the width ratio are read from its invariant-culture string.
			// Example: a ratio of 1.5 gives "5", so with accumulatedHeight2 400 and n=2 the code
			// subtracts 5·400/(2·10)=100. A whole ratio has no '.' and subtracts nothing.
			float ccfactor = CurrentSection().Columns[sj].Width / CurrentSection().Columns[si].Width;
			string[] cnStr = ccfactor.ToString(CultureInfo.InvariantCulture).Split('.');
			tempString = 0f;
			
			if (cnStr.Length > 1)
			{
				tempString = (float)(Convert.ToDouble(cnStr[1]) * accumulatedHeight2) / (CurrentSection().Columns.Count * (float)Math.Pow(10, cnStr[1].Length));
			}
			
			result1 -= tempString;
		}
		
		return result1;
	}
	
	/// <summary>
	/// Returns the measured height of a fixed string in the break format of the first body item. A
	/// paragraph uses its own format and a table uses its first cell. Any other item yields 0.
	/// </summary>
	private float MeasureFirstItemHeight() {
		float result = 0;
		float shared_27 = 0;
		
		if (CurrentSection().Body.Items.FirstItem is Paragraph)
		{
			Paragraph para = CurrentSection().Body.Items.FirstItem as Paragraph;
			if (carryover.egw())
				shared_27 = carryover.MeasureText(BookmarkStart.b("̢", 14), carryover.MeasureFormat(para.BreakCharacterFormat), null).Height;
			else
				shared_27 = carryover.MeasureTextWithFont(BookmarkStart.b("̢", 14), para.BreakCharacterFormat.Font, null).Height;
			
			result = shared_27;
		} else { if (CurrentSection().Body.Items.FirstItem is WelriTec.Table) {
				WelriTec.Table table = CurrentSection().Body.Items.FirstItem as WelriTec.Table;
				
				if (carryover.egw())
					shared_27 = carryover.MeasureText(BookmarkStart.b("̢", 14), carryover.MeasureFormat(table.Rows[0].Cells[0].aye().BreakCharacterFormat), null).Height;
				else
					shared_27 = carryover.MeasureTextWithFont(BookmarkStart.b("̢", 14),
					                    table.Rows[0].Cells[0].aye().BreakCharacterFormat.Font, null).Height;
				
				result = shared_27;
				
				// The row height is used as an absolute value. Example: with a measured height of
				// 14, an Exactly row of 10 gives 10, and an AtLeast row of 20 gives 20.
				float rowHeight = table.Rows[0].Height >= 0f ? table.Rows[0].Height : -1f * table.Rows[0].Height;
				
				if (table.Rows[0].HeightType == TableRowHeightType.Exactly)
				{
					if (rowHeight < result)
						result = rowHeight;
				}
				else if (table.Rows[0].HeightType == TableRowHeightType.AtLeast)
				{
					if (rowHeight > result)
						result = rowHeight;
				}
			} }
		
		return result;
	}
	
	/// <summary>
	/// Compares each width with the one before it and stops at the first difference.
	/// </summary>
	private bool AreColumnsEqual() {
		float preWid = CurrentSection().Columns[0].Width;
		bool equalAll = true;
		
		
		foreach (WelriTec.Column cl in CurrentSection().Columns)
		{
			if (preWid != cl.Width)
			{equalAll = false;
				break;
			} else
			{
				preWid = cl.Width;
			}
		}
		
		
		return equalAll;
	}
	
	/// <summary>
	/// Balancing is considered only when a next section exists, starts without a break, and this
	/// section has more than one column. Otherwise columnsBalanced is cleared.
	/// </summary>
	private bool UpdateSectionBreaks(bool canBalance) {
		int sectionIndex = CurrentSection().Document.Sections.IndexOf(CurrentSection());
		
		if (sectionIndex >= CurrentSection().Document.Sections.Count - 1)
		{
			canBalance = false;
			columnsBalanced = false;
			return canBalance;
		}
		
		ISection nextSection = CurrentSection().Document.Sections[sectionIndex + 1];
		
		if (nextSection.BreakCode != SectionBreakType.NoBreak || CurrentSection().Columns.Count <= 1)
		{
			canBalance = false;
			columnsBalanced = false;
			return canBalance;
		}
		
		canBalance = false;
		columnRects = ColumnBalancer.oxd;
		
		// A null wrapStyles gets a fresh list and returns before ColumnBalancer.oxe is read back.
		if (wrapStyles == null)
		{
			wrapStyles = new List<TextWrappingStyle>();
			return canBalance;
		}
		
		wrapStyles = ColumnBalancer.oxe;
		
		// lastPageIndex makes this reset of the flow and balance flags run once per section, at
		// column 0.
		if (columnIndex == 0 && lastPageIndex != sectionIndex)
		{
			isColumnFlow = false;
			columnsBalanced = false;
			lastPageIndex = sectionIndex;
		}
		
		return canBalance;
	}
	
	// Class event, interface event and override event handler section.
	void LayoutBase.__n5feceb66ffc86f38d952786c(LayoutItem area) {
		ClearTrailingItems(area);
		RootBlock().lgt().iuc(area);
	}
	
	/// <summary>
	/// Handles children that are sections, or LayoutNodes whose cqd() is a section. If such a
	/// child's last item is a table with rows, the cells of its last row are cleared. Null children
	/// and empty items are skipped.
	/// </summary>
	private void ClearTrailingItems(LayoutItem parent) {
		for(int child = 0; child < parent.itl().Count; child++)
		{
			LayoutItem childItem = parent.itl().iue(child);
			if (childItem == null) continue;
			if (!(childItem.itk() is WelriTec.Section))
			{
				if (!(childItem.itk() is LayoutNode)) continue;
				if (!((childItem.itk() as LayoutNode).cqd() is WelriTec.Section)) continue;
			}
			if (childItem.itl().Count <= 0) continue;
			
			LayoutItem lastItem = childItem.itl().iue(childItem.itl().Count - 1);
			if (!(lastItem.itk() is WelriTec.Table)) continue;
			if (lastItem.itl().Count <= 0) continue;
			
			LayoutItem lastRow = lastItem.itl().iue(lastItem.itl().Count - 1);
			ClearCellFlags(lastRow);
		}
	}
	
	private void ClearCellFlags(LayoutItem row) {
		for(int all=0;all<row.itl().Count ;all++)
		{LayoutItem sub_r = row.itl().iue(all);
			if(sub_r== null) continue;
			if(sub_r.itk() is WelriTec.TableCell)
				(row.itl().iue(all).itk().__n6b86b273ff34fce19d6b804e() as CellLayout).agwy(false);
		}
	}
	
	/// <summary>
	/// Resolves the section from the node's first child, either directly or through cqd(), then
	/// fits it and processes the break. Staying in the same section returns true and clears
	/// hasPriorBreak. Otherwise the method switches to the new section and resets per-section
	/// state.
	/// </summary>
	bool LayoutBase.__n5feceb66ffc86f38d952786c(
		LayoutNode node,LayoutStatus status,LayoutItem area,ref bool isBreak){
		
		if(node==null)
			throw new ArgumentNullException(BookmarkStart.b("漛樝真䬡䀣䄥䴧帩漫䄭帯䘱唳張嘷弹主", 7));
		
		if (node.__n4e07408562bedb8b60ce05c1() < 1)
			throw new WelriTec.Documents.DLSException("Cannot process deep cycles in sections");
		
		LayoutItem2 areaTemp = node.__n5feceb66ffc86f38d952786c(0);
		
		ISection currentS = areaTemp as ISection;
		
		if (currentS == null)
		{
			LayoutNode next_iDoc = areaTemp as LayoutNode;
			if (next_iDoc != null)
				currentS = next_iDoc.cqd() as ISection;
		}
		
		bool fitted = FitItemToColumn(currentS, area, isBreak);
		
		// A failed fit with a pending break stops here, and currentSection is left unchanged.
		if (!fitted && currentS != null && isBreak)
			return false;
		
		if (currentS == null)
		{
			LayoutNode parentNode = areaTemp as LayoutNode;
			if (parentNode != null)
				currentS = parentNode.cqd() as ISection;
		}
		
		isBreak = ProcessBreakItem(area, isBreak, fitted);
		
		if (currentS == null)
			throw new WelriTec.Documents.DLSException(BookmarkStart.b("", 7));
		
		if (currentSection == currentS)
		{
			hasPriorBreak = false;
			return true;
		}
		
		// Runs before currentSection is reassigned, so the count subtracted from pages.Count comes
		// from the old section.
		RefreshPages(pages.Count - (currentSection as LayoutItem2).__n6b86b273ff34fce19d6b804e().__n35135aaa6cc23891b40cb3f3());
		
		currentSection = currentS;
		(currentSection as LayoutItem2).__n6b86b273ff34fce19d6b804e().__n6f4b6612125fb3a0daecd279(false);
		(currentSection as LayoutItem2).__n6b86b273ff34fce19d6b804e().__n785f3ec7eb32f30b90cd0fcf(false);
		(currentSection as LayoutItem2).__n6b86b273ff34fce19d6b804e().__n535fa30d7e25dd8a49f15367(false);
		
		// Runs after the switch, so the reset applies to the new section.
		ResetState();
		
		ApplyNoteOptions(false, 0);
		
		hasPriorBreak = true;
		
		return true;
	}
}
