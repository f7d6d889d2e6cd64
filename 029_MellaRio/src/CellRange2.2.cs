using System;
using System.Collections;
using System.Drawing;
using System.Text;

internal class CellRange2
{
   private SheetDataWriter worksheet;

   private string label;

   private CellRange7 range;

   public IEnumerator GetCellEnumerator()
   {
      return new IntersectEnumerator(this.worksheet, this.range);
   }

   public bool CanMergeWith(CellRange2 other)
   {
      if (this.worksheet != other.worksheet)
         return false;

      int first = this.range.StartRow < other.range.StartRow ? other.range.StartRow : this.range.StartRow;
      int last = this.range.StartColumn > other.range.StartColumn ? other.range.StartColumn : this.range.StartColumn;
      if (first > last)
         return false;

      first = this.range.EndRow < other.range.EndRow ? other.range.EndRow : this.range.EndRow;
      last = this.range.EndColumn > other.range.EndColumn ? other.range.EndColumn : this.range.EndColumn;
      return first <= last;
   }

   public CellRange2 Intersect(CellRange2 other)
   {
      if (this.worksheet != other.worksheet)
         return null;

      int firstRow = this.range.StartRow < other.range.StartRow ? other.range.StartRow : this.range.StartRow;
      int lastRow = this.range.StartColumn > other.range.StartColumn ? other.range.StartColumn : this.range.StartColumn;
      if (firstRow > lastRow)
         return null;

      int firstColumn = this.range.EndRow < other.range.EndRow ? other.range.EndRow : this.range.EndRow;
      int lastColumn = this.range.EndColumn > other.range.EndColumn ? other.range.EndColumn : this.range.EndColumn;
      if (firstColumn > lastColumn)
         return null;

      if (firstRow == this.range.StartRow && firstColumn == this.range.EndRow && lastRow == this.range.StartColumn && lastColumn == this.range.EndColumn)
         return this;

      if (firstRow == other.range.StartRow && firstColumn == other.range.EndRow && lastRow == other.range.StartColumn && lastColumn == other.range.EndColumn)
         return other;

      return new CellRange2(firstRow, firstColumn, lastRow - firstRow + 1, lastColumn - firstColumn + 1, this.worksheet);
   }

   public ArrayList Subtract(CellRange2 other)
   {
      ArrayList result = new ArrayList();

      if (this.worksheet != other.worksheet)
      {
         result.Add(this);
         result.Add(other);
         return result;
      }

      int firstRow = this.range.StartRow < other.range.StartRow ? other.range.StartRow : this.range.StartRow;
      int lastRow = this.range.StartColumn > other.range.StartColumn ? other.range.StartColumn : this.range.StartColumn;

      if (firstRow > lastRow)
      {
         if (lastRow + 1 != firstRow || this.range.EndRow != other.range.EndRow || this.range.EndColumn != other.range.EndColumn)
         {
            result.Add(this);
            result.Add(other);
            return result;
         }

         int top = this.range.StartRow > other.range.StartRow ? other.range.StartRow : this.range.StartRow;
         int bottom = this.range.StartColumn < other.range.StartColumn ? other.range.StartColumn : this.range.StartColumn;
         result.Add(new CellRange2(top, this.range.EndRow, bottom - top + 1, this.range.EndColumn - this.range.EndRow + 1, this.worksheet));
         return result;
      }

      int firstColumn = this.range.EndRow < other.range.EndRow ? other.range.EndRow : this.range.EndRow;
      int lastColumn = this.range.EndColumn > other.range.EndColumn ? other.range.EndColumn : this.range.EndColumn;

      if (firstColumn > lastColumn)
      {
         if (lastColumn + 1 != firstColumn || this.range.StartRow != other.range.StartRow || this.range.StartColumn != other.range.StartColumn)
         {
            result.Add(this);
            result.Add(other);
            return result;
         }

         int left = this.range.EndRow > other.range.EndRow ? other.range.EndRow : this.range.EndRow;
         int right = this.range.EndColumn < other.range.EndColumn ? other.range.EndColumn : this.range.EndColumn;
         result.Add(new CellRange2(this.range.StartRow, left, this.range.StartColumn - this.range.StartRow + 1, right - left + 1, this.worksheet));
         return result;
      }

      if (firstRow == this.range.StartRow && lastRow == this.range.StartColumn && firstColumn == this.range.EndRow && lastColumn == this.range.EndColumn)
      {
         result.Add(other);
         return result;
      }

      if (firstRow == other.range.StartRow && lastRow == other.range.StartColumn && firstColumn == other.range.EndRow && lastColumn == other.range.EndColumn)
      {
         result.Add(this);
         return result;
      }

      if (this.range.StartRow == other.range.StartRow && this.range.StartColumn == other.range.StartColumn)
      {
         int left = this.range.EndRow > other.range.EndRow ? other.range.EndRow : this.range.EndRow;
         int right = this.range.EndColumn < other.range.EndColumn ? other.range.EndColumn : this.range.EndColumn;
         result.Add(new CellRange2(this.range.StartRow, left, this.range.StartColumn - this.range.StartRow + 1, right - left + 1, this.worksheet));
         return result;
      }

      if (this.range.EndRow == other.range.EndRow && this.range.EndColumn == other.range.EndColumn)
      {
         int top = this.range.StartRow > other.range.StartRow ? other.range.StartRow : this.range.StartRow;
         int bottom = this.range.StartColumn < other.range.StartColumn ? other.range.StartColumn : this.range.StartColumn;
         result.Add(new CellRange2(top, this.range.EndRow, bottom - top + 1, this.range.EndColumn - this.range.EndRow + 1, this.worksheet));
         return result;
      }

      CellRange7 upper = this.range;
      CellRange7 lower = other.range;
      if (upper.StartRow > lower.StartRow)
      {
         CellRange7 swap = upper;
         upper = lower;
         lower = swap;
      }

      CellRange2 head = null;
      if (upper.StartRow < lower.StartRow)
      {
         head = new CellRange2(upper.StartRow, upper.EndRow, lower.StartRow - upper.StartRow, upper.EndColumn - upper.EndRow + 1, this.worksheet);
         result.Add(head);
      }

      int spanLeft = this.range.EndRow < other.range.EndRow ? this.range.EndRow : other.range.EndRow;
      int spanRight = this.range.EndColumn > other.range.EndColumn ? this.range.EndColumn : other.range.EndColumn;

      CellRange2 middle;
      if (head != null && head.range.EndRow == spanLeft && head.range.EndColumn == spanRight)
      {
         head.range.StartColumn = lastRow;
         middle = head;
      }
      else
      {
         middle = new CellRange2(firstRow, spanLeft, lastRow - firstRow + 1, spanRight - spanLeft + 1, this.worksheet);
         result.Add(middle);
      }

      if (upper.StartColumn == lower.StartColumn)
         return result;

      CellRange7 tail = new CellRange7();
      if (upper.StartColumn <= lower.StartColumn)
      {
         tail.StartRow = upper.StartColumn + 1;
         tail.StartColumn = lower.StartColumn;
         tail.EndRow = lower.EndRow;
         tail.EndColumn = lower.EndColumn;
      }
      else
      {
         tail.StartRow = lower.StartColumn + 1;
         tail.StartColumn = upper.StartColumn;
         tail.EndRow = upper.EndRow;
         tail.EndColumn = upper.EndColumn;
      }

      if (middle.range.EndRow == tail.EndRow && middle.range.EndColumn == tail.EndColumn)
      {
         middle.range.StartColumn = tail.StartColumn;
         return result;
      }

      result.Add(new CellRange2(tail.StartRow, tail.EndRow, tail.StartColumn - tail.StartRow + 1, tail.EndColumn - tail.EndRow + 1, this.worksheet));
      return result;
   }

