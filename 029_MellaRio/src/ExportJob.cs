/*
 * Holds everything needed to export one drawing: the settings, the sheet context, the drawing
 * shape, the target size, and a file name or a stream. Render reads the context's mode and hands
 * the drawing's children, the size and the Canvas to a trend, standard or bar chart renderer,
 * which then draws. The Canvas is set only through its property, so it must be assigned before
 * Render is called.
 */
using MellaRio.Core.Converter.Exporting.EMF;

internal partial class ExportJob : IObjectReference
{
    private ConverterSetting settings;
    private SheetContext2 context;
    private DrawingShape drawing;
    private int width;
    private int height;
    /// <summary>
    /// Only the stream constructor sets this field; the other constructors leave it null.
    /// </summary>
    private System.IO.Stream stream;
    private Canvas canvas;
    /// <summary>
    /// The initializer leaves the file name empty for constructors that do not take one.
    /// </summary>
    private string fileName = "";

    internal ExportJob(string fileName, ConverterSetting settings, SheetContext2 context, DrawingShape drawing, int width, int height)
    {
        this.fileName = fileName;
        this.settings = settings;
        this.context = context;
        this.drawing = drawing;
        this.width = width;
        this.height = height;
    }

    internal ExportJob(ConverterSetting settings, SheetContext2 context, DrawingShape drawing, int width, int height)
    {
        this.settings = settings;
        this.context = context;
        this.drawing = drawing;
        this.width = width;
        this.height = height;
    }

    /// <summary>
    /// This overload takes no settings, so the settings field stays null.
    /// </summary>
    internal ExportJob(string fileName, SheetContext2 context, DrawingShape drawing, int width, int height)
    {
        this.fileName = fileName;
        this.context = context;
        this.drawing = drawing;
        this.width = width;
        this.height = height;
    }

    internal ExportJob(System.IO.Stream stream, ConverterSetting settings, SheetContext2 context, DrawingShape drawing, int width, int height)
    {
        this.stream = stream;
        this.settings = settings;
        this.context = context;
        this.drawing = drawing;
        this.width = width;
        this.height = height;
    }

    /// <summary>
    /// No constructor assigns the canvas. Whatever is set here is passed to whichever renderer
    /// Render creates.
    /// </summary>
    public Canvas Canvas
    {
        get
        {
            return canvas;
        }
        set
        {
            canvas = value;
        }
    }

    /// <summary>
    /// The modes are tested in the order Trend, Chart, Bar, and at most one renderer runs. Any
    /// other mode draws nothing. Every renderer receives null as its fifth argument.
    /// </summary>
    public void Render()
    {
        if (context.GetMode() == ConverterMode.Trend)
        {
            TrendChartRenderer trendRenderer = new TrendChartRenderer(context, drawing.GetChildren(), width, height, null, Canvas);
            trendRenderer.Render();
            return;
        }
        if (context.GetMode() == ConverterMode.Chart)
        {
            ChartRenderer3 chartRenderer = new ChartRenderer3(context, drawing.GetChildren(), width, height, null, Canvas);
            chartRenderer.Render();
            return;
        }
        if (context.GetMode() == ConverterMode.Bar)
        {
            BarChartRenderer2 barRenderer = new BarChartRenderer2(context, drawing.GetChildren(), width, height, null, Canvas);
            barRenderer.Render();
        }
    }
}
