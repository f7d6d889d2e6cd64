using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;
using System.Drawing;
internal class RenderPipeline
{
    private RenderOptions m_options;
    private FontSet m_state;
    private bool m_isBuffered;

    /// <summary>
    /// Gets or sets the state.
    /// </summary>
    /// <value>The state.</value>
    public FontSet State
    {
        get
        {
            // The state is created on first read. Assigning null makes the next read create a
            // fresh set.
            if (m_state == null)
            {
                m_state = new FontSet();
            }
            return m_state;
        }
        set
        {
            m_state = value;
        }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is buffered.
    /// </summary>
    /// <value><c>true</c> if this instance is buffered; otherwise, <c>false</c>.</value>
    public bool IsBuffered
    {
        get
        {
            return m_isBuffered;
        }
        set
        {
            m_isBuffered = value;
        }
    }

    /// <summary>
    /// Gets or sets the options.
    /// </summary>
    /// <value>The options.</value>
    public RenderOptions Options
    {
        get
        {
            // Options are created on first read. Assigning null makes the next read return fresh
            // default options.
            if (m_options == null)
            {
                m_options = new RenderOptions();
            }
            return m_options;
        }
        set
        {
            m_options = value;
        }
    }

    /// <summary>
    /// Renders into the specified bounds.
    /// </summary>
    /// <returns>The rendered element.</returns>
    /// <param name="context">Drawing context.</param>
    /// <param name="bounds">Bounds.</param>
    /// <param name="layout">Layout.</param>
    public ChartElement Render(DrawingContext context, RectangleF bounds, ShapeLayout2 layout)
    {
        return Render(context, bounds, layout, false);
    }

    /// <summary>
    /// Renders into the specified bounds.
    /// </summary>
    /// <returns>The rendered element.</returns>
    /// <param name="context">Drawing context.</param>
    /// <param name="bounds">Bounds.</param>
    /// <param name="layout">Layout.</param>
    /// <param name="t">Flag passed to the builder.</param>
    public ChartElement Render(DrawingContext context, RectangleF bounds, ShapeLayout2 layout, bool t)
    {
        // A new render context and builder are made on every call, so the only thing shared
        // between renders is the Options instance.
        RenderContext3 render = new RenderContext3(context.GetGraphics(), layout);
        RenderBuilder iengine = new RenderBuilder(render);
        // The flag is passed straight to the builder's layout step together with the bounds.
        iengine.DoLayout(Options, bounds, t);
        return iengine.GetResult();
    }
}