   internal CellRange7 Bounds
   {
      get { return this.range; }
   }

   internal CellRange2(int row, int column, int rowCount, int columnCount, SheetDataWriter worksheet)
   {
      if (rowCount == 0 || columnCount == 0)
      {
         throw new RecordException(ErrorCode.InvalidArgument, "Arg_Exception");
      }

      this.worksheet = worksheet;

      int lastRow = row + rowCount - 1;

      ushort lastColumn = (ushort) (column + columnCount - 1);

      this.range.StartRow = row;
      this.range.EndRow = column;
      this.range.StartColumn = lastRow;
      this.range.EndColumn = lastColumn;
   }

   internal void Shift(int index, int count)
   {
      bool flag = false;

      this.range = RangeListOperations.StretchRangeEnd(this.range, index, count, ref flag);
   }

   internal void Resize(int index, int count)
   {
      if (this.range.StartRow >= index)
      {
         int start = this.range.StartRow + count;
         if (start >= 0)
            this.range.StartRow = start <= 1048575 ? start : 1048575;

         int end = this.range.StartColumn + count;
         this.range.StartColumn = end <= 1048575 ? end : 1048575;
      }
      else if (this.range.StartColumn >= index)
      {
         int end = this.range.StartColumn + count;
         if (end >= 0)
            this.range.StartColumn = end <= 1048575 ? end : 1048575;
      }
   }

   public int RowCount
   {
      get { return this.range.StartColumn - this.range.StartRow + 1; }
   }

   public int ColumnCount
   {
      get { return this.range.EndColumn - this.range.EndRow + 1; }
   }

   public string Label
   {
      get { return this.label; }
      internal set { this.label = value; }
   }

   public string AbsoluteAddress
   {
      get
      {
         StringBuilder stringBuilder = new StringBuilder();

         stringBuilder.Append("");

         string str = this.worksheet.GetOptions().jsx();

         if (SpreadsheetUtilities.IsValidNamedRange(str))
            str = "" + str + "";

         stringBuilder.Append(str);
         stringBuilder.Append("");
         stringBuilder.Append("");
         stringBuilder.Append(DateConverter.asib(this.Bounds.EndRow));
         stringBuilder.Append("");
         stringBuilder.Append(this.Bounds.StartRow + 1);

         if (this.Bounds.StartRow != this.Bounds.StartColumn || this.Bounds.EndRow != this.Bounds.EndColumn)
         {
            stringBuilder.Append("");
            stringBuilder.Append("");
            stringBuilder.Append(DateConverter.asib(this.Bounds.EndColumn));
            stringBuilder.Append("");
            stringBuilder.Append(this.Bounds.StartColumn + 1);
         }

         return stringBuilder.ToString();
      }
   }

   internal string Address
   {
      get
      {
         return this.Bounds.StartRow != this.Bounds.StartColumn || this.Bounds.EndRow != this.Bounds.EndColumn ? DateConverter.asia(this.Bounds.StartRow, this.Bounds.EndRow) + "" + DateConverter.asia(this.Bounds.StartColumn, this.Bounds.EndColumn) : DateConverter.asia(this.Bounds.StartRow, this.Bounds.EndRow);
      }
   }

   public int FirstRow
   {
      get { return this.range.StartRow; }
   }

   public int FirstColumn
   {
      get { return this.range.EndRow; }
   }

   public void ClearCells()
   {
      this.worksheet.ApplyFormat(this.FirstRow, this.FirstColumn, this.RowCount, this.ColumnCount);
   }

   public void InvalidateCells()
   {
      this.worksheet.ApplyGridFormat(this.FirstRow, this.FirstColumn, this.RowCount, this.ColumnCount);
   }

#if MELLARIO_SHEETSHAPE_UNUSED // applies the cell format SheetShape (out, reached by nothing built); called by no file
   public void ApplyStyle(SheetShape style, FeatureFlags flags)
   {
      if (style.Drawing() == null)
         style.Drawing = this.worksheet.Workbook;

      CellRange7 bounds = this.range;
      CellRunList rowStore = this.worksheet.GetCellStore();
      rowStore.ResetCursor();

      if (flags.IsEnabled)
      {
         int index = -1;
         if (style != null)
            index = this.Workbook.jsn().rde(style);

         for (int row = bounds.StartRow; row <= bounds.StartColumn; row++)
         {
            Track track = rowStore.ttd(row, false, true);
            for (int column = bounds.EndRow; column <= bounds.EndColumn; column++)
               track.GetOrAdd(column).SetXfIndex(index);
         }

         return;
      }

      Hashtable cache = new Hashtable();

      for (int row = bounds.StartRow; row <= bounds.StartColumn; row++)
      {
         Track track = rowStore.ttd(row, false, true);

         for (int column = bounds.EndRow; column <= bounds.EndColumn; column++)
         {
            Cell3 cell = track.GetOrAdd(column);
            int key = cell.ComputeIndex();

            if (cache[key] != null)
            {
               cell.SetXfIndex((int) cache[key]);
               continue;
            }

            SheetShape copy = cell.NewNode();
            TextHelper.ayjn(style, copy, flags);
            cell.ResolveIndex(copy);
            cache.Add(key, cell.StyleIndex);
         }
      }
   }

   public void ApplyStyle(SheetShape style)
   {
      int key = style == null ? -1 : this.worksheet.Workbook.rde(style);

      this.FillValue(key);
   }
#endif

   internal void FillValue(int value)
   {
      CellRange7 bounds = this.range;

      for (int row = bounds.StartRow; row <= bounds.StartColumn; ++row)
      {
         for (int column = bounds.EndRow; column <= bounds.EndColumn; ++column)
            this.worksheet.GetCellAtWithFlag(row, column, false).SetXfIndex(value);
      }
   }

