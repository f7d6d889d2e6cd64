/// <summary>
/// Gathers drawing handlers in a HandlerList and passes them, with shape elements, to the wrapped
/// Viewport. MoveTo and LineTo each add one handler with x shifted by a viewport value; Jitter
/// shifts the even-indexed entries of every row in place, left and right arrays by different
/// viewport values, then adds a NoiseGrid of them. Flush hands the list to the viewport and starts
/// a new one, whereas Clear leaves it null, so Flush must follow Clear before MoveTo, LineTo or
/// Jitter. AddShape overloads wrap a shape in an element bound to the current list;
/// AddTranslatedItems adds offset copies, not the source elements.
/// </summary>
internal class PathPlotter
{
    private HandlerList handlers;
    private StyleSettings style;
    private Viewport viewport;
    public PathPlotter(Viewport viewport)
    {
        handlers = new HandlerList();
        style = new StyleSettings();
        this.viewport = viewport;
        viewport.ᜀ(1000);
    }
    public Viewport Canvas()
    {
        return viewport;
    }
    public void SetOffset(double x, double y)
    {
        Canvas().ᜂ(x);
        Canvas().ᜁ(y);
    }
    public void SetScale(double x, double y)
    {
        Canvas().ᜀ(x);
        Canvas().ᜃ(y);
    }
    public void Clear()
    {
        if (handlers != null)
        {
            Canvas().ᜆ().ᜀ(handlers);
        }
        handlers = null;
    }
    public void Jitter(double[][] leftCurves, double[][] rightCurves)
    {
        for (int row = 0; row < leftCurves.Length; row++)
        {
            for (int col = 0; col < leftCurves[row].Length; col++)
            {
                if (col % 2 == 0)
                {
                    leftCurves[row][col] = leftCurves[row][col] + Canvas().ᜇ();
                }
            }
        }
        for (int row = 0; row < rightCurves.Length; row++)
        {
            for (int col = 0; col < rightCurves[row].Length; col++)
            {
                if (col % 2 == 0)
                {
                    rightCurves[row][col] = rightCurves[row][col] + Canvas().ᜈ();
                }
            }
        }

        NoiseGrid grid = new NoiseGrid(leftCurves, rightCurves);

        handlers.AddHandler(grid);
    }
    public void MoveTo(double x, double y)
    {
        handlers.AddHandler(new SliderRange(x + Canvas().ᜇ(), y));
    }

    public void LineTo(double x, double y)
    {
        handlers.AddHandler(new CurveLine(x + Canvas().ᜈ(), y));
    }
    public void Flush()
    {
        if (handlers != null)
            Canvas().ᜆ().ᜀ(handlers);
        handlers = new HandlerList();
    }
    public void AddShape(sprᲄ shape)
    {
        Element5 element = new Cell(shape.ᜀ(), shape.ᜁ());

        element.ᜀ(handlers);
        Canvas().ᜀ().ᜀ().ᜀ(element);
    }
    public void AddShape(ISizeSource shape)
    {
        Element5 element = new CommandA(shape.ᜀ(), shape.ᜁ());

        element.ᜀ(handlers);
        Canvas().ᜀ().ᜀ().ᜀ(element);
    }
    public void AddShape(BezierCurve curve)
    {
        Element5 element = new CommandC(curve.ᜅ(), curve.ᜄ(), curve.ᜂ(), curve.ᜁ(), curve.ᜃ(), curve.ᜀ());

        element.ᜀ(handlers);
        Canvas().ᜀ().ᜀ().ᜀ(element);
    }
    public void AddShape(Point2D point)
    {
        Element5 element = new ArcElement(point.X(), point.Y());

        element.ᜀ(handlers);
        Canvas().ᜀ().ᜀ().ᜀ(element);
    }
    internal void AddItems(IElementSource source)
    {
        foreach (Element5 element in source.ᜀ())
        {
            Canvas().ᜀ().ᜀ().ᜀ(element);
        }
    }
    internal void AddTranslatedItems(IElementSource source, double dx, double dy)
    {
        foreach (Element5 element in source.ᜀ())
        {
            Element5 copy = element.ᜁ();

            copy.ᜀ(dx, dy);

            Canvas().ᜀ().ᜀ().ᜀ(copy);
        }
    }
}
