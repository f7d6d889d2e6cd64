/*
 * Lays out a chart title. The constructor computes the title's area from the given rectangle, then
 * builds a label from the host's text and places it inside that area. Arrange measures the label
 * and fills width and height, UpdateLocation positions the title element, and Flush hands that
 * element to the render context's current shape. SetLocation can shift the element afterwards.
 * When Arrange returns early, the element stays empty and both sizes stay zero.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal partial class ChartTitleLayout {
    private readonly ChartRenderContext renderContext;

    private readonly ITitleSettings titleSettings;

    private float height;

    private System.Drawing.RectangleF bounds;

    private float width;

    internal ChartTitleLayout(ITitleSettings titleSettings, ChartRenderContext renderContext, System.Drawing.RectangleF area) {
        this.renderContext = renderContext;
        this.titleSettings = titleSettings;
        // Bounds must exist before Arrange, which sizes and centres the title against them;
        // PlotLayout is null when there is no host.
        bounds = TextLayoutHelper.ComputeBounds(area, this.PlotLayout, this.renderContext);
        // Created before Arrange because Arrange adds the label to it; it exists even when nothing
        // is added.
        titleElement = new ChartSeriesElement();
        this.Arrange();
    }

    internal float Width {
        get { return width; }
    }

    internal float Height {
        get { return height; }
    }

    internal bool IsVisible {
        get {
            // Reports false when the settings have no host, rather than failing.
            if (ChartHost != null)
            {
                return ChartHost.IsVisible;
            }
            return false;
        }
    }

    internal TitlePosition Position {
        get { return titleSettings.Position; }
    }

    private PlotLayout PlotLayout {
        get {
            if (ChartHost == null)
            {
                return null;
            }
            return ChartHost.Layout;
        }
    }

    private ChartDocument ChartHost {
        get { return titleSettings.ChartHost; }
    }

    private bool IsHorizontal {
        get {
            // Only Top and Bottom count as horizontal; Left, Right and any other position do not.
            if (Position != TitlePosition.Top)
            {
                return Position == TitlePosition.Bottom;
            }
            return true;
        }
    }

    internal void Flush() {
        // Adds the element as it stands at this moment, so any SetLocation shift must come first.
        renderContext.CurrentShape.Add((PathElement2)titleElement);
    }

    internal void SetLocation(float x, float y) {
        // When Effect is null, a new TransformMatrix is assigned through Data before translating
        // by the given offsets.
        if (titleElement.Effect == null)
        {
            titleElement.Data = new TransformMatrix();
        }
        titleElement.Effect.Translate(x, y);
    }

    private void Arrange() {
        // Nothing is laid out without a host or when the settings report IsTitleVisible; width and
        // height then stay zero.
        if (ChartHost == null || titleSettings.IsTitleVisible)
        {
            return;
        }
        // Named actions run before the text check, so they apply even when the host has no text.
        titleSettings.ApplyNamedActions();
        if (ChartHost.Text == null)
        {
            return;
        }
        // Wrap width is the full bounds width for Top or Bottom titles; side titles get a fifth of
        // the plot width plus padding on both sides, e.g. plot width 500 and padding 5 give 500 /
        // 5 + 10 = 110.
        float num = (IsHorizontal ? bounds.Width : (renderContext.PlotSize.Width / 5f + 2f * renderContext.StyleResolver.Padding));
        ChartLabel label = ChartLabel.Create(ChartHost.Text, ChartHost.TextProperties, ChartHost.ShapeProperties, this.CreateRunProperties(), num, renderContext, (ShapeStyleBase)renderContext.StyleResolver.ShapeStyle, true);
        width = label.GetBounds().Size.Width;
        // Height adds padding above and below the label, while width is the bare label width; e.g.
        // label height 20 and padding 5 give 30.
        height = label.GetBounds().Size.Height + 2f * renderContext.StyleResolver.Padding;
        titleElement.Add((PathElement2)label.GetElement());
        // Placement reads Width and Height, so it must run after they are set.
        this.UpdateLocation();
    }

    private RunProperties CreateRunProperties() {
        RunProperties runProperties = new RunProperties();
        runProperties.CopyFrom(renderContext.StyleResolver.TitleStyle.RunProperties);
        // Unsupported settings take the title style's base font size; otherwise a fixed size is
        // used only when the style asks for its default size, and in every other case the copied
        // size is kept.
        if (!titleSettings.IsSupported)
        {
            runProperties.FontSize = renderContext.StyleResolver.TitleStyle.BaseRunProperties.FontSize;
        }
        else if (renderContext.StyleResolver.TitleStyle.UseDefaultFontSize)
        {
            runProperties.FontSize = new Percentage2(1800);
        }
        return runProperties;
    }

    private void UpdateLocation() {
        // A new TransformMatrix replaces the element's data on each call before any translation.
        titleElement.Data = new TransformMatrix();
        // With no plot layout the title is placed by Position: Top and Bottom centre horizontally,
        // Left and Right centre vertically; e.g. Top with bounds X 10, width 200 and title width
        // 80 gives x = 10 + (200 - 80) / 2 = 70. Any other position adds no translation.
        if (PlotLayout == null)
        {
            TitlePosition position = Position;
            if (position == TitlePosition.Top)
            {
                titleElement.Effect.Translate(bounds.X + (bounds.Width - Width) / 2f, bounds.Y);
            }
            else if (position == TitlePosition.Bottom)
            {
                titleElement.Effect.Translate(bounds.X + (bounds.Width - Width) / 2f, bounds.Y + bounds.Height - Height);
            }
            else if (position == TitlePosition.Left)
            {
                titleElement.Effect.Translate(bounds.X, bounds.Y + (bounds.Height - Height) / 2f);
            }
            else if (position == TitlePosition.Right)
            {
                titleElement.Effect.Translate(bounds.X + bounds.Width - Width, bounds.Y + (bounds.Height - Height) / 2f);
            }
        }
        else
        {
            // With a plot layout the title goes to the top-left corner of the bounds, with no
            // centring.
            titleElement.Effect.Translate(bounds.X, bounds.Y);
        }
    }
}