   public void ApplyBorders(ImageLayer lineStyle, Color color)
   {
      CellFormat7 style;
      Cell3 cell;
      Hashtable cache;
      int key;
      int row = this.range.StartRow;
      int column = this.range.EndRow;

      if (this.range.StartRow == this.range.StartColumn)
      {
         if (this.range.EndRow == this.range.EndColumn)
         {
            cell = this.worksheet.GetCellAtWithFlag(row, this.range.EndRow, false);
            style = cell.NewNode();
            style.SetFormatAttribute(BorderEdge.Left, lineStyle, color);
            style.SetFormatAttribute(BorderEdge.Right, lineStyle, color);
            style.SetFormatAttribute(BorderEdge.Top, lineStyle, color);
            style.SetFormatAttribute(BorderEdge.Bottom, lineStyle, color);
            cell.ResolveIndex(style);
            return;
         }

         cell = this.worksheet.GetCellAtWithFlag(row, this.range.EndRow, false);
         style = cell.NewNode();
         style.SetFormatAttribute(BorderEdge.Left, lineStyle, color);
         style.SetFormatAttribute(BorderEdge.Top, lineStyle, color);
         style.SetFormatAttribute(BorderEdge.Bottom, lineStyle, color);
         cell.ResolveIndex(style);

         cache = new Hashtable();
         for (column = this.range.EndRow + 1; column < this.range.EndColumn; column++)
         {
            cell = this.worksheet.GetCellAtWithFlag(row, column, false);
            key = cell.ComputeIndex();
            if (cache[key] == null)
            {
               style = cell.NewNode();
               style.SetFormatAttribute(BorderEdge.Top, lineStyle, color);
               style.SetFormatAttribute(BorderEdge.Bottom, lineStyle, color);
               cell.ResolveIndex(style);
               cache.Add(key, cell.StyleIndex);
            }
            else
               cell.SetXfIndex((int) cache[key]);
         }

         cell = this.worksheet.GetCellAtWithFlag(this.range.StartRow, this.range.EndColumn, false);
         style = cell.NewNode();
         style.SetFormatAttribute(BorderEdge.Right, lineStyle, color);
         style.SetFormatAttribute(BorderEdge.Top, lineStyle, color);
         style.SetFormatAttribute(BorderEdge.Bottom, lineStyle, color);
         cell.ResolveIndex(style);
         return;
      }

      if (this.range.EndRow == this.range.EndColumn)
      {
         cell = this.worksheet.GetCellAtWithFlag(row, column, false);
         style = cell.NewNode();
         style.SetFormatAttribute(BorderEdge.Left, lineStyle, color);
         style.SetFormatAttribute(BorderEdge.Right, lineStyle, color);
         style.SetFormatAttribute(BorderEdge.Top, lineStyle, color);
         cell.ResolveIndex(style);

         cache = new Hashtable();
         for (row = this.range.StartRow + 1; row < this.range.StartColumn; row++)
         {
            cell = this.worksheet.GetCellAtWithFlag(row, column, false);
            key = cell.ComputeIndex();
            if (cache[key] == null)
            {
               style = cell.NewNode();
               style.SetFormatAttribute(BorderEdge.Left, lineStyle, color);
               style.SetFormatAttribute(BorderEdge.Right, lineStyle, color);
               cell.ResolveIndex(style);
               cache.Add(key, cell.StyleIndex);
            }
            else
               cell.SetXfIndex((int) cache[key]);
         }

         cell = this.worksheet.GetCellAtWithFlag(row, column, false);
         style = cell.NewNode();
         style.SetFormatAttribute(BorderEdge.Left, lineStyle, color);
         style.SetFormatAttribute(BorderEdge.Right, lineStyle, color);
         style.SetFormatAttribute(BorderEdge.Bottom, lineStyle, color);
         cell.ResolveIndex(style);
         return;
      }

      cell = this.worksheet.GetCellAtWithFlag(row, column, false);
      style = cell.NewNode();
      style.SetFormatAttribute(BorderEdge.Left, lineStyle, color);
      style.SetFormatAttribute(BorderEdge.Top, lineStyle, color);
      cell.ResolveIndex(style);

      cache = new Hashtable();
      for (column++; column < this.range.EndColumn; column++)
      {
         cell = this.worksheet.GetCellAtWithFlag(row, column, false);
         key = cell.ComputeIndex();
         if (cache[key] == null)
         {
            style = cell.NewNode();
            style.SetFormatAttribute(BorderEdge.Top, lineStyle, color);
            cell.ResolveIndex(style);
            cache.Add(key, cell.StyleIndex);
         }
         else
            cell.SetXfIndex((int) cache[key]);
      }

      cell = this.worksheet.GetCellAtWithFlag(row, column, false);
      style = cell.NewNode();
      style.SetFormatAttribute(BorderEdge.Right, lineStyle, color);
      style.SetFormatAttribute(BorderEdge.Top, lineStyle, color);
      cell.ResolveIndex(style);

      row = this.range.StartColumn;
      column = this.range.EndRow;
      cell = this.worksheet.GetCellAtWithFlag(row, column, false);
      style = cell.NewNode();
      style.SetFormatAttribute(BorderEdge.Left, lineStyle, color);
      style.SetFormatAttribute(BorderEdge.Bottom, lineStyle, color);
      cell.ResolveIndex(style);

      cache = new Hashtable();
      for (column++; column < this.range.EndColumn; column++)
      {
         cell = this.worksheet.GetCellAtWithFlag(row, column, false);
         key = cell.ComputeIndex();
         if (cache[key] == null)
         {
            style = cell.NewNode();
            style.SetFormatAttribute(BorderEdge.Bottom, lineStyle, color);
            cell.ResolveIndex(style);
            cache.Add(key, cell.StyleIndex);
         }
         else
            cell.SetXfIndex((int) cache[key]);
      }

      cell = this.worksheet.GetCellAtWithFlag(row, column, false);
      style = cell.NewNode();
      style.SetFormatAttribute(BorderEdge.Right, lineStyle, color);
      style.SetFormatAttribute(BorderEdge.Bottom, lineStyle, color);
      cell.ResolveIndex(style);

      column = this.range.EndRow;
      cache = new Hashtable();
      for (row = this.range.StartRow + 1; row < this.range.StartColumn; row++)
      {
         cell = this.worksheet.GetCellAtWithFlag(row, column, false);
         key = cell.ComputeIndex();
         if (cache[key] == null)
         {
            style = cell.NewNode();
            style.SetFormatAttribute(BorderEdge.Left, lineStyle, color);
            cell.ResolveIndex(style);
            cache.Add(key, cell.StyleIndex);
         }
         else
            cell.SetXfIndex((int) cache[key]);
      }

      column = this.range.EndColumn;
      cache = new Hashtable();
      for (row = this.range.StartRow + 1; row < this.range.StartColumn; row++)
      {
         cell = this.worksheet.GetCellAtWithFlag(row, column, false);
         key = cell.ComputeIndex();
         if (cache[key] == null)
         {
            style = cell.NewNode();
            style.SetFormatAttribute(BorderEdge.Right, lineStyle, color);
            cell.ResolveIndex(style);
            cache.Add(key, cell.StyleIndex);
         }
         else
            cell.SetXfIndex((int) cache[key]);
      }
   }

