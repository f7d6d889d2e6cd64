/*
 * Lays out a plain or sorted list, including nested sub-lists, onto one page or across several,
 * placing each item's marker and text. DrawAt, DrawAtPoint and DrawInBounds build one-page
 * parameters and pass them to jjc. LayoutPage runs one pass per page, raising begin/end page
 * events around LayoutItems. LayoutItems walks the items depth-first, and the vgq stack saves the
 * enclosing list, index, marker width and style whenever a sub-list is entered. LayoutItem
 * measures one item, stores any overflow in the LayoutState so the next pass resumes that item,
 * and calls the marker helpers, which read the current brush, pen, font and format from vgy, vgz,
 * vha and vhb.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using LanvoDex;
using LanvoDex.Graphics;
using LanvoDex.Lists;
using System.Drawing;

internal partial class PdfListLayouter : LayouterBase
	{
		
	/// <summary>
	/// The as cast yields null when jiz() returns something that is not a PdfListBase.
	/// </summary>
	public PdfListBase GetList()
		{
			return jiz() as PdfListBase;
		}
		
	/// <summary>
	/// vgx starts true. RaiseBeginPageLayout clears it once a begin-page handler has run, and after
	/// that LayoutPage no longer replaces the bounds with PaginateBounds.
	/// </summary>
	public PdfListLayouter(LanvoDex.Lists.PdfListBase A_0)
			:base(A_0)
		{
			this.vgq = new Stack<NestingState>();
			this.vgx = true;
		}
		
	/// <summary>
	/// The zero size is passed on as is; LayoutPage replaces an empty size only when the parameters
	/// carry a page.
	/// </summary>
	public void DrawAt(LanvoDex.Graphics.PdfCanvas A_0, float A_1, float A_2)
		{
			PointF location = new PointF(A_1, A_2);
			RectangleF layoutArea = new RectangleF(location, SizeF.Empty);
			this.DrawInBounds(A_0, layoutArea);
		}
		
	public void DrawAtPoint(LanvoDex.Graphics.PdfCanvas A_0, PointF A_1)
		{
			RectangleF layoutArea = new RectangleF(A_1, SizeF.Empty);
			this.DrawInBounds(A_0, layoutArea);
		}
		
	/// <summary>
	/// The canvas is stored before layout because LayoutPage replaces vgn only when a page is
	/// present. OnePage makes the page loop stop after its first pass.
	/// </summary>
	public void DrawInBounds(PdfCanvas A_0, RectangleF A_1)
		{
			if (A_0 == null)
			{
				throw new ArgumentNullException("canvas");
			}
			this.vgn = A_0;
			PdfLayoutParams @params = new PdfLayoutParams();
			@params.Bounds = A_1;
			@params.Format = new PdfTextLayout();
			@params.Format.Layout = PdfLayoutType.OnePage;
			this.jjc(@params);
		}
		
	protected override PdfLayoutResult LayoutPage(PdfLayoutParams A_0)
		{
			bool flag;
			this.vgv = A_0.Page;
			this.vgu = A_0.Bounds;
			RectangleF bounds = A_0.Bounds;
			// An empty size with a page fills the page's client area less the offset. For example,
			// client 595x842 with X=40 and Y=50 gives 555x792.
			if (bounds.Size == SizeF.Empty && this.vgv != null)
			{
				this.vgu.Size = this.vgv.GetClientSize();
				this.vgu.Width -= this.vgu.X;
				this.vgu.Height -= this.vgu.Y;
			}
			if (this.vgv != null)
			{
				this.vgn = this.vgv.Canvas;
			}
			// vhw false means no item is waiting to continue. vhx keeps the top Y that is reported
			// in the result.
			LayoutState layoutInfo_ = new LayoutState();
			layoutInfo_.vhw = false;
			layoutInfo_.vhx = this.vgu.Y;
			this.vgp = this.GetList();
			this.vgs = this.GetList().Indent;
			// List settings are applied first. Then only the brush and font fall back to black and
			// the default font when the list leaves them null.
			this.ApplyListStyle(this.GetList());
			if (this.GetList().Brush == null)
			{
				this.vgy = PdfBrushes.Black;
			}
			if (this.GetList().Font == null)
			{
				this.vha = PdfNewDocument.DefaultFont;
			}
			// For a sorted list the widest marker is measured once, so every number shares one
			// column of width vhc.
			if (this.vgp is PdfSortedList)
			{
				this.vhc = this.GetMaxMarkerWidth(this.vgp as PdfSortedList, this.vgq);
			}
			bool lbool_ = A_0.Format.Layout == PdfLayoutType.OnePage;
			// Each pass lays out one page. LayoutItems sets vgo once the last item of the
			// top-level list is done.
			while (!this.vgo)
			{
				// A begin-page handler that cancels skips layout for this page, and the check
				// below then ends the loop.
				flag = this.RaiseBeginPageLayout(this.vgu, this.vgv, this.vgp);
				layoutInfo_.vhx = this.vgu.Y;
				ListEndPageLayoutEventArgs param = null;
				if (!flag)
				{
					layoutInfo_ = this.LayoutItems(layoutInfo_);
					param = this.RaiseEndPageLayout(this.vgu, this.vgv, this.vgp);
					// A null result from RaiseEndPageLayout means no cancel and no next page.
					flag = param != null && param.Cancel;
				}
				if (lbool_ || flag)
				{
					break;
				}
				if (this.vgv == null || this.vgo)
				{
					continue;
				}
				// A next page supplied by the end-page handler takes precedence over the one from
				// jjc.
				if (param != null && param.NextPage != null)
				{
					this.vgv = param.NextPage;
				}
				else
				{
					this.vgv = this.jjc(this.vgv);
				}
				this.vgn = this.vgv.Canvas;
				RectangleF bounds2 = A_0.Bounds;
				if (bounds2.Size == SizeF.Empty)
				{
					this.vgu.Size = this.vgv.GetClientSize();
					this.vgu.Width -= this.vgu.X;
					this.vgu.Height -= this.vgu.Y;
				}
				// PaginateBounds is used for the following pages only while no begin-page handler
				// has replaced the bounds.
				if (A_0.Format != null && A_0.Format.UsePaginateBounds && this.vgx)
				{
					this.vgu = A_0.Format.PaginateBounds;
				}
			}
			// The stack is emptied so a later layout starts at the top level.
			this.vgq.Clear();
			float height_ = this.vgt;
			// The height is vgt, the sum of item heights that LayoutItems recorded on the final
			// pass.
			RectangleF recl = new RectangleF(this.vgu.X, layoutInfo_.vhx, this.vgu.Width, height_);
			PdfLayoutResult result = new PdfLayoutResult(this.vgv, recl);
			return result;
		}
		
	/// <summary>
	/// Measures each item's marker with the measuring flag set, numbering from Marker.StartNumber.
	/// With StartNumber 1 and three items it measures indexes 1, 2 and 3. An empty list returns -1.
	/// The marker's CurrentIndex is left at the last index measured.
	/// </summary>
	private float GetMaxMarkerWidth(PdfSortedList A_0, Stack<NestingState> A_1)
		{   
			float num = -1f;
			int i = 0;
			while (i < A_0.Items.Count)
			{
				PdfStringLayoutResult pdfStringLayoutResult = this.CreateOrderedMarkerResult(A_0, A_0.Items[i], i + A_0.Marker.StartNumber, A_1, true);
				bool flag = num < pdfStringLayoutResult.ActualSize.Width;
				if (flag)
				{
					num = pdfStringLayoutResult.ActualSize.Width;
				}
				i++;
			}
			return num;
		}
		
	/// <summary>
	/// Only non-null settings replace the current ones, so a nested list keeps whatever it does not
	/// set itself.
	/// </summary>
	private void ApplyListStyle(PdfListBase A_0)
		{
			if (A_0.Brush != null)
			{
				this.vgy = A_0.Brush;
			}
			if (A_0.Pen != null)
			{
				this.vgz = A_0.Pen;
			}
			if (A_0.Font != null)
			{
				this.vha = A_0.Font;
			}
			if (A_0.StringFormat != null)
			{
				this.vhb = A_0.StringFormat;
			}
		}
		
	/// <summary>
	/// Same rule for an item. It is applied just before entering the item's sub-list.
	/// </summary>
	private void ApplyItemStyle(PdfListItem A_0)
		{
			if (A_0.Brush != null)
			{
				this.vgy = A_0.Brush;
			}
			if (A_0.Pen != null)
			{
				this.vgz = A_0.Pen;
			}
			if (A_0.Font != null)
			{
				this.vha = A_0.Font;
			}
			if (A_0.StringFormat != null)
			{
				this.vhb = A_0.StringFormat;
			}
		}
		
	/// <summary>
	/// width_ starts at the top of the bounds and carries the current item's Y. y starts at the
	/// left of the bounds. left receives each item's height, and right sums those heights. Returns
	/// early with vhw true when an item overflows.
	/// </summary>
	private LayoutState LayoutItems(LayoutState A_0)
		{
			float left = 0f;
			float right = 0f;
			float width_ = this.vgu.Y;
			float y = this.vgu.X;
			// The available size is the bounds minus the current indent, and it changes as nesting
			// deepens or unwinds.
			this.vgw = this.vgu.Size;
			this.vgw.Width -= this.vgs;
			while (true)
			{
				// When the current list is exhausted, the loop pops back to the parent and resumes
				// after the item that owned the sub-list. For example, a sub-list entered at
				// parent index 2 resumes at index 3. Indent, marker width, style and list are
				// restored. An empty stack ends the layout.
				while (this.vgr >= this.vgp.Items.Count)
				{
					bool flag3 = this.vgq.Count == 0;
					if (flag3)
					{
						this.vgt = right;
						this.vgo = true;
						return A_0;
					}
					NestingState layoutParams_ = this.vgq.Pop();
					this.vgr = layoutParams_.vhp() + 1;
					this.vgs -= this.vgp.Indent;
					this.vgw.Width += this.vgp.Indent;
					this.vhc = layoutParams_.vho;
					this.vgy = layoutParams_.vht();
					this.vgz = layoutParams_.vhq();
					this.vha = layoutParams_.vhu();
					this.vhb = layoutParams_.vhv();
					this.vgp = layoutParams_.vhr();
				}
				PdfListItem pdfListItem = this.vgp.Items[this.vgr];
				// The begin-item event is skipped when resuming an item that overflowed the
				// previous page.
				if (this.vgv != null && !A_0.vhw)
				{
					this.RaiseBeginItemLayout(pdfListItem, this.vgv);
				}
				this.LayoutItem(ref A_0, y, this.vgp, this.vgr, this.vgs, this.vgq, pdfListItem, ref left, ref width_);
				right += left;
				// vgr is left unchanged, so the next page continues this same item.
				if (A_0.vhw)
				{
					return A_0;
				}
				if (this.vgv != null)
				{
					this.RaiseEndItemLayout(pdfListItem, this.vgv);
				}
				// The flag is reset so the next item draws its own marker.
				A_0.via = false;
				bool flag6 = pdfListItem.SubList == null || pdfListItem.SubList.Items.Count <= 0;
				if (!flag6)
				{
					bool flag7 = this.vgp is PdfSortedList;
					if (flag7)
					{
						PdfSortedList sortedList = this.vgp as PdfSortedList;
						// CurrentIndex is set before atwy() is read, and the result is stored with
						// the saved state. Hierarchical numbering later reads vhs() from each
						// saved state.
						sortedList.Marker.CurrentIndex = this.vgr;
						NestingState laypout_ = new NestingState(this.vgp, this.vgr, sortedList.Marker.atwy());
						laypout_.vhq(this.vgy);
						laypout_.vhq(this.vha);
						laypout_.vhq(this.vhb);
						laypout_.vhq(this.vgz);
						// The parent's marker column width is saved so it can be restored on pop.
						laypout_.vho = this.vhc;
						this.vgq.Push(laypout_);
					}
					else
					{
						NestingState laypout_2 = new NestingState(this.vgp, this.vgr);
						laypout_2.vhq(this.vgy);
						laypout_2.vhq(this.vha);
						laypout_2.vhq(this.vhb);
						laypout_2.vhq(this.vgz);
						this.vgq.Push(laypout_2);
					}
					this.vgp = pdfListItem.SubList;
					if (this.vgp is PdfSortedList)
					{
						this.vhc = this.GetMaxMarkerWidth(this.vgp as PdfSortedList, this.vgq);
					}
					// -1 becomes 0 after the increment at the end of the loop.
					this.vgr = -1;
					this.vgs += this.vgp.Indent;
					this.vgw.Width -= this.vgp.Indent;
					// Item style is applied before sub-list style, so the sub-list's own settings
					// win.
					this.ApplyItemStyle(pdfListItem);
					this.ApplyListStyle(this.vgp);
				}
				this.vgr++;
			}
		}
		
	/// <summary>
	/// A_1 is the left X and A_4 the indent. A_7 comes in as the previous item's height and goes
	/// out as this item's height. A_8 comes in as the previous Y and goes out as this item's Y. The
	/// item is placed at their sum, num2. num3 starts at the indent plus X and gains the marker
	/// width.
	/// </summary>
	private void LayoutItem(ref LayoutState A_0, float A_1, PdfListBase A_2, int A_3, float A_4, Stack<NestingState> A_5, PdfListItem A_6, ref float A_7, ref float A_8)
		{   
			PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
			PdfStringLayoutResult pdfStringLayoutResult = null;
			PdfStringLayoutResult pdfStringLayoutResult2 = null;
			bool flag = false;
			float num = A_2.TextIndent;
			float num2 = A_7 + A_8;
			float num3 = A_4 + A_1;
			float num4 = 0f;
			float num5 = 0f;
			SizeF sizeF = this.vgw;
			string text = A_6.Text;
			string lstring_ = null;
			PdfBrush brush = this.vgy;
			if (A_6.Brush != null)
			{
				brush = A_6.Brush;
			}
			PdfPen pen = this.vgz;
			if (A_6.Pen != null)
			{
				pen = A_6.Pen;
			}
			PdfFontBase pdfFontBase = this.vha;
			if (A_6.Font != null)
			{
				pdfFontBase = A_6.Font;
			}
			PdfStringFormat pdfStringFormat = this.vhb;
			if (A_6.StringFormat != null)
			{
				pdfStringFormat = A_6.StringFormat;
			}
			// Throws when a page is present and the space left is not positive or is narrower than
			// the font size.
			if ((this.vgw.Width <= 0f || this.vgw.Width < pdfFontBase.Size) && this.vgv != null)
			{
				throw new Exception();
			}
			// Remaining height shrinks by the previous item's height on each call.
			this.vgw.Height -= A_7;
			PdfMarkerBase marker = null;
			if (A_2 is PdfList)
			{
				marker = (A_2 as PdfList).Marker;
			}
			else
			{
				marker = (A_2 as PdfSortedList).Marker;
			}
			// On a continuation, the text and marker remainders saved on the previous page are
			// used instead.
			if (A_0.vhw)
			{
				text = A_0.vhy;
				lstring_ = A_0.vhz;
			}
			bool canDraw = true;
			// A custom-string marker that still has remaining text lays out only that remainder.
			if (lstring_ != null && marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
			{
				pdfStringLayoutResult = pdfStringLayouter.Layout(lstring_, this.GetMarkerFont(marker, A_6), this.GetMarkerStringFormat(marker, A_6), this.vgw);
				num3 += pdfStringLayoutResult.ActualSize.Width;
				A_0.vib = pdfStringLayoutResult.ActualSize.Width;
				num5 = pdfStringLayoutResult.ActualSize.Height;
				canDraw = true;
			}
			else
			{
				// Sorted lists take the shared column width vhc as the marker width, so text lines
				// up. On a page, the marker is drawn only if its height fits in the remaining
				// height.
				pdfStringLayoutResult = this.CreateMarkerResult(A_3, A_2, A_5, A_6);
				if (pdfStringLayoutResult != null)
				{
					if (A_2 is PdfSortedList)
					{
						num3 += this.vhc;
						A_0.vib = this.vhc;
					}
					else
					{
						num3 += pdfStringLayoutResult.ActualSize.Width;
						A_0.vib = pdfStringLayoutResult.ActualSize.Width;
					}
					num5 = pdfStringLayoutResult.ActualSize.Height;
					if (this.vgv != null)
					{
						canDraw = num5 < this.vgw.Height;
					}
					if (pdfStringLayoutResult.Empty)
					{
						canDraw = false;
					}
				}
				else
				{
					// A null result means an image or template marker. Its size was set to a
					// font-size square when the marker was created.
					PdfMarker unorderedMarker = marker as PdfMarker;
					num3 += unorderedMarker.Size.Width;
					A_0.vib = unorderedMarker.Size.Width;
					num5 = unorderedMarker.Size.Height;
					if (this.vgv != null)
					{
						canDraw = num5 < this.vgw.Height;
					}
				}
			}
			// When there is no marker remainder, this overrides the fit checks above.
			if (IsNullOrEmpty(lstring_))
			{
				canDraw = true;
			}
			if (text != null && canDraw)
			{
				// Text width is the available width minus marker width minus the item's
				// TextIndent, or the list's TextIndent when the item's is 0. For example, 400 - 20
				// - 5 = 375.
				sizeF = this.vgw;
				sizeF.Width -= A_0.vib;
				if (A_6.TextIndent != 0f)
				{
					sizeF.Width -= A_6.TextIndent;
				}
				else
				{
					sizeF.Width -= num;
				}
				if ((sizeF.Width <= 0f || sizeF.Width < pdfFontBase.Size) && this.vgv != null)
				{
					throw new Exception();
				}
				float textX = num3;
				// For right-to-left markers, X moves back by the marker width, and by the indent
				// too for right or center alignment.
				if (marker.RightToLeft)
				{
					textX -= A_0.vib;
					if (pdfStringFormat != null && (pdfStringFormat.Alignment == PdfTextAlignment.Right || pdfStringFormat.Alignment == PdfTextAlignment.Center))
					{
						textX -= A_4;
					}
				}
				else if (A_6.TextIndent != 0f)
				{
					textX += A_6.TextIndent;
				}
				else
				{
					textX += num;
				}
				// Without a page, alignment is forced to Left on the object that Clone returns.
				if (this.vgv == null && pdfStringFormat != null)
				{
					pdfStringFormat = pdfStringFormat.Clone() as PdfStringFormat;
					pdfStringFormat.Alignment = PdfTextAlignment.Left;
				}
				pdfStringLayoutResult2 = pdfStringLayouter.Layout(text, pdfFontBase, pdfStringFormat, sizeF);
				RectangleF layoutRectangle = new RectangleF(textX, num2, sizeF.Width, sizeF.Height);
				this.vgn.bvc(pdfStringLayoutResult2, pdfFontBase, pen, brush, layoutRectangle, pdfStringFormat);
				A_8 = num2;
				num4 = pdfStringLayoutResult2.ActualSize.Height;
			}
			// The row height is the taller of text and marker. For example, text 30 and marker 12
			// give 30.
			A_7 = (num4 < num5) ? num5 : num4;
			bool hasRemainder = (pdfStringLayoutResult2 != null && !IsNullOrEmpty(pdfStringLayoutResult2.Remainder))
				|| (pdfStringLayoutResult != null && !IsNullOrEmpty(pdfStringLayoutResult.Remainder));
			if (!hasRemainder && canDraw)
			{
				A_0.vhw = false;
			}
			else
			{
				// On overflow the heights and Y are reset, the remainders are saved, and vhx and
				// vgu.Y go to 0 so the next page starts at its top.
				A_8 = 0f;
				A_7 = 0f;
				if (pdfStringLayoutResult2 != null)
				{
					A_0.vhy = pdfStringLayoutResult2.Remainder;
					// If none of the text fit, the marker is not drawn on this page.
					if (pdfStringLayoutResult2.Remainder == A_6.Text)
					{
						canDraw = false;
					}
				}
				else if (canDraw)
				{
					A_0.vhy = null;
				}
				else
				{
					A_0.vhy = A_6.Text;
				}
				if (pdfStringLayoutResult != null)
				{
					A_0.vhz = pdfStringLayoutResult.Remainder;
				}
				else
				{
					A_0.vhz = null;
				}
				A_0.vhw = true;
				A_0.vhx = 0f;
				this.vgu.Y = 0f;
			}
			if (pdfStringLayoutResult2 != null)
			{
				// vic is the marker's anchor X: where the text area starts, shifted to where the
				// aligned text actually begins. For example, center with num3 100, width 300 and
				// text 120 gives 100 + 150 - 60 = 190.
				A_0.vic = num3;
				if (pdfStringFormat != null)
				{
					PdfTextAlignment alignment = pdfStringFormat.Alignment;
					if (alignment == PdfTextAlignment.Center)
					{
						A_0.vic = num3 + sizeF.Width / 2f - pdfStringLayoutResult2.ActualSize.Width / 2f;
					}
					else if (alignment == PdfTextAlignment.Right)
					{
						A_0.vic = num3 + sizeF.Width - pdfStringLayoutResult2.ActualSize.Width;
					}
				}
				// Right to left, the anchor moves past the end of the text plus the text indent,
				// and back by A_4 for right or center alignment.
				if (marker.RightToLeft)
				{
					A_0.vic += pdfStringLayoutResult2.ActualSize.Width;
					if (A_6.TextIndent != 0f)
					{
						A_0.vic += A_6.TextIndent;
					}
					else
					{
						A_0.vic += num;
					}
					if (pdfStringFormat != null && (pdfStringFormat.Alignment == PdfTextAlignment.Right || pdfStringFormat.Alignment == PdfTextAlignment.Center))
					{
						A_0.vic -= A_4;
					}
				}
			}
			// Custom-string markers are drawn on every call that has a marker result, including
			// continuations, and the method ends here.
			if (marker is PdfMarker && (marker as PdfMarker).Style == PdfUnorderedMarkerStyle.CustomString)
			{
				if (pdfStringLayoutResult != null)
				{
					flag = this.DrawMarker(A_2, A_6, pdfStringLayoutResult, num2, A_0.vic);
					A_0.via = true;
					A_0.vib = pdfStringLayoutResult.ActualSize.Width;
				}
				return;
			}
			// Other markers are drawn once per item. via stays set on continuation pages and is
			// cleared only after the item completes.
			if (canDraw && !A_0.via)
			{
				flag = this.DrawMarker(A_2, A_6, pdfStringLayoutResult, num2, A_0.vic);
				A_0.via = flag;
				if (A_2 is PdfSortedList)
				{
					A_0.vib = pdfStringLayoutResult.ActualSize.Width;
				}
				else
				{
					A_0.vib = (marker as PdfMarker).Size.Width;
				}
			}
		}
		
	private static bool IsNullOrEmpty(string A_0)
		{
			return A_0 == null || A_0 == string.Empty;
		}
		
	private void RaiseEndItemLayout(PdfListItem A_0, PdfPageBase A_1)
		{
			// Item events are sent through GetList().atxp. The page may be null when drawing
			// straight to a canvas.
			EndItemLayoutEventArgs param = new EndItemLayoutEventArgs(A_0, A_1);
			this.GetList().atxp(param);
		}
		
	private void RaiseBeginItemLayout(PdfListItem A_0, PdfPageBase A_1)
		{
			BeginItemLayoutEventArgs param = new BeginItemLayoutEventArgs(A_0, A_1);
			this.GetList().atxp(param);
		}
		
	/// <summary>
	/// Raised only when the list's RaiseEndPageLayout flag is set and there is a page. Otherwise
	/// returns null.
	/// </summary>
	private ListEndPageLayoutEventArgs RaiseEndPageLayout(RectangleF A_0, PdfPageBase A_1, PdfListBase A_2)
		{
			ListEndPageLayoutEventArgs result = null;
			bool raiseEndPageLayout = this.GetList().RaiseEndPageLayout;
			if (raiseEndPageLayout && A_1 != null)
			{
				PdfLayoutResult result2 = new PdfLayoutResult(A_1, A_0);
				result = new ListEndPageLayoutEventArgs(result2, A_2);
				this.GetList().bja(result);
			}
			return result;
		}
		
	/// <summary>
	/// Bounds changed by a handler are adopted into vgu, and vgx is cleared so PaginateBounds no
	/// longer overrides them.
	/// </summary>
	private bool RaiseBeginPageLayout(RectangleF A_0, PdfPageBase A_1, PdfListBase A_2)
		{
			bool result = false;
			bool raiseBeginPageLayout = this.GetList().RaiseBeginPageLayout;
			if (raiseBeginPageLayout && A_1 != null)
			{
				ListBeginPageLayoutEventArgs listBeginPageLayoutEventArgs = new ListBeginPageLayoutEventArgs(A_0, A_1, A_2);
				this.GetList().bja(listBeginPageLayoutEventArgs);
				result = listBeginPageLayoutEventArgs.Cancel;
				this.vgu = listBeginPageLayoutEventArgs.Bounds;
				this.vgx = false;
			}
			return result;
		}
		
	/// <summary>
	/// Sorted lists get the drawing variant of the ordered marker (flag false). Other lists get the
	/// unordered marker, whose ref size is discarded here.
	/// </summary>
	private PdfStringLayoutResult CreateMarkerResult(int A_0, PdfListBase A_1, Stack<NestingState> A_2, PdfListItem A_3)
		{
			PdfStringLayoutResult result = null;
			bool flag = A_1 is PdfSortedList;
			if (flag)
			{
				result = this.CreateOrderedMarkerResult(A_1, A_3, A_0, A_2, false);
			}
			else
			{
				SizeF empty = SizeF.Empty;
				result = this.CreateUnorderedMarkerResult(A_1, A_3, ref empty);
			}
			return result;
		}
		
	/// <summary>
	/// CustomString lays out marker.Text. Image and template styles produce no layout result, only
	/// a font-size square in A_2 and marker.Size. Every other style lays out atzr() in ZapfDingbats
	/// at the font size. With a pen, cci grows by the pen width on each side, so width 1 adds 2 to
	/// each dimension.
	/// </summary>
	private PdfStringLayoutResult CreateUnorderedMarkerResult(PdfListBase A_0, PdfListItem A_1, ref SizeF A_2)
		{
			PdfMarker marker = (A_0 as PdfList).Marker;
			PdfStringLayoutResult result = null;
			PdfFontBase pdfFontBase = this.GetMarkerFont(marker, A_1);
			PdfStringFormat pdfStringFormat = this.GetMarkerStringFormat(marker, A_1);
			PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
			switch (marker.Style)
			{
			case PdfUnorderedMarkerStyle.CustomString:
				result = pdfStringLayouter.Layout(marker.Text, pdfFontBase, pdfStringFormat, this.vgw);
				break;
			case PdfUnorderedMarkerStyle.CustomImage:
			case PdfUnorderedMarkerStyle.CustomTemplate:
				A_2 = new SizeF(pdfFontBase.Size, pdfFontBase.Size);
				marker.Size = A_2;
				break;
			default:
				PdfFont unicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, pdfFontBase.Size);
				result = pdfStringLayouter.Layout(marker.atzr(), unicodeFont, null, this.vgw);
				marker.Size = result.ActualSize;
				if (marker.Pen != null)
				{
					float width = result.ActualSize.Width;
					SizeF size_ = result.ActualSize;
					result.cci = new SizeF(width + 2f * marker.Pen.Width, size_.Height + 2f * marker.Pen.Width);
				}
				break;
			}
			return result;
		}
		
	/// <summary>
	/// Builds atwy() plus Suffix, or an empty string when the style is None. With hierarchy on,
	/// saved states are visited from innermost out. Each one prefixes its vhs() and that parent
	/// marker's Delimiter, so "2", "." and "1)" give "2.1)". The walk stops at a non-sorted parent,
	/// a None style, or a parent without MarkerHierarchy.
	/// </summary>
	private PdfStringLayoutResult CreateOrderedMarkerResult(PdfListBase A_0, PdfListItem A_1, int A_2, Stack<NestingState> A_3, bool A_4)
		{
			PdfSortedList pdfSortedList = A_0 as PdfSortedList;
			PdfOrderedMarker marker = pdfSortedList.Marker;
			marker.CurrentIndex = A_2;
			string item = string.Empty;
			if (pdfSortedList.Marker.Style != PdfNumberStyle.None)
			{
				item = pdfSortedList.Marker.atwy() + pdfSortedList.Marker.Suffix;
			}
			bool hierarchy = pdfSortedList.MarkerHierarchy;
			if (hierarchy)
			{
				foreach (NestingState current in A_3.ToArray())
				{
					pdfSortedList = current.vhr() as PdfSortedList;
					if (pdfSortedList == null || pdfSortedList.Marker.Style == PdfNumberStyle.None)
					{
						break;
					}
					marker = pdfSortedList.Marker;
					item = current.vhs() + marker.Delimiter + item;
					if (!pdfSortedList.MarkerHierarchy)
					{
						break;
					}
				}
			}
			PdfStringLayouter pdfStringLayouter = new PdfStringLayouter();
			// The loop reassigned these, so they are read again from A_0.
			pdfSortedList = A_0 as PdfSortedList;
			marker = pdfSortedList.Marker;
			PdfFontBase pdfFontBase2 = this.GetMarkerFont(marker, A_1);
			PdfStringFormat pdfStringFormat = this.GetMarkerStringFormat(marker, A_1);
			SizeF clientSize = new SizeF(this.vgw.Width, this.vgw.Height);
			// Measuring (A_4 true) uses the full width and the unaligned format. Drawing clamps
			// the width to vhc and aligns it.
			if (!A_4)
			{
				clientSize.Width = this.vhc;
				pdfStringFormat = this.AlignMarkerFormat(marker, pdfStringFormat);
			}
			PdfStringLayoutResult result = pdfStringLayouter.Layout(item, pdfFontBase2, pdfStringFormat, clientSize);
			return result;
		}
		
	/// <summary>
	/// Without its own marker format, the number is right-aligned (left-aligned for right to left)
	/// so it sits against the text. Without a page, alignment is forced to Left.
	/// </summary>
	private PdfStringFormat AlignMarkerFormat(PdfOrderedMarker A_0, PdfStringFormat A_1)
		{
			if (A_1 != null)
			{
				A_1 = (A_1.Clone() as PdfStringFormat);
			}
			else
			{
				A_1 = new PdfStringFormat();
			}
			if (A_0.StringFormat == null)
			{
				A_1.Alignment = PdfTextAlignment.Right;
				bool rightToLeft = A_0.RightToLeft;
				if (rightToLeft)
				{
					A_1.Alignment = PdfTextAlignment.Left;
				}
			}
			if (this.vgv == null && A_1 != null)
			{
				A_1 = (A_1.Clone() as PdfStringFormat);
				A_1.Alignment = PdfTextAlignment.Left;
			}
			return A_1;
		}
		
	/// <summary>
	/// When the list font is larger than the marker's cci height, Y moves down by half the
	/// difference. For example, font 12 and height 8 shift it by 2. This method always returns
	/// true.
	/// </summary>
	private bool DrawMarker(PdfListBase A_0, PdfListItem A_1, PdfStringLayoutResult A_2, float A_3, float A_4)
		{
			bool flag = A_0 is PdfSortedList;
			if (flag)
			{
				if (A_0.Font != null && A_2 != null && A_0.Font.Size > A_2.cci.Height)
				{
					A_3 += A_0.Font.Size / 2f - A_2.cci.Height / 2f;
					A_2.cci.Height += A_3;
				}
				this.DrawOrderedMarker(A_0, A_2, A_1, A_4, A_3);
			}
			else
			{
				if (A_0.Font != null && A_2 != null && A_0.Font.Size > A_2.cci.Height)
				{
					A_3 += A_0.Font.Size / 2f - A_2.cci.Height / 2f;
					A_2.cci.Height += A_3;
				}
				this.DrawUnorderedMarker(A_0, A_2, A_1, A_4, A_3);
			}
			return true;
		}
		
	/// <summary>
	/// The marker's right edge is placed at the anchor A_3. Custom strings go to vgn.bvc. Other
	/// glyphs get a ZapfDingbats UnicodeFont and are passed to atzr with the canvas. A null result
	/// means a font-size square. Always returns null.
	/// </summary>
	private PdfStringLayoutResult DrawUnorderedMarker(PdfListBase A_0, PdfStringLayoutResult A_1, PdfListItem A_2, float A_3, float A_4)
		{
            PdfList pdfList = A_0 as PdfList;
			PdfMarker marker = pdfList.Marker;
			PdfFontBase pdfFontBase = this.GetMarkerFont(marker, A_2);
			PdfPen pen = this.GetMarkerPen(marker, A_2);
			PdfBrush pdfBrush = this.GetMarkerBrush(marker, A_2);
			PdfStringFormat format = this.GetMarkerStringFormat(marker, A_2);
			PointF location = default(PointF);
			if (A_1 != null)
			{
				location = new PointF(A_3 - A_1.ActualSize.Width, A_4);
				marker.Size = A_1.ActualSize;
				if (marker.Style == PdfUnorderedMarkerStyle.CustomString)
				{
					RectangleF layout_ = new RectangleF(location, A_1.ActualSize);
					this.vgn.bvc(A_1, pdfFontBase, pen, pdfBrush, layout_, format);
				}
				else
				{
					marker.UnicodeFont = new PdfFont(PdfFontFamily.ZapfDingbats, pdfFontBase.Size);
					marker.atzr(this.vgn, location, pdfBrush, pen);
				}
			}
			else
			{
				marker.Size = new SizeF(pdfFontBase.Size, pdfFontBase.Size);
				location = new PointF(A_3 - pdfFontBase.Size, A_4);
				marker.atzr(this.vgn, location, pdfBrush, pen);
			}
			return null;
		}

		/// <summary>
		/// The marker occupies a column of width vhc that ends at the anchor, so the aligned
		/// numbers line up.
		/// </summary>
		private PdfStringLayoutResult DrawOrderedMarker(PdfListBase A_0, PdfStringLayoutResult A_1, PdfListItem A_2, float A_3, float A_4)
		{
			PdfSortedList pdfSortedList = A_0 as PdfSortedList;
			PdfOrderedMarker marker = pdfSortedList.Marker;
			PdfFontBase pdfFontBase = this.GetMarkerFont(marker, A_2);
			PdfStringFormat format = this.GetMarkerStringFormat(marker, A_2);
			PdfPen pen = this.GetMarkerPen(marker, A_2);
			PdfBrush pdfBrush = this.GetMarkerBrush(marker, A_2);
			PointF location = new PointF(A_3 - this.vhc, A_4);
			RectangleF layout_ = new RectangleF(location, A_1.ActualSize);
			layout_.Width = this.vhc;
			format = this.AlignMarkerFormat(marker, format);
			this.vgn.bvc(A_1, pdfFontBase, pen, pdfBrush, layout_, format);
			return A_1;
		}
		
	/// <summary>
	/// Precedence is marker, then item, then the current vha. The choice is written back to
	/// marker.Font, so later items of the same list take it without consulting their own font.
	/// </summary>
	private PdfFontBase GetMarkerFont(PdfMarkerBase A_0, PdfListItem A_1)
		{
			PdfFontBase pdfFontBase = A_0.Font;
			if (A_0.Font == null)
			{
				pdfFontBase = A_1.Font;
				if (A_1.Font == null)
				{
					pdfFontBase = this.vha;
				}
			}
			A_0.Font = pdfFontBase;
			return pdfFontBase;
		}
		
	/// <summary>
	/// Same marker, item, current-value precedence, without writing back. The pen and brush getters
	/// below follow it too.
	/// </summary>
	private PdfStringFormat GetMarkerStringFormat(PdfMarkerBase A_0, PdfListItem A_1)
		{
			PdfStringFormat pdfStringFormat = A_0.StringFormat;
			if (A_0.StringFormat == null)
			{
				pdfStringFormat = A_1.StringFormat;
				if (A_1.StringFormat == null)
				{
					pdfStringFormat = this.vhb;
				}
			}
			return pdfStringFormat;
		}
		
	private PdfPen GetMarkerPen(PdfMarkerBase A_0, PdfListItem A_1)
		{
			PdfPen pdfPen = A_0.Pen;
			if (A_0.Pen == null)
			{
				pdfPen = A_1.Pen;
				if (A_1.Pen == null)
				{
					pdfPen = this.vgz;
				}
			}
			return pdfPen;
		}
		
	private PdfBrush GetMarkerBrush(PdfMarkerBase A_0, PdfListItem A_1)
		{
			PdfBrush pdfBrush = A_0.Brush;
			if (A_0.Brush == null)
			{
				pdfBrush = A_1.Brush;
				if (A_1.Brush == null)
				{
					pdfBrush = this.vgy;
				}
			}
			return pdfBrush;
		}
	}
