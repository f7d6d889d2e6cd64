// Stand-in for Telerik Reporting (report model, processing and the WinForms report viewer): a plain
// report model that holds what the report classes set, and a viewer that lays the report's data out in
// a grid and exports it to PDF through LanvoDex. Members are those 005_obdazoidad calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Telerik.Reporting.Drawing;

namespace Telerik.Reporting.Drawing
{
    public enum HorizontalAlign { Left, Center, Right, Justify }
    public enum VerticalAlign { Top, Middle, Bottom }

    public struct Unit
    {
        public Unit(double value, string type) { Value = value; Type = type; }
        public double Value { get; }
        public string Type { get; }
        public static Unit Cm(double v) { return new Unit(v, "cm"); }
        public static Unit Mm(double v) { return new Unit(v, "mm"); }
        public static Unit Point(double v) { return new Unit(v, "pt"); }
        public static Unit Inch(double v) { return new Unit(v, "in"); }
    }
    public struct SizeU { public SizeU(Unit w, Unit h) { Width = w; Height = h; } public Unit Width; public Unit Height; }
    public struct PointU { public PointU(Unit x, Unit y) { X = x; Y = y; } public Unit X; public Unit Y; }
    public class MarginsU { public MarginsU(Unit left, Unit right, Unit top, Unit bottom) { Left = left; Right = right; Top = top; Bottom = bottom; } public Unit Left, Right, Top, Bottom; }

    public class FontU { public Unit Size { get; set; } public bool Bold { get; set; } public bool Italic { get; set; } public string Name { get; set; } }
    public class PaddingU { public Unit Left { get; set; } public Unit Right { get; set; } public Unit Top { get; set; } public Unit Bottom { get; set; } }
    public class Style
    {
        public FontU Font { get; } = new FontU();
        public PaddingU Padding { get; } = new PaddingU();
        public HorizontalAlign TextAlign { get; set; }
        public VerticalAlign VerticalAlign { get; set; }
        public bool Visible { get; set; } = true;
    }

    public interface ISelector { }
    public class TypeSelector : ISelector { public TypeSelector(Type type) { Type = type; } public Type Type { get; } }
    public class StyleRule
    {
        public List<ISelector> Selectors { get; } = new List<ISelector>();
        public Style Style { get; } = new Style();
    }
}

namespace Telerik.Reporting.Drawing.Shapes
{
    public enum LineDirection { NS, EW, NW, NE }
    public class LineShape { public LineShape(LineDirection direction) { Direction = direction; } public LineDirection Direction { get; } }
}

namespace Telerik.Reporting
{
    public enum PageNumberingStyle { Continue, ResetNumberingAndCount, ResetNumbering }
    public enum PageBreak { None, Before, After, BeforeAndAfter }

    public class ReportItemCollection : List<ReportItemBase>
    {
        /// <summary>Items of that name here and, when recursive, in the items' own items.</summary>
        public ReportItemBase[] Find(string name, bool recursive)
        {
            var found = new List<ReportItemBase>();
            foreach (var item in this)
            {
                if (item.Name == name) found.Add(item);
                if (recursive) found.AddRange(item.Items.Find(name, true));
            }
            return found.ToArray();
        }
    }

    public class ReportItemBase : Component
    {
        public string Name { get; set; }
        public ReportItemCollection Items { get; } = new ReportItemCollection();
        public Style Style { get; } = new Style();
        public PointU Location { get; set; }
        public SizeU Size { get; set; }
    }
    public class ReportItem : ReportItemBase { }
    public class TextBox : ReportItem
    {
        public string Value { get; set; }
        public string Format { get; set; }
        public bool TextWrap { get; set; }
        public bool Multiline { get; set; }
    }
    public class CheckBox : ReportItem { public string Value { get; set; } }
    public class Shape : ReportItem
    {
        public Shape() { }
        public Shape(Drawing.Shapes.LineDirection direction) { ShapeType = new Drawing.Shapes.LineShape(direction); }
        public object ShapeType { get; set; }
    }
    public class Table : ReportItem { public object DataSource { get; set; } }

    public class ReportSectionBase : ReportItemBase { public Unit Height { get; set; } public PageBreak PageBreak { get; set; } }
    public class DetailSection : ReportSectionBase { }
    public class PageHeaderSection : ReportSectionBase { }
    public class PageFooterSection : ReportSectionBase { }
    public class GroupHeaderSection : ReportSectionBase { }
    public class GroupFooterSection : ReportSectionBase { }

    public class Grouping { public Grouping(string expression) { Expression = expression; } public string Expression { get; } }
    public class Group
    {
        public string Name { get; set; }
        public GroupHeaderSection GroupHeader { get; set; }
        public GroupFooterSection GroupFooter { get; set; }
        public List<Grouping> Groupings { get; } = new List<Grouping>();
    }

    public class ReportParameter { public string Name { get; set; } public object Value { get; set; } }
    public class ReportParameterCollection : List<ReportParameter>
    {
        public ReportParameter this[string name] { get { return this.First(p => p.Name == name); } }
    }

    public class JsonDataSource : Component { public string Name { get; set; } public string Source { get; set; } }
    public class ObjectDataSource : Component { public object DataSource { get; set; } }

    public class PageSettings
    {
        public bool ContinuousPaper { get; set; }
        public bool Landscape { get; set; }
        public MarginsU Margins { get; set; }
        public PaperKind PaperKind { get; set; }
    }