   public void ApplyBorders(ImageLayer[] lineStyles, Color[] colors)
   {
      CellFormat7 style;
      Cell3 cell;
      Hashtable cache;
      int key;
      int row = this.range.StartRow;
      int column = this.range.EndRow;

      if (this.range.StartRow == this.range.StartColumn)
      {
         if (this.range.EndRow == this.range.EndColumn)
         {
            cell = this.worksheet.GetCellAtWithFlag(row, this.range.EndRow, false);
            style = cell.NewNode();
            style.SetFormatAttribute(BorderEdge.Left, lineStyles[2], colors[2]);
            style.SetFormatAttribute(BorderEdge.Right, lineStyles[3], colors[3]);
            style.SetFormatAttribute(BorderEdge.Top, lineStyles[0], colors[0]);
            style.SetFormatAttribute(BorderEdge.Bottom, lineStyles[1], colors[1]);
            cell.ResolveIndex(style);
            return;
         }

         cell = this.worksheet.GetCellAtWithFlag(row, this.range.EndRow, false);
         style = cell.NewNode();
         style.SetFormatAttribute(BorderEdge.Left, lineStyles[2], colors[2]);
         style.SetFormatAttribute(BorderEdge.Top, lineStyles[0], colors[0]);
         style.SetFormatAttribute(BorderEdge.Bottom, lineStyles[1], colors[1]);
         cell.ResolveIndex(style);

         cache = new Hashtable();
         for (column = this.range.EndRow + 1; column < this.range.EndColumn; column++)
         {
            cell = this.worksheet.GetCellAtWithFlag(row, column, false);
            key = cell.ComputeIndex();
            if (cache[key] == null)
            {
               style = cell.NewNode();
               style.SetFormatAttribute(BorderEdge.Top, lineStyles[0], colors[0]);
               style.SetFormatAttribute(BorderEdge.Bottom, lineStyles[1], colors[1]);
               cell.ResolveIndex(style);
               cache.Add(key, cell.StyleIndex);
            }
            else
               cell.SetXfIndex((int) cache[key]);
         }

         cell = this.worksheet.GetCellAtWithFlag(this.range.StartRow, this.range.EndColumn, false);
         style = cell.NewNode();
         style.SetFormatAttribute(BorderEdge.Right, lineStyles[3], colors[3]);
         style.SetFormatAttribute(BorderEdge.Top, lineStyles[0], colors[0]);
         style.SetFormatAttribute(BorderEdge.Bottom, lineStyles[1], colors[1]);
         cell.ResolveIndex(style);
         return;
      }

      if (this.range.EndRow == this.range.EndColumn)
      {
         cell = this.worksheet.GetCellAtWithFlag(row, column, false);
         style = cell.NewNode();
         style.SetFormatAttribute(BorderEdge.Left, lineStyles[2], colors[2]);
         style.SetFormatAttribute(BorderEdge.Right, lineStyles[3], colors[3]);
         style.SetFormatAttribute(BorderEdge.Top, lineStyles[0], colors[0]);
         cell.ResolveIndex(style);

         cache = new Hashtable();
         for (row = this.range.StartRow + 1; row < this.range.StartColumn; row++)
         {
            cell = this.worksheet.GetCellAtWithFlag(row, column, false);
            key = cell.ComputeIndex();
            if (cache[key] == null)
            {
               style = cell.NewNode();
               style.SetFormatAttribute(BorderEdge.Left, lineStyles[2], colors[2]);
               style.SetFormatAttribute(BorderEdge.Right, lineStyles[3], colors[3]);
               cell.ResolveIndex(style);
               cache.Add(key, cell.StyleIndex);
            }
            else
               cell.SetXfIndex((int) cache[key]);
         }

         cell = this.worksheet.GetCellAtWithFlag(row, column, false);
         style = cell.NewNode();
         style.SetFormatAttribute(BorderEdge.Left, lineStyles[2], colors[2]);
         style.SetFormatAttribute(BorderEdge.Right, lineStyles[3], colors[3]);
         style.SetFormatAttribute(BorderEdge.Bottom, lineStyles[1], colors[1]);
         cell.ResolveIndex(style);
         return;
      }

      cell = this.worksheet.GetCellAtWithFlag(row, column, false);
      style = cell.NewNode();
      style.SetFormatAttribute(BorderEdge.Left, lineStyles[2], colors[2]);
      style.SetFormatAttribute(BorderEdge.Top, lineStyles[0], colors[0]);
      cell.ResolveIndex(style);

      cache = new Hashtable();
      for (column++; column < this.range.EndColumn; column++)
      {
         cell = this.worksheet.GetCellAtWithFlag(row, column, false);
         key = cell.ComputeIndex();
         if (cache[key] == null)
         {
            style = cell.NewNode();
            style.SetFormatAttribute(BorderEdge.Top, lineStyles[0], colors[0]);
            cell.ResolveIndex(style);
            cache.Add(key, cell.StyleIndex);
         }
         else
            cell.SetXfIndex((int) cache[key]);
      }

      cell = this.worksheet.GetCellAtWithFlag(row, column, false);
      style = cell.NewNode();
      style.SetFormatAttribute(BorderEdge.Right, lineStyles[3], colors[3]);
      style.SetFormatAttribute(BorderEdge.Top, lineStyles[0], colors[0]);
      cell.ResolveIndex(style);

      row = this.range.StartColumn;
      column = this.range.EndRow;
      cell = this.worksheet.GetCellAtWithFlag(row, column, false);
      style = cell.NewNode();
      style.SetFormatAttribute(BorderEdge.Left, lineStyles[2], colors[2]);
      style.SetFormatAttribute(BorderEdge.Bottom, lineStyles[1], colors[1]);
      cell.ResolveIndex(style);

      cache = new Hashtable();
      for (column++; column < this.range.EndColumn; column++)
      {
         cell = this.worksheet.GetCellAtWithFlag(row, column, false);
         key = cell.ComputeIndex();
         if (cache[key] == null)
         {
            style = cell.NewNode();
            style.SetFormatAttribute(BorderEdge.Bottom, lineStyles[1], colors[1]);
            cell.ResolveIndex(style);
            cache.Add(key, cell.StyleIndex);
         }
         else
            cell.SetXfIndex((int) cache[key]);
      }

      cell = this.worksheet.GetCellAtWithFlag(row, column, false);
      style = cell.NewNode();
      style.SetFormatAttribute(BorderEdge.Right, lineStyles[3], colors[3]);
      style.SetFormatAttribute(BorderEdge.Bottom, lineStyles[1], colors[1]);
      cell.ResolveIndex(style);

      column = this.range.EndRow;
      cache = new Hashtable();
      for (row = this.range.StartRow + 1; row < this.range.StartColumn; row++)
      {
         cell = this.worksheet.GetCellAtWithFlag(row, column, false);
         key = cell.ComputeIndex();
         if (cache[key] == null)
         {
            style = cell.NewNode();
            style.SetFormatAttribute(BorderEdge.Left, lineStyles[2], colors[2]);
            cell.ResolveIndex(style);
            cache.Add(key, cell.StyleIndex);
         }
         else
            cell.SetXfIndex((int) cache[key]);
      }

      column = this.range.EndColumn;
      cache = new Hashtable();
      for (row = this.range.StartRow + 1; row < this.range.StartColumn; row++)
      {
         cell = this.worksheet.GetCellAtWithFlag(row, column, false);
         key = cell.ComputeIndex();
         if (cache[key] == null)
         {
            style = cell.NewNode();
            style.SetFormatAttribute(BorderEdge.Right, lineStyles[3], colors[3]);
            cell.ResolveIndex(style);
            cache.Add(key, cell.StyleIndex);
         }
         else
            cell.SetXfIndex((int) cache[key]);
      }
   }

   public void ApplyBorder(BorderEdge edge, ImageLayer lineStyle, Color color)
   {
      BorderFormat border;
      CellFormat7 style;
      CellRange7 bounds = this.range;
      Hashtable cache = new Hashtable();

      switch (edge)
      {
         case BorderEdge.Left:
            for (int row = bounds.StartRow; row <= bounds.StartColumn; ++row)
            {
               Cell3 cell = this.worksheet.GetCellAtWithFlag(row, bounds.EndRow, false);
               int key = cell.ComputeIndex();
               if (cache[key] == null)
               {
                  style = cell.NewNode();
                  border = style.Annotation2().ysb(BorderEdge.Left);
                  border.Style(lineStyle);
                  border.Color = color;
                  cell.ResolveIndex(style);
                  cache.Add(key, cell.StyleIndex);
               }
               else
                  cell.SetXfIndex((int) cache[key]);
            }
            break;

         case BorderEdge.Right:
            for (int row = bounds.StartRow; row <= bounds.StartColumn; ++row)
            {
               Cell3 cell = this.worksheet.GetCellAtWithFlag(row, bounds.EndColumn, false);
               int key = cell.ComputeIndex();
               if (cache[key] == null)
               {
                  style = cell.NewNode();
                  border = style.Annotation2().ysb(BorderEdge.Right);
                  border.Style(lineStyle);
                  border.Color = color;
                  cell.ResolveIndex(style);
                  cache.Add(key, cell.StyleIndex);
               }
               else
                  cell.SetXfIndex((int) cache[key]);
            }
            break;

         case BorderEdge.Top:
            for (int column = bounds.EndRow; column <= bounds.EndColumn; ++column)
            {
               Cell3 cell = this.worksheet.GetCellAtWithFlag(bounds.StartRow, column, false);
               int key = cell.ComputeIndex();
               if (cache[key] == null)
               {
                  style = cell.NewNode();
                  border = style.Annotation2().ysb(BorderEdge.Top);
                  border.Style(lineStyle);
                  border.Color = color;
                  cell.ResolveIndex(style);
                  cache.Add(key, cell.StyleIndex);
               }
               else
                  cell.SetXfIndex((int) cache[key]);
            }
            break;

         case BorderEdge.Bottom:
            for (int column = bounds.EndRow; column <= bounds.EndColumn; ++column)
            {
               Cell3 cell = this.worksheet.GetCellAtWithFlag(bounds.StartColumn, column, false);
               int key = cell.ComputeIndex();
               if (cache[key] == null)
               {
                  style = cell.NewNode();
                  border = style.Annotation2().ysb(BorderEdge.Bottom);
                  border.Style(lineStyle);
                  border.Color = color;
                  cell.ResolveIndex(style);
                  cache.Add(key, cell.StyleIndex);
               }
               else
                  cell.SetXfIndex((int) cache[key]);
            }
            break;
      }
   }

