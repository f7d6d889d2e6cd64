/*
 * Lays out and paints table-cell and page decoration: it finds where vertical cell merges end,
 * maps a cell's horizontal position onto another row, and decides which of two touching cell
 * borders wins. Page painting fills the background, stretches a background image over the page,
 * and draws picture or text watermarks. The watermark area comes from the header/footer bounds.
 * Text watermarks are drawn into an off-screen bitmap, optionally faded, then drawn either through
 * ᜐ() or, when byx() is true, through ᜍ().ᜀ.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Rendering;


internal partial class ParagraphLayouter : RendererBase , IDisposable
{
	/// <summary>
	/// Returns true only when every cell below rowIndex at the same index continues the merge all
	/// the way to the table's last row. A row that is too short or a cell that does not continue
	/// ends the walk with false. If rowIndex is already the last row, the loop never runs and the
	/// result is false.
	/// </summary>
	private bool IsBottomOfVerticalMerge ( TableCell cell , int rowIndex )
	{
		if ( cell == null || rowIndex < 0 )
		{
			return false ;
		}
		if ( cell.CellFormat.VerticalMerge == CellMerge.None )
		{
			return false ;
		}
		int cellIndex = cell.amc ( ) ;
		Table table = cell.OwnerRow.OwnerTable ;
		TableRow lastRow = table.Rows.LastItem as TableRow ;
		int rowCount = table.Rows.Count ;
		for ( int i = rowIndex + 1 ; i < rowCount ; i ++ )
		{
			TableRow row = table.Rows [ i ] ;
			if ( cellIndex >= row.Cells.Count )
			{
				return false ;
			}
			TableCell nextCell = row.Cells [ cellIndex ] ;
			// A cell below that does not continue the merge ends it before the last row.
			if ( nextCell.CellFormat.VerticalMerge != CellMerge.Continue )
			{
				return false ;
			}
			if ( row == lastRow )
			{
				return true ;
			}
		}
		return false ;
	}

	/// <summary>
	/// Does nothing once either LeftBound or TopBound is set, so the values are computed at most
	/// once. Each bound is set only when the page border on that side has a style.
	/// </summary>
	private void MeasureMarginSpace ( Section section , LayoutBlock block )
	{
		if ( this.LeftBound != float.MinValue )
		{
			return ;
		}
		if ( this.TopBound != float.MinValue )
		{
			return ;
		}
		PageSetup pageSetup = section.PageSetup ;
		RectangleF bounds = block.Section . HeaderFooters . ItemAt ( 0 ) . Bounds ( ) ;
		float leftSpace = pageSetup.Borders.Left.Space ;
		float rightSpace = pageSetup.Borders.Right.Space ;
		if ( pageSetup.Borders.Left.BorderType != BorderStyle.None )
		{
			this.LeftBound = bounds.X - leftSpace ;
		}
		if ( pageSetup.Borders.Right.BorderType != BorderStyle.None )
		{
			// TopBound is set from the right border here: client width plus header/footer X plus
			// the right border's spacing.
			this.TopBound = pageSetup.ClientWidth + bounds.X + rightSpace ;
		}
	}

	/// <summary>
	/// The search starts at the block's parent, not the block itself, and climbs until it reaches a
	/// block whose owner is a TableRow.
	/// </summary>
	private LayoutBlock GetOutermostParent ( LayoutBlock block )
	{
		LayoutBlock parent = block.Parent ( ) ;
		while ( !( parent.Owner ( ) is TableRow ) )
		{
			parent = parent.Parent ( ) ;
		}
		return parent ;
	}

	/// <summary>
	/// Adds up the widths of the cells before cellIndex in the cell's own row, then walks row
	/// rowIndex until its running width reaches that offset. For example, own-row widths 100,50
	/// with cellIndex 1 give an offset of 100. Other-row widths 60,40,50 meet the offset exactly at
	/// i=1 and return 2, while widths 60,80 pass it at i=1 and return 1.
	/// </summary>
	private int GetCellIndexAtWidth ( TableCell cell , int cellIndex , int rowIndex )
	{
		int result = 0 ;
		float offset = 0f ;
		for ( int i = 0 ; i < cellIndex ; i ++ )
		{
			offset += cell.OwnerRow.Cells [ i ] . LayoutWidth ;
		}
		float width = 0f ;
		for ( int i = 0 ; i < cell.OwnerRow.OwnerTable.Rows [ rowIndex ] . Cells.Count ; i ++ )
		{
			width += cell.OwnerRow.OwnerTable.Rows [ rowIndex ] . Cells [ i ] . LayoutWidth ;
			// An exact match means the offset sits on a cell edge, so the next cell is returned,
			// or i itself when i is the row's last cell.
			if ( offset == width )
			{
				if ( i == cell.OwnerRow.OwnerTable.Rows [ rowIndex ] . Cells.Count - 1 )
				{
					return i ;
				}
				result = i + 1 ;
				return result ;
			}
			if ( offset < width )
			{
				result = i ;
				return result ;
			}
		}
		// Reached only when the offset lies beyond the row's total width; the result is then 0.
		return result ;
	}

	/// <summary>
	/// True when the previous cell's right border is strictly wider than this cell's left border.
	/// If this side has no style, info.VerticalBorder() stands in for it, and likewise for the
	/// neighbour.
	/// </summary>
	private bool IsLeftBorderWider ( TableCell cell , BorderInfo info , int cellIndex )
	{
		bool result = false ;
		Borders borders = cell.CellFormat.Borders ;
		if ( cellIndex <= 0 )
		{
			return result ;
		}
		if ( borders.Left.BorderType == BorderStyle.None )
		{
			result = info.VerticalBorder ( ) . LineWidth < cell.OwnerRow.Cells [ cellIndex - 1 ] . CellFormat.Borders.Right.LineWidth ;
		}
		else if ( cell.OwnerRow.Cells [ cellIndex - 1 ] . CellFormat.Borders.Right.BorderType == BorderStyle.None )
		{
			result = borders.Left.LineWidth < info.VerticalBorder ( ) . LineWidth ;
		}
		else
		{
			result = borders.Left.LineWidth < cell.OwnerRow.Cells [ cellIndex - 1 ] . CellFormat.Borders.Right.LineWidth ;
		}
		return result ;
	}

	/// <summary>
	/// Compares this cell's right border with the next cell's left border using &lt;=. Together
	/// with the strict &lt; in IsLeftBorderWider, this makes exactly one side of a shared edge win
	/// when the widths are equal.
	/// </summary>
	private bool IsRightBorderWider ( TableCell cell , BorderInfo info , int cellIndex , int cellCount , int nextIndex )
	{
		bool result = false ;
		Borders borders = cell.CellFormat.Borders ;
		if ( cellIndex >= cellCount )
		{
			return result ;
		}
		if ( borders.Right.BorderType == BorderStyle.None )
		{
			result = info.VerticalBorder ( ) . LineWidth <= cell.OwnerRow.Cells [ nextIndex ] . CellFormat.Borders.Left.LineWidth ;
		}
		else if ( cell.OwnerRow.Cells [ nextIndex ] . CellFormat.Borders.Left.BorderType == BorderStyle.None )
		{
			result = borders.Right.LineWidth <= info.VerticalBorder ( ) . LineWidth ;
		}
		else
		{
			result = borders.Right.LineWidth <= cell.OwnerRow.Cells [ nextIndex ] . CellFormat.Borders.Left.LineWidth ;
		}
		return result ;
	}

	/// <summary>
	/// Compares this cell's top border with the bottom border of the cell above, with a strict
	/// &lt;. It is always false for already-measured blocks, for the first row, and when the row
	/// above has no cell at cellIndex.
	/// </summary>
	private bool IsBottomBorderWider ( TableCell cell , BorderInfo info , int cellIndex , int rowIndex , LayoutBlock block )
	{
		bool result = false ;
		Borders borders = cell.CellFormat.Borders ;
		if ( block.IsMeasured )
		{
			return result ;
		}
		if ( rowIndex <= 0 )
		{
			return result ;
		}
		if ( cellIndex >= cell.OwnerRow.OwnerTable.Rows [ rowIndex - 1 ] . Cells.Count )
		{
			return result ;
		}
		if ( borders.Top.BorderType == BorderStyle.None )
		{
			result = info.HorizontalBorder ( ) . LineWidth < cell.OwnerRow.OwnerTable.Rows [ rowIndex - 1 ] . Cells [ cellIndex ] . CellFormat.Borders.Bottom.LineWidth ;
		}
		else if ( cell.OwnerRow.OwnerTable.Rows [ rowIndex - 1 ] . Cells [ cellIndex ] . CellFormat.Borders.Bottom.BorderType == BorderStyle.None )
		{
			result = borders.Top.LineWidth < info.HorizontalBorder ( ) . LineWidth ;
		}
		else
		{
			result = borders.Top.LineWidth < cell.OwnerRow.OwnerTable.Rows [ rowIndex - 1 ] . Cells [ cellIndex ] . CellFormat.Borders.Bottom.LineWidth ;
		}
		return result ;
	}

	/// <summary>
	/// Compares this cell's bottom border with the top border of the cell in nextRowIndex. The
	/// &lt;= pairs with the strict &lt; above, so ties between rows are settled consistently.
	/// </summary>
	private bool IsTopBorderWider ( TableCell cell , BorderInfo info , int cellIndex , int rowIndex , int rowCount , int nextRowIndex )
	{
		bool result = false ;
		Borders borders = cell.CellFormat.Borders ;
		if ( rowIndex >= rowCount )
		{
			return result ;
		}
		if ( cellIndex >= cell.OwnerRow.OwnerTable.Rows [ nextRowIndex ] . Cells.Count )
		{
			return result ;
		}
		if ( borders.Bottom.BorderType == BorderStyle.None )
		{
			result = info.HorizontalBorder ( ) . LineWidth <= cell.OwnerRow.OwnerTable.Rows [ nextRowIndex ] . Cells [ cellIndex ] . CellFormat.Borders.Top.LineWidth ;
		}
		else if ( cell.OwnerRow.OwnerTable.Rows [ nextRowIndex ] . Cells [ cellIndex ] . CellFormat.Borders.Top.BorderType == BorderStyle.None )
		{
			result = borders.Bottom.LineWidth <= info.HorizontalBorder ( ) . LineWidth ;
		}
		else
		{
			result = borders.Bottom.LineWidth <= cell.OwnerRow.OwnerTable.Rows [ nextRowIndex ] . Cells [ cellIndex ] . CellFormat.Borders.Top.LineWidth ;
		}
		return result ;
	}

	internal void FillBackground ( Color color , int width , int height )
	{
		if ( this.byx ( ) )
		{
			this.ᜍ ( ) . ᜀ ( color , new RectangleF ( 0f , 0f , width , height ) ) ;
			return ;
		}
		using ( SolidBrush brush = new SolidBrush ( color ) )
		{
			// White is skipped on the ᜐ() path, so a white background costs no fill.
			if ( color != Color.White )
			{
				this.ᜐ ( ) . FillRectangle ( brush , new Rectangle ( 0 , 0 , width , height ) ) ;
			}
		}
	}

	internal void DrawBackgroundImage ( Image image , PageSetup pageSetup )
	{
		// The image is stretched to the full page size from the origin, whatever its own aspect
		// ratio.
		this.ᜐ ( ) . DrawImage ( image , 0f , 0f , pageSetup.PageSize.Width , pageSetup.PageSize.Height ) ;
	}

	internal void DrawWatermark ( WatermarkBase watermark , PageLayoutCalculator layout )
	{
		if ( watermark == null )
		{
			return ;
		}
		float x = layout.HeaderFooters . ItemAt ( 2 ) . Bounds ( ) . X ;
		float y = layout.HeaderFooters . ItemAt ( 2 ) . Bounds ( ) . Y ;
		float width = layout.Layout . ClientWidth ;
		float bottom = layout.HeaderFooters . ItemAt ( 1 ) . Bounds ( ) . Y ;
		// The height is the distance between the Y of item 2 and the Y of item 1. Watermark types
		// other than the three listed draw nothing.
		RectangleF bounds = new RectangleF ( x , y , width , bottom - layout.HeaderFooters . ItemAt ( 2 ) . Bounds ( ) . Y ) ;
		switch ( watermark.Type )
		{
		case WatermarkType.NoWatermark:
			return ;
		case WatermarkType.PictureWatermark:
			this.DrawPictureWatermark ( watermark as PictureWatermark , layout , bounds ) ;
			return ;
		case WatermarkType.TextWatermark:
			this.DrawTextWatermark ( watermark as TextWatermark , bounds ) ;
			return ;
		}
	}

	private void DrawTextWatermark ( TextWatermark watermark , RectangleF bounds )
	{
		float fontSize ;
		// The font size is refitted when it is 1, or when the pixel width divided by 20 and
		// truncated differs from the truncated shape width. For example, 4000 pixels gives 200
		// against a width of 150, so the size is refitted.
		if ( watermark.FontSize == 1f
			|| ( watermark.ShapeWidthInPixels != -1 && ( int ) ( watermark.ShapeWidthInPixels / 20f ) != ( int ) watermark.ShapeSize.Width ) )
		{
			fontSize = this.FitTextWatermarkFontSize ( watermark ) ;
		}
		else
		{
			fontSize = watermark.FontSize ;
		}
		Font font = new Font ( watermark.FontName , fontSize ) ;
		SizeF size = bounds.Size ;
		if ( watermark.ShapeWidthInPixels != -1 )
		{
			size.Width = watermark.ShapeWidthInPixels / 20f ;
		}
		else
		{
			size.Width = watermark.ShapeSize.Width * 0.6934f ;
		}
		if ( watermark.ShapeHeightInPixels != -1 )
		{
			size.Height = watermark.ShapeHeightInPixels / 20f ;
		}
		else
		{
			size.Height = watermark.ShapeSize.Height * 0.67f ;
		}
		// Centres the watermark box in the area: a 500-wide area with a 200-wide box moves X by
		// 150.
		bounds.X += ( bounds.Width - size.Width ) / 2f ;
		bounds.Y += ( bounds.Height - size.Height ) / 2f ;
		bounds.Height = size.Height ;
		bounds.Width = size.Width ;
		int textWidth = 0 ;
		int textHeight = 0 ;
		// A 1x1 bitmap gives only a Graphics for measuring. Truncating to int can give 0 for empty
		// text; then nothing is drawn.
		using ( Bitmap probe = new Bitmap ( 1 , 1 ) )
		{
			using ( Graphics graphics = Graphics.FromImage ( probe ) )
			{
				textWidth = ( int ) graphics.MeasureString ( watermark.Text , font ) . Width ;
				textHeight = ( int ) graphics.MeasureString ( watermark.Text , font ) . Height ;
			}
		}
		if ( textWidth <= 0 || textHeight <= 0 )
		{
			font.Dispose ( ) ;
			return ;
		}
		Bitmap image = new Bitmap ( textWidth , textHeight ) ;
		using ( Graphics graphics = Graphics.FromImage ( image ) )
		{
			// The text bitmap has an opaque white background, so it covers whatever lies beneath
			// its box.
			graphics.Clear ( Color.White ) ;
			graphics.SmoothingMode = SmoothingMode.HighQuality ;
			using ( SolidBrush brush = new SolidBrush ( watermark.Color ) )
			{
				graphics.DrawString ( watermark.Text , font , brush , 0f , 0f ) ;
			}
		}
		font.Dispose ( ) ;
		if ( watermark.Semitransparent )
		{
			Bitmap faded = new Bitmap ( textWidth , textHeight ) ;
			using ( Graphics graphics = Graphics.FromImage ( faded ) )
			{
				graphics.Clear ( Color.White ) ;
				ColorMatrix matrix = new ColorMatrix ( ) ;
				// Matrix33 scales alpha by 0.5. Because the faded copy is drawn onto a
				// white-cleared bitmap, the text ends up blended toward white rather than truly
				// transparent.
				matrix.Matrix33 = 0.5f ;
				ImageAttributes attributes = new ImageAttributes ( ) ;
				attributes.SetColorMatrix ( matrix , ColorMatrixFlag.Default , ColorAdjustType.Bitmap ) ;
				graphics.DrawImage ( image , new Rectangle ( 0 , 0 , textWidth , textHeight ) , 0 , 0 , textWidth , textHeight , GraphicsUnit.Pixel , attributes ) ;
				attributes.Dispose ( ) ;
			}
			image.Dispose ( ) ;
			image = faded ;
		}
		if ( watermark.Layout == WatermarkLayout.Diagonal )
		{
			if ( !this.byx ( ) )
			{
				// Rotates by -45 degrees about the box centre. The saved state is restored
				// afterwards so the transform does not affect later drawing.
				GraphicsState state = this.ᜐ ( ) . Save ( ) ;
				this.ᜐ ( ) . InterpolationMode = InterpolationMode.HighQualityBicubic ;
				float centerX = bounds.X + bounds.Width / 2f ;
				float centerY = bounds.Y + bounds.Height / 2f ;
				this.ᜐ ( ) . TranslateTransform ( centerX , centerY ) ;
				this.ᜐ ( ) . RotateTransform ( -45f ) ;
				this.ᜐ ( ) . TranslateTransform ( -centerX , -centerY ) ;
				this.ᜐ ( ) . DrawImage ( image , bounds ) ;
				this.ᜐ ( ) . Restore ( state ) ;
			}
			else
			{
				float centerX = bounds.X + bounds.Width / 2f ;
				float centerY = bounds.Y + bounds.Height / 2f ;
				// Builds the same translate, rotate, translate sequence as a TransformMatrix for
				// the ᜍ().ᜀ path.
				TransformMatrix transform = new TransformMatrix ( ) ;
				transform.Translate ( centerX , centerY ) ;
				transform.Rotate ( -45f ) ;
				transform.Translate ( -centerX , -centerY ) ;
				this.ᜍ ( ) . ᜀ ( image , bounds , transform ) ;
			}
		}
		else if ( !this.byx ( ) )
		{
			this.ᜐ ( ) . DrawImage ( image , bounds ) ;
		}
		else
		{
			this.ᜍ ( ) . ᜀ ( image , bounds ) ;
		}
		// The watermark bitmap is disposed on every path after it is created, including when a
		// faded copy replaced it.
		image.Dispose ( ) ;
	}
}
