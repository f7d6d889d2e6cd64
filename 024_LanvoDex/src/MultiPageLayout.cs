using System.Collections.Generic;
using LanvoDex.Print;
using System.Drawing;
using System.Drawing.Printing;

internal class MultiPageLayout
{
    PdfMultiPageOrder _order;
    bool _keepAspect;
    int _rows;
    int _cols;
    float _pageBorder;

    public int Columns
    {
      get
      {
        return _cols;
      }
      set
      {
        _cols = value;
      }
    }

    public int Rows
    {
      get
      {
        return _rows;
      }
      set
      {
        _rows = value;
      }
    }

    public bool KeepAspect
    {
      get
      {
        return _keepAspect;
      }
      set
      {
        _keepAspect = value;
      }
    }

    public PdfMultiPageOrder PageOrder
    {
      get
      {
        return _order;
      }
      set
      {
        _order = value;
      }
    }

    internal MultiPageLayout()
    {
      PageOrder = PdfMultiPageOrder.Horizontal;
      KeepAspect = false;
      Rows = 2;
      Columns = 2;
      _pageBorder = 10f;
    }

    internal List<RectangleF> LayoutPages(RectangleF PrintableArea)
    {
      List<RectangleF> result = new List<RectangleF>();
      if (this.PageOrder == PdfMultiPageOrder.Horizontal)
        result = this.GetHorizontalMargines(PrintableArea);
      if (this.PageOrder == PdfMultiPageOrder.HorizontalReversed)
        result = this.GetHorizontalReversedMarging(PrintableArea);
      if (this.PageOrder == PdfMultiPageOrder.Vertical)
        result = this.GetVerticalMargines(PrintableArea);
      if (this.PageOrder == PdfMultiPageOrder.VerticalReversed)
        result = this.GetVerticalReversedMarging(PrintableArea);
      return this.ApplyBorder(result);
    }

    private List<RectangleF> GetVerticalMargines(RectangleF PrintableArea)
    {
      List<RectangleF> rectangleFList = new List<RectangleF>();
      float x = PrintableArea.X;
      for (int col = 0; col < this.Columns; ++col)
      {
        float y = PrintableArea.Y;
        for (int row = 0; row < this.Rows; ++row)
        {
          rectangleFList.Add(new RectangleF(x, y, PrintableArea.Width / this.Columns, PrintableArea.Height / this.Rows));
          y += PrintableArea.Height / this.Rows;
        }
        x += PrintableArea.Width / this.Columns;
      }
      return rectangleFList;
    }

    private List<RectangleF> GetVerticalReversedMarging(RectangleF PrintableArea)
    {
      List<RectangleF> rectangleFList = new List<RectangleF>();
      float x = PrintableArea.X + PrintableArea.Width - PrintableArea.Width / this.Columns;
      for (int col = 0; col < this.Columns; ++col)
      {
        float y = PrintableArea.Y;
        for (int row = 0; row < this.Rows; ++row)
        {
          rectangleFList.Add(new RectangleF(x, y, PrintableArea.Width / this.Columns, PrintableArea.Height / this.Rows));
          y += PrintableArea.Height / this.Rows;
        }
        x -= PrintableArea.Width / this.Columns;
      }
      return rectangleFList;
    }

    private List<RectangleF> GetHorizontalMargines(RectangleF PrintableArea)
    {
      List<RectangleF> rectangleFList = new List<RectangleF>();
      float y = PrintableArea.Y;
      for (int row = 0; row < this.Rows; ++row)
      {
        float x = PrintableArea.X;
        for (int col = 0; col < this.Columns; ++col)
        {
          rectangleFList.Add(new RectangleF(x, y, PrintableArea.Width / this.Columns, PrintableArea.Height / this.Rows));
          x += PrintableArea.Width / this.Columns;
        }
        y += PrintableArea.Height / this.Rows;
      }
      return rectangleFList;
    }

    private List<RectangleF> GetHorizontalReversedMarging(RectangleF PrintableArea)
    {
      List<RectangleF> rectangleFList = new List<RectangleF>();
      float y = PrintableArea.Y;
      for (int row = 0; row < this.Rows; ++row)
      {
        float x = PrintableArea.X + PrintableArea.Width - PrintableArea.Width / this.Columns;
        for (int col = 0; col < this.Columns; ++col)
        {
          rectangleFList.Add(new RectangleF(x, y, PrintableArea.Width / this.Columns, PrintableArea.Height / this.Rows));
          x -= PrintableArea.Width / this.Columns;
        }
        y += PrintableArea.Height / this.Rows;
      }
      return rectangleFList;
    }

    private List<RectangleF> ApplyBorder(List<RectangleF> margines)
    {
      float num1 = (float) PrinterUnitConvert.Convert((double) (this._pageBorder * 10f), PrinterUnit.ThousandthsOfAnInch, PrinterUnit.Display);
      List<RectangleF> rectangleFList = new List<RectangleF>();
      foreach (RectangleF margine in margines)
      {
        float x = margine.X + num1;
        float num2 = margine.Y + num1;
        rectangleFList.Add(new RectangleF(x, num2, margine.Width - 2f * num1, margine.Height - 2f * num1));
      }
      return rectangleFList;
    }
}