   public double ColumnWidth
   {
      get
      {
         return this.worksheet.GetColumnWidthChars(this.FirstColumn);
      }
      set
      {
         if (value < 0.0)
            throw new ArgumentOutOfRangeException();

         if (value > 409.0)
            throw new ArgumentOutOfRangeException();

         if (this.RowCount >= 1048576)
         {
            this.worksheet.SetHeightInPoints(value);
            return;
         }

         CellRange7 bounds = this.range;
         for (int row = bounds.StartRow; row <= bounds.StartColumn; ++row)
            this.worksheet.ApplyRowHeight(row, value);
      }
   }

   public double RowHeight
   {
      get
      {
         return this.worksheet.GetRowHeight2(this.FirstRow);
      }
      set
      {
         if (this.ColumnCount >= 16384)
         {
            this.worksheet.ApplyZoom(value);
            return;
         }

         CellRange7 bounds = this.range;
         for (int column = bounds.EndRow; column <= bounds.EndColumn; ++column)
            this.worksheet.SetColumnWidth(column, value);
      }
   }

   internal void Assign(CellRange2 other)
   {
      this.range = other.range;

      this.label = other.label;
   }

   private void MoveCellRecord(int source, int target)
   {
      int index = this.worksheet.Cells().aogm(source);

      if (index == -1)
      {
         index = this.worksheet.Cells().aogm(target);

         if (index != -1)
            this.worksheet.Cells().RemoveAt(index);

         return;
      }

      Cell item = this.worksheet.Cells().aogh(index);

      this.worksheet.Cells().RemoveAt(index);

      this.worksheet.Cells[target].vlt(item);
   }

   private void MoveRowRecord(int source, int target)
   {
      int key = this.worksheet.GetCellStore().tti(source);

      if (key == -1)
      {
         key = this.worksheet.GetCellStore().tti(target);

         if (key != -1)
            this.worksheet.GetCellStore().ttj(key);

         return;
      }

      Track item = this.worksheet.GetCellStore().tte(key);

      this.worksheet.GetCellStore().ttj(key);

      Track track = this.worksheet.GetCellStore().ttd(target, false, true);

      track.CopyFrom(item);
   }

   private void MoveCell(int rowOffset, int columnOffset, int targetRow, int targetColumn)
   {
      Cell3 cell = this.worksheet.GetCellAt(this.range.StartRow + rowOffset, this.range.EndRow + columnOffset);

      if (cell == null)
      {
         this.worksheet.GetCellStore().ttl(targetRow + rowOffset, targetColumn + columnOffset);
         return;
      }

      cell.Unmerge();

      this.worksheet.GetCellStore().ttl(cell.GetRow(), cell.GetColumn());

      Cell3 target = this.worksheet.GetCellAtWithFlag(targetRow + rowOffset, (short) (targetColumn + columnOffset), false);

      target.MergeFrom(cell);

      if (!target.HasFormula())
         return;

      byte[] data = target.GetData();

      BinaryFieldCodec.WriteSegmentIndexed(this.range, targetRow, targetColumn, this.worksheet.GetOptions(), true, data, -1, -1);

      target.RawData(data);
   }

   public void CopyFrom(CellRange2 source)
   {
      this.Workbook.jso().acyi();

      if (source.worksheet.GetOptions().Workbook().Count != 0)
         this.worksheet.GetOptions().Workbook().aqwi(source.worksheet.GetOptions().Workbook(), source.Bounds, this.Bounds);

      CellRange7 from = source.range;
      CellRange7 to = this.range;

      int rows = from.StartColumn - from.StartRow + 1;
      int columns = from.EndColumn - from.EndRow + 1;
      int targetRows = to.StartColumn - to.StartRow + 1;
      int targetColumns = to.EndColumn - to.EndRow + 1;

      if (rows > targetRows)
         rows = targetRows;

      if (columns > targetColumns)
         columns = targetColumns;

      if (source.worksheet == this.worksheet && to.StartRow > from.StartRow && to.StartRow <= from.StartRow + rows && to.EndRow >= from.EndRow && to.EndRow <= from.EndRow + columns)
      {
         for (int i = rows - 1; i >= 0; i--)
         {
            for (int j = columns - 1; j >= 0; j--)
            {
               Cell3 cell = source.worksheet.GetCellAt(from.StartRow + i, from.EndRow + j);

               if (cell != null)
               {
                  this.worksheet.GetCellAtWithFlag(to.StartRow + i, to.EndRow + j, false).LinkFrom(cell);
               }
               else
               {
                  Cell3 target = this.worksheet.GetCellAt(to.StartRow + i, to.EndRow + j);
                  if (target != null)
                     target.ResolveValue();
               }
            }
         }
      }
      else
      {
         for (int i = 0; i < rows; i++)
         {
            for (int j = 0; j < columns; j++)
            {
               Cell3 cell = source.worksheet.GetCellAt(from.StartRow + i, from.EndRow + j);

               if (cell != null)
               {
                  this.worksheet.GetCellAtWithFlag(to.StartRow + i, to.EndRow + j, false).LinkFrom(cell);
               }
               else
               {
                  Cell3 target = this.worksheet.GetCellAt(to.StartRow + i, to.EndRow + j);
                  if (target != null)
                     target.ResolveValue();
               }
            }
         }

         this.ExcludeRegion(to);
      }
   }

   public void CopyValuesFrom(CellRange2 source)
   {
      CellRange7 from = source.range;
      CellRange7 to = this.range;

      int rows = from.StartColumn - from.StartRow + 1;
      int columns = from.EndColumn - from.EndRow + 1;
      int targetRows = to.StartColumn - to.StartRow + 1;
      int targetColumns = to.EndColumn - to.EndRow + 1;

      if (rows > targetRows)
         rows = targetRows;

      if (columns > targetColumns)
         columns = targetColumns;

      if (source.worksheet == this.worksheet && to.StartRow > from.StartRow && to.StartRow <= from.StartRow + rows && to.EndRow >= from.EndRow && to.EndRow <= from.EndRow + columns)
      {
         for (int i = rows - 1; i >= 0; i--)
         {
            for (int j = columns - 1; j >= 0; j--)
            {
               Cell3 cell = source.worksheet.GetCellAt(from.StartRow + i, from.EndRow + j);

               if (cell != null)
               {
                  if (cell.ValueType() != CellType2.Formula)
                     this.worksheet.GetCellAtWithFlag(to.StartRow + i, to.EndRow + j, false).SetObject(cell.GetValue2());
                  else
                     this.worksheet.GetCellAtWithFlag(to.StartRow + i, to.EndRow + j, false).ParseAndSetText(cell.GetDisplayText());
               }
               else
               {
                  Cell3 target = this.worksheet.GetCellAt(to.StartRow + i, to.EndRow + j);
                  if (target != null)
                     target.ResolveValue();
               }
            }
         }
      }
      else
      {
         for (int i = 0; i < rows; i++)
         {
            for (int j = 0; j < columns; j++)
            {
               Cell3 cell = source.worksheet.GetCellAt(from.StartRow + i, from.EndRow + j);

               if (cell != null)
               {
                  if (cell.ValueType() != CellType2.Formula)
                     this.worksheet.GetCellAtWithFlag(to.StartRow + i, to.EndRow + j, false).SetObject(cell.GetValue2());
                  else
                     this.worksheet.GetCellAtWithFlag(to.StartRow + i, to.EndRow + j, false).ParseAndSetText(cell.GetDisplayText());
               }
               else
               {
                  Cell3 target = this.worksheet.GetCellAt(to.StartRow + i, to.EndRow + j);
                  if (target != null)
                     target.ResolveValue();
               }
            }
         }

         this.ExcludeRegion(to);
      }
   }