    /// <summary>A report: its sections, groups, parameters and data source.</summary>
    public class Report : ReportItemBase, ISupportInitialize
    {
        public object DataSource { get; set; }
        public List<Group> Groups { get; } = new List<Group>();
        public ReportParameterCollection ReportParameters { get; } = new ReportParameterCollection();
        public List<StyleRule> StyleSheet { get; } = new List<StyleRule>();
        public PageSettings PageSettings { get; } = new PageSettings();
        public PageNumberingStyle PageNumberingStyle { get; set; }
        public Unit Width { get; set; }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        /// <summary>The rows the report lays out: the table behind its data source, if any.</summary>
        public DataTable Data
        {
            get
            {
                var source = DataSource is ObjectDataSource o ? o.DataSource : DataSource;
                return source as DataTable ?? (source as DataView)?.ToTable();
            }
        }
    }

    public class ReportSource { }
    public class InstanceReportSource : ReportSource { public Report ReportDocument { get; set; } }

    /// <summary>Reads a report saved as XML (a report definition); the stand-in has no reader for
    /// packaged reports.</summary>
    public class ReportPackager
    {
        public Report UnpackageDocument(Stream stream) { throw new NotSupportedException("Packaged report files are not read by this stand-in."); }
    }
}

namespace Telerik.Reporting.Processing
{
    /// <summary>A rendered report: the exported document's bytes.</summary>
    public class RenderingResult
    {
        public byte[] DocumentBytes { get; set; }
    }

    /// <summary>Prints a report: one line per data row, on the printer named in the settings.</summary>
    public class ReportProcessor
    {
        /// <summary>Exports the report to PDF through LanvoDex: its column titles, then one line per data row.</summary>
        public RenderingResult RenderReport(string format, ReportSource reportSource, System.Collections.Hashtable deviceInfo)
        {
            if (!string.Equals(format, "PDF", StringComparison.OrdinalIgnoreCase)) throw new NotSupportedException("This stand-in exports to PDF only: " + format);
            var data = (reportSource as InstanceReportSource)?.ReportDocument?.Data;
            var lines = new List<string>();
            if (data != null)
            {
                lines.Add(string.Join("  ", data.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
                lines.AddRange(data.Rows.Cast<DataRow>().Select(r => string.Join("  ", r.ItemArray)));
            }
            var document = new LanvoDex.PdfDocument();
            var font = new LanvoDex.Graphics.PdfFont(LanvoDex.Graphics.PdfFontFamily.Helvetica, 8f);
            LanvoDex.PdfPageBase page = document.Pages.Add();
            float y = 0;
            foreach (var line in lines)
            {
                if (y + 12 > page.Canvas.ClientSize.Height) { page = document.Pages.Add(); y = 0; }
                page.Canvas.DrawString(line, font, LanvoDex.Graphics.PdfBrushes.Black, 0, y);
                y += 12;
            }
            using (var stream = new MemoryStream())
            {
                document.SaveToStream(stream);
                document.Close();
                return new RenderingResult { DocumentBytes = stream.ToArray() };
            }
        }

        public void PrintReport(ReportSource source, PrinterSettings settings)
        {
            var report = (source as InstanceReportSource)?.ReportDocument;
            var rows = report?.Data?.Rows.Cast<DataRow>().ToList() ?? new List<DataRow>();
            int next = 0;
            using (var doc = new PrintDocument { PrinterSettings = settings })
            {
                doc.PrintPage += (s, e) =>
                {
                    float y = e.MarginBounds.Top;
                    using (var font = new System.Drawing.Font("Arial", 8))
                        while (next < rows.Count && y < e.MarginBounds.Bottom)
                        {
                            e.Graphics.DrawString(string.Join("  ", rows[next++].ItemArray), font, System.Drawing.Brushes.Black, e.MarginBounds.Left, y);
                            y += font.GetHeight(e.Graphics);
                        }
                    e.HasMorePages = next < rows.Count;
                };
                doc.Print();
            }
        }
    }
}

namespace Telerik.ReportViewer.Common
{
    public delegate void PrintBeginEventHandler(object sender, CancelEventArgs eventArgs);
}

namespace Telerik.ReportViewer.WinForms
{
    public enum ZoomMode { FullPage, PageWidth, Percent }
    public enum ViewMode { Interactive, PrintPreview }

    /// <summary>Viewer: lays the report's rows out in a read-only grid, with a button that exports the report to PDF.</summary>
    public class ReportViewer : UserControl
    {
        readonly DataGridView grid = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
        public ReportViewer()
        {
            Controls.Add(grid);
            var tools = new ToolStrip { Name = "tools" };
            tools.Items.Add(new ToolStripButton("Exportar a PDF", null, (s, e) => ExportToPdf()) { Name = "export_pdf" });
            Controls.Add(tools);
        }
        void ExportToPdf()
        {
            using (var dialog = new SaveFileDialog { DefaultExt = "pdf", Filter = "PDF (*.pdf)|*.pdf" })
                if (dialog.ShowDialog() == DialogResult.OK)
                    File.WriteAllBytes(dialog.FileName, new Telerik.Reporting.Processing.ReportProcessor().RenderReport("PDF", ReportSource, null).DocumentBytes);
        }
        public Telerik.Reporting.ReportSource ReportSource { get; set; }
        public ZoomMode ZoomMode { get; set; }
        public ViewMode ViewMode { get; set; }
        public bool ShowPrintPreviewButton { get; set; }
        public event Telerik.ReportViewer.Common.PrintBeginEventHandler PrintBegin;
        public void RefreshReport()
        {
            grid.DataSource = (ReportSource as Telerik.Reporting.InstanceReportSource)?.ReportDocument?.Data;
        }
        /// <summary>Starts printing: the handlers may cancel it and print by themselves.</summary>
        public void PrintReport()
        {
            var e = new CancelEventArgs();
            PrintBegin?.Invoke(this, e);
            if (!e.Cancel) new Telerik.Reporting.Processing.ReportProcessor().PrintReport(ReportSource, new PrinterSettings());
        }
    }
}
