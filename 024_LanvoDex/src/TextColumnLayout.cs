/*
 * Splits a rectangle into equal side-by-side text columns and places text into them in order. When
 * text does not fit, each draw moves on to the next column for good. Once every column is used,
 * the draw reports the text as not placed. SetAnchor shifts all columns by the tallest content.
 */
using System.Drawing;
internal class TextColumnLayout:ITextLayout
{
    private RectangleF area=new RectangleF();
    private readonly TextColumn[] columns;
    private int currentIndex=0;
   public TextColumnLayout (int columnCount,double spacing,RectangleF bounds)
   {
      area=bounds;
      // A count of zero becomes one, so the width division and the array are never empty.
      if(columnCount==0)
      {
         columnCount=1;
      }
      // Spacing sits only between columns: a width of 300, spacing 10 and 3 columns give (300 -
      // 20) / 3 = 93.33 each, at X offsets 0, 103.33 and 206.67.
      double columnWidth=(area.Width-spacing*(columnCount-1))/columnCount;
      columns=new TextColumn[columnCount];
      int i=0;
      while(i<columnCount)
      {
         {
            TextColumn column=new TextColumn();
            column.Height=area.Height;
            column.Width=columnWidth;
            column.X=area.X+(columnWidth+spacing)*i;
            column.Y=area.Y;
            columns[i]=column;
         }
         i++;
      }
   }
   public void DrawText(IPaintContext context,ScaleBase scale,double leftIndent,double rightIndent,LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment alignment)
   {
      DrawTextClipped(context,scale,leftIndent,rightIndent,alignment,false);
   }
   public void DrawTextClipped(IPaintContext context,ScaleBase scale,double leftIndent,double rightIndent,LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment alignment,bool clip)
   {
      if(CurrentColumn==null)
      {
         context.Placed=false;
         return;
      }
      // A column that cannot fit the text is given up for good: the index advances and the call
      // repeats on the next column.
      if(!CurrentColumn.Fits(context,scale))
      {
         currentIndex++;
         DrawTextClipped(context,scale,leftIndent,rightIndent,alignment,clip);
         return;
      }
      CurrentColumn.Draw(context,scale,clip);
      context.Placed=true;
      ApplyBounds(context,CurrentColumn,alignment,leftIndent,rightIndent);
   }
   private void ApplyBounds(IPaintContext context,TextColumn column,LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment alignment,double leftIndent,double rightIndent)
   {
      // The text spans from the column's left edge plus leftIndent to its right edge minus
      // rightIndent.
      context.SetHorizontalBounds(alignment,column.X+leftIndent,column.X+column.Width-rightIndent);
   }
   public void SetLeading(double leading)
   {
      if(CurrentColumn!=null)
      {
         CurrentColumn.Leading=leading;
      }
   }
   public void SetColumnHeight(double height)
   {
      if(CurrentColumn!=null)
      {
         CurrentColumn.Height=height;
      }
   }
   public void SetAnchor(LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType anchor)
   {
      // With an area height of 200 and tallest content 120, Bottom gives 80, Center 40 and Top 0,
      // and any other anchor keeps 0.
      double maxHeight=GetMaxHeight();
      double offset=0.0;
      switch(anchor)
      {
         case LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Bottom:
         offset=area.Height-maxHeight;
         break;
         case LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Center:
         offset=(area.Height-maxHeight)/2;
         break;
         case LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Top:
         offset=0.0;
         break;
      }
      {
         TextColumn[] all=columns;
         for(int i=0;i<all.Length;i++)
         {
            {
               TextColumn column=all[i];
               column.SetTop(area.Y+offset);
            }
         }
      }
   }
   private double GetMaxHeight()
   {
      double maxHeight=0.0;
      TextColumn[] all=columns;
      for(int i=0;i<all.Length;i++)
      {
         TextColumn column=all[i];
         if(maxHeight<column.GetContentHeight())
         {
            maxHeight=column.GetContentHeight();
         }
      }
      return maxHeight;
   }
   public double ColumnWidth
   {
      get
      {
         // The first column stands for all of them, since the constructor gives every column the
         // same width.
         return columns[0].Width;
      }
   }
   public TextColumn[] Columns
   {
      get
      {
         return columns;
      }
   }
   private TextColumn CurrentColumn
   {
      get
      {
         if(currentIndex<columns.Length)
         return columns[currentIndex];
         return null;
      }
   }
}