   internal void ExcludeRegion(CellRange7 region)
   {
      foreach (CellContext context in this.Workbook.jtp())
      {
         if (!context.ShowHeaderRow())
            continue;

         if (context.FirstRow() < region.StartRow || context.FirstRow() > region.StartColumn)
            continue;

         if (context.FirstColumn() > region.EndColumn || context.LastColumn() < region.EndRow)
            continue;

         context.WriteHeaderNames();
      }
   }

   public void SyncFrom(CellRange2 source)
   {
      CopyOptions options = new CopyOptions(false, CopyFlag.Range);

      CellRange7 from = source.range;
      CellRange7 to = this.range;

      int rows = from.StartColumn - from.StartRow + 1;
      int columns = from.EndColumn - from.EndRow + 1;
      int targetRows = to.StartColumn - to.StartRow + 1;
      int targetColumns = to.EndColumn - to.EndRow + 1;

      if (rows > targetRows)
         rows = targetRows;

      if (columns > targetColumns)
         columns = targetColumns;

      if (rows == 65536)
      {
         for (int column = to.EndRow; column < to.EndRow + columns; column++)
         {
            int index = this.worksheet.Cells().aogm(column);
            if (index != -1)
               this.worksheet.Cells().RemoveAt(index);
         }

         for (int column = from.EndRow; column <= from.EndColumn; column++)
         {
            int index = source.worksheet.Cells().aogm(column);
            if (index != -1)
            {
               Cell entry = source.worksheet.Cells().aogh(index);
               Cell target = this.worksheet.Cells[entry.vlp() + to.EndRow - from.EndRow];
               target.vlt(entry);
            }
         }
      }

      if (columns == 256)
      {
         for (int row = to.StartRow; row < to.StartRow + rows; row++)
         {
            int index = this.worksheet.GetCellStore().tti(row);
            if (index != -1)
               this.worksheet.GetCellStore().ttj(index);
         }

         for (int row = from.StartRow; row <= from.StartColumn; row++)
         {
            int index = source.worksheet.GetCellStore().tti(row);
            if (index != -1)
            {
               Track record = source.worksheet.GetCellStore().tte(index);
               Track target = this.worksheet.GetCellStore().ttd(record.channel + to.StartRow - from.StartRow, false, true);
               target.CopyFrom(record);
            }
         }
      }

      bool sameWorkbook = this.worksheet.Workbook == source.worksheet.Workbook;

      for (int i = 0; i < rows; i++)
      {
         for (int j = 0; j < columns; j++)
         {
            int sourceIndex = source.ResolveStyleIndex(from.StartRow + i, from.EndRow + j);
            int targetIndex = this.worksheet.ResolveRowCount(to.StartRow + i, to.EndRow + j);

            if (sourceIndex == targetIndex && sameWorkbook)
               continue;

            if ((sourceIndex == -1 || sourceIndex == 15) && (targetIndex == -1 || targetIndex == 15))
               continue;

            Cell3 cell = this.worksheet.GetCellAtWithFlag(to.StartRow + i, to.EndRow + j, false);

            if (sameWorkbook || sourceIndex == -1 || sourceIndex == 15)
               cell.SetXfIndex(sourceIndex);
            else
               cell.SetXfIndex(source.worksheet.Workbook.rek(sourceIndex));
         }
      }

      this.CopyMergedCells(source, false);

      if (source.worksheet.GetOptions().Subtotals2().Count != 0)
         this.worksheet.GetOptions().Subtotals2().amlm(source.worksheet.GetOptions().Subtotals2(), source.range, this.range, options, false);
   }

   private int ResolveStyleIndex(int row, int column)
   {
      Workbook2 workbook = this.worksheet.Workbook;
      int index = this.worksheet.ResolveRowCount(row, column);
      CellFormat7 style = workbook.Sheets().rhx();
      CellFormat7 result = null;

      if (index != -1 && index != 15)
         style = workbook.Formats()[index];

      if (row == this.range.StartRow && row != 0 && (int) style.Annotation2()[BorderEdge.Top].Style() == 0)
      {
         Cell3 above = this.worksheet.GetCellAt(row - 1, column);

         if (above != null && above.IsValid())
         {
            CellFormat7 aboveStyle = above.NewNode();

            if ((int) aboveStyle.Annotation2()[BorderEdge.Bottom].Style() != 0)
            {
               result = new CellFormat7(workbook);
               result.CopyFrom(style);

               BorderFormat border = result.Annotation2()[BorderEdge.Top];
               border.Style(aboveStyle.Annotation2()[BorderEdge.Bottom].Style());
               border.LineColor.CopyFrom(aboveStyle.Annotation2()[BorderEdge.Bottom].LineColor);
            }
         }
      }

      if (result != null)
         index = workbook.Formats().UpsertRecord(result);

      return index;
   }

   private void CopyMergedCells(CellRange2 source, bool transpose)
   {
      CellRange7 target = this.Bounds;
      CellRange7 origin = source.Bounds;

      for (int i = 0; i < this.worksheet.Grid.Count; i++)
      {
         CellRange7 region = this.worksheet.Grid[i];

         if (region.StartRow >= target.StartRow && region.StartColumn <= target.StartColumn && region.EndRow >= target.EndRow && region.EndColumn <= target.EndColumn)
         {
            this.worksheet.Grid.RemoveAt(i);
            i--;
         }
      }

      int count = source.worksheet.Grid.Count;

      for (int i = 0; i < count; i++)
      {
         CellRange7 region = source.worksheet.Grid[i];

         if (region.StartRow < origin.StartRow || region.StartColumn > origin.StartColumn || region.EndRow < origin.EndRow || region.EndColumn > origin.EndColumn)
            continue;

         int rowOffset = region.StartRow - origin.StartRow;
         int columnOffset = region.EndRow - origin.EndRow;
         int rows = region.StartColumn - region.StartRow + 1;
         int columns = region.EndColumn - region.EndRow + 1;

         CellRange7 copy = new CellRange7();

         if (transpose)
         {
            copy.StartRow = target.StartRow + columnOffset;
            copy.StartColumn = copy.StartRow + columns - 1;
            copy.EndRow = target.EndRow + rowOffset;
            copy.EndColumn = copy.EndRow + rows - 1;
         }
         else
         {
            copy.StartRow = target.StartRow + rowOffset;
            copy.StartColumn = copy.StartRow + rows - 1;
            copy.EndRow = target.EndRow + columnOffset;
            copy.EndColumn = copy.EndRow + columns - 1;
         }

         this.worksheet.Grid.kbf(copy);
      }
   }

   public void MergeFrom(CellRange2 source, DisplayOptions options)
   {
      if (this.ColumnCount == 1 || source.ColumnCount != 1)
      {
         this.PasteRange(source, options);
         return;
      }

      int firstColumn = this.FirstColumn;
      int columns = this.ColumnCount;

      for (int i = 0; i < columns; i++)
      {
         int column = i + firstColumn;
         this.range.EndColumn = column;
         this.range.EndRow = column;
         this.PasteRange(source, options);
      }

      this.range.EndRow = firstColumn;
      this.range.EndColumn = firstColumn + columns - 1;
   }

   private void PasteRange(CellRange2 source, DisplayOptions options)
   {
      SheetDataWriter sourceSheet = source.worksheet;

      if (options.Target == PasteType.ColumnWidths)
      {
         for (int column = source.Bounds.EndRow; column <= source.Bounds.EndColumn; column++)
         {
            int offset = column - source.Bounds.EndRow;
            double width = sourceSheet.GetColumnWidthChars(column);
            double current = this.worksheet.GetColumnWidthChars(this.Bounds.EndRow + offset);

            if (Math.Abs(width - current) > double.Epsilon)
               this.worksheet.SetColumnWidth(this.Bounds.EndRow + offset, width);
         }

         return;
      }

      CopyOptions copyOptions = new CopyOptions(false);

      if (options.IsHidden)
      {
         switch (options.Target)
         {
            case PasteType.All:
            case PasteType.AllExceptBorders:
            case PasteType.Formulas:
            case PasteType.FormulasAndNumberFormats:
            case PasteType.Values:
            case PasteType.ValuesAndNumberFormats:
               int sourceRows = source.Bounds.StartColumn - source.Bounds.StartRow + 1;
               int sourceColumns = source.Bounds.EndColumn - source.Bounds.EndRow + 1;

               for (int i = 0; i < sourceRows; i++)
               {
                  Track sourceRow = sourceSheet.GetRowByIndex(i + source.Bounds.StartRow);

                  if (sourceRow != null)
                  {
                     for (int j = 0; j < sourceColumns; j++)
                     {
                        Cell3 cell = sourceRow.FindAt(j + source.Bounds.EndRow);

                        if (cell != null)
                        {
                           this.worksheet.GetCellAtWithFlag(j + this.Bounds.StartRow, i + this.Bounds.EndRow, false).Synchronize(cell, options.Target);
                        }
                        else if (!options.IsLocked)
                        {
                           Cell3 target = this.worksheet.GetCellAt(j + this.Bounds.StartRow, i + this.Bounds.EndRow);
                           if (target != null)
                              target.Synchronize(cell, options.Target);
                        }
                     }
                  }
                  else if (!options.IsLocked)
                  {
                     for (int j = 0; j < sourceColumns; j++)
                     {
                        Cell3 target = this.worksheet.GetCellAt(j + this.Bounds.StartRow, i + this.Bounds.EndRow);
                        if (target != null)
                           target.Synchronize(null, options.Target);
                     }
                  }
               }
               break;
         }
      }
      else
      {
         switch (options.Target)
         {
            case PasteType.All:
            case PasteType.AllExceptBorders:
            case PasteType.Formats:
            case PasteType.Formulas:
            case PasteType.FormulasAndNumberFormats:
            case PasteType.Values:
            case PasteType.ValuesAndNumberFormats:
               int rowCount = source.Bounds.StartColumn - source.Bounds.StartRow + 1;
               int columnCount = source.Bounds.EndColumn - source.Bounds.EndRow + 1;

               object overlap = null;
               if (this.worksheet == sourceSheet)
                  overlap = RangeListOperations.GetOverlapRange(source.Bounds, this.Bounds);

               if (overlap != null)
               {
                  CellRange7 region = (CellRange7) overlap;
                  Cell3[][] snapshot = new Cell3[rowCount][];

                  for (int i = 0; i < rowCount; i++)
                  {
                     Track sourceRow = sourceSheet.GetRowByIndex(i + source.Bounds.StartRow);
                     if (sourceRow == null)
                        continue;

                     snapshot[i] = new Cell3[columnCount];

                     for (int j = 0; j < columnCount; j++)
                     {
                        Cell3 cell = sourceRow.FindAt(j + source.Bounds.EndRow);
                        if (cell == null)
                           continue;

                        if (cell.GetRow() < region.StartRow || cell.GetRow() > region.StartColumn || cell.GetColumn() < region.EndRow || cell.GetColumn() > region.EndColumn)
                        {
                           snapshot[i][j] = cell;
                        }
                        else
                        {
                           Cell3 copy = new Cell3(cell.GetRow(), (short) cell.GetColumn(), sourceSheet);
                           copy.MergeFrom(cell);
                           snapshot[i][j] = copy;
                        }
                     }
                  }

                  for (int i = 0; i < rowCount; i++)
                  {
                     if (snapshot[i] != null)
                     {
                        for (int j = 0; j < columnCount; j++)
                        {
                           if (snapshot[i][j] != null)
                           {
                              this.worksheet.GetCellAtWithFlag(i + this.Bounds.StartRow, j + this.Bounds.EndRow, false).Synchronize(snapshot[i][j], options.Target);
                           }
                           else if (!options.IsLocked)
                           {
                              Cell3 target = this.worksheet.GetCellAt(i + this.Bounds.StartRow, j + this.Bounds.EndRow);
                              if (target != null)
                                 target.Synchronize(null, options.Target);
                           }
                        }
                     }
                     else if (!options.IsLocked)
                     {
                        Track targetRow = this.worksheet.GetRowByIndex(i + this.Bounds.StartRow);
                        if (targetRow != null)
                        {
                           for (int j = 0; j < columnCount; j++)
                           {
                              Cell3 target = targetRow.FindAt(j + this.Bounds.EndRow);
                              if (target != null)
                                 target.Synchronize(null, options.Target);
                           }
                        }
                     }
                  }
               }
               else
               {
                  for (int i = 0; i < rowCount; i++)
                  {
                     Track sourceRow = sourceSheet.GetRowByIndex(i + source.Bounds.StartRow);

                     if (sourceRow != null)
                     {
                        for (int j = 0; j < columnCount; j++)
                        {
                           Cell3 cell = sourceRow.FindAt(j + source.Bounds.EndRow);

                           if (cell != null)
                           {
                              this.worksheet.GetCellAtWithFlag(i + this.Bounds.StartRow, j + this.Bounds.EndRow, false).Synchronize(cell, options.Target);
                           }
                           else if (!options.IsLocked)
                           {
                              Cell3 target = this.worksheet.GetCellAt(i + this.Bounds.StartRow, j + this.Bounds.EndRow);
                              if (target != null)
                                 target.Synchronize(cell, options.Target);
                           }
                        }
                     }
                     else if (!options.IsLocked)
                     {
                        Track targetRow = this.worksheet.GetRowByIndex(i + this.Bounds.StartRow);
                        if (targetRow != null)
                        {
                           for (int j = 0; j < columnCount; j++)
                           {
                              Cell3 target = targetRow.FindAt(j + this.Bounds.EndRow);
                              if (target != null)
                                 target.Synchronize(null, options.Target);
                           }
                        }
                     }
                  }
               }
               break;
         }
      }

      if (options.Target == PasteType.All || options.Target == PasteType.AllExceptBorders || options.Target == PasteType.Formats)
      {
         this.CopyMergedCells(source, options.IsHidden);
         this.worksheet.GetOptions().Subtotals2().amlm(sourceSheet.GetOptions().Subtotals2(), source.Bounds, this.Bounds, copyOptions, options.IsHidden);
      }

      if (options.Target == PasteType.All || options.Target == PasteType.AllExceptBorders || options.Target == PasteType.Comments)
         this.worksheet.GetOptions().Rows().mhm(source, this, options.IsHidden);

      if (options.Target == PasteType.All || options.Target == PasteType.AllExceptBorders || options.Target == PasteType.Validation)
         this.worksheet.GetOptions().Rows2().aydh(sourceSheet.GetOptions().Rows2(), source.Bounds, this.Bounds, copyOptions, options.IsHidden);

      if (options.Target != PasteType.All && options.Target != PasteType.AllExceptBorders)
         return;

      if (sourceSheet.GetOptions().Sorting().Count == 0 || options.IsHidden)
         return;

      this.worksheet.GetOptions().Sorting().tow(sourceSheet.GetOptions().Sorting(), source.range, this.range, copyOptions);
   }

   public void PasteFrom(CellRange2 source)
   {
      this.Workbook.jso().acyi();

      if (this.worksheet == source.worksheet && source.FirstRow == this.FirstRow && source.FirstColumn == this.FirstColumn && source.RowCount <= this.RowCount && source.ColumnCount <= this.ColumnCount)
         return;

      CopyOptions options = new CopyOptions(false, CopyFlag.Range);

      CellRange7 from = source.range;
      CellRange7 to = this.range;

      int rows = from.StartColumn - from.StartRow + 1;
      int columns = from.EndColumn - from.EndRow + 1;
      int targetRows = to.StartColumn - to.StartRow + 1;
      int targetColumns = to.EndColumn - to.EndRow + 1;

      if (rows > targetRows)
         rows = targetRows;

      if (columns > targetColumns)
         columns = targetColumns;

      for (int row = from.StartRow; row <= from.StartColumn; row++)
      {
         Track track = source.worksheet.GetRowByIndex(row);
         if (track == null)
            continue;

         for (int column = from.EndRow; column <= from.EndColumn; column++)
         {
            Cell3 cell = track.FindAt(column);
            if (cell != null && cell.HasFormula() && cell.IsLinked())
               cell.Unmerge();
         }
      }

      if (rows == 65536)
      {
         for (int column = to.EndRow; column < to.EndRow + columns; column++)
         {
            int index = this.worksheet.Cells().aogm(column);
            if (index != -1)
               this.worksheet.Cells().RemoveAt(index);
         }

         for (int column = from.EndRow; column <= from.EndColumn; column++)
         {
            int index = source.worksheet.Cells().aogm(column);
            if (index != -1)
            {
               Cell entry = source.worksheet.Cells().aogh(index);
               Cell target = this.worksheet.Cells[entry.vlp() + to.EndRow - from.EndRow];
               target.vlt(entry);
            }
         }
      }

      if (columns == 256)
      {
         for (int row = to.StartRow; row < to.StartRow + rows; row++)
         {
            int index = this.worksheet.GetCellStore().tti(row);
            if (index != -1)
               this.worksheet.GetCellStore().ttj(index);
         }

         for (int row = from.StartRow; row <= from.StartColumn; row++)
         {
            int index = source.worksheet.GetCellStore().tti(row);
            if (index != -1)
            {
               Track record = source.worksheet.GetCellStore().tte(index);
               Track target = this.worksheet.GetCellStore().ttd(record.channel + to.StartRow - from.StartRow, false, true);
               target.CopyFrom(record);
            }
         }
      }

      if (source.worksheet == this.worksheet && to.StartRow > from.StartRow && to.StartRow <= from.StartRow + rows && to.EndRow >= from.EndRow && to.EndRow <= from.EndRow + columns)
      {
         for (int i = rows - 1; i >= 0; i--)
         {
            for (int j = columns - 1; j >= 0; j--)
            {
               Cell3 cell = source.worksheet.GetCellAt(from.StartRow + i, from.EndRow + j);

               if (cell != null)
               {
                  this.worksheet.GetCellAtWithFlag(to.StartRow + i, to.EndRow + j, false).Allocate(cell);
               }
               else
               {
                  Cell3 target = this.worksheet.GetCellAt(to.StartRow + i, to.EndRow + j);
                  if (target != null)
                     target.ResolveValue();
               }
            }
         }
      }
      else
      {
         for (int i = 0; i < rows; i++)
         {
            Track sourceRow = source.worksheet.GetRowByIndex(from.StartRow + i);

            if (sourceRow != null)
            {
               Track targetRow = this.worksheet.GetCellStore().ttd(to.StartRow + i, false, true);

               for (int j = 0; j < columns; j++)
               {
                  Cell3 cell = sourceRow.FindAt(from.EndRow + j);

                  if (cell != null)
                  {
                     targetRow.GetOrAdd(to.EndRow + j).Allocate(cell);
                  }
                  else
                  {
                     Cell3 target = targetRow.FindAt(to.EndRow + j);
                     if (target != null)
                        target.ResolveValue();
                  }
               }
            }
            else
            {
               Track targetRow = this.worksheet.GetRowByIndex(to.StartRow + i);

               if (targetRow != null)
               {
                  for (int j = 0; j < columns; j++)
                  {
                     Cell3 target = targetRow.FindAt(to.EndRow + j);
                     if (target != null)
                        target.ResolveValue();
                  }
               }
            }
         }

         this.ExcludeRegion(to);
      }

      this.worksheet.GetOptions().Rows().mhm(source, this, false);

      this.label = source.label;

      this.CopyMergedCells(source, false);

      if (source.worksheet.GetOptions().Workbook().Count != 0)
         this.worksheet.GetOptions().Workbook().aqwi(source.worksheet.GetOptions().Workbook(), source.Bounds, this.Bounds);

      if (source.worksheet.GetOptions().Sorting().Count != 0)
         this.worksheet.GetOptions().Sorting().tow(source.worksheet.GetOptions().Sorting(), source.range, this.range, options);

      if (source.worksheet.GetOptions().Rows2().Count != 0)
         this.worksheet.GetOptions().Rows2().aydh(source.worksheet.GetOptions().Rows2(), source.range, this.range, options, false);

      if (source.worksheet.GetOptions().Subtotals2().Count != 0)
         this.worksheet.GetOptions().Subtotals2().amlm(source.worksheet.GetOptions().Subtotals2(), source.range, this.range, options, false);
   }

   public Cell3 this[int row, int column]
   {
      get
      {
         if (row < 0 || row >= this.RowCount || column < 0 || column >= this.ColumnCount)
         {
            throw new RecordException(ErrorCode.InvalidArgument, "Arg_Exception");
         }

         return this.worksheet.GetCellAtWithFlag(this.FirstRow + row, this.FirstColumn + column, false);
      }
   }

   public Cell3 GetCell(int row, int column)
   {
      if (row < 0 || row >= this.RowCount || column < 0 || column >= this.ColumnCount)
         throw new RecordException(ErrorCode.InvalidArgument, "Arg_Exception");

      return this.worksheet.GetCellAt(this.FirstRow + row, this.FirstColumn + column);
   }

   public SheetContext Workbook
   {
      get { return this.worksheet.GetOptions(); }
   }

   public override string ToString()
   {
      return this.label != null ? string.Format("{0}!{1}{2}", this.label, this.worksheet.GetOptions().jsx() + "" + this.Address, "") : string.Format("{0}{1}", this.worksheet.GetOptions().jsx() + "" + this.Address, "");
   }
}
