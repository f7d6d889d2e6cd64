/// <summary>
/// Presents one styled text run as every layer a layout engine asks for: each interface getter
/// returns this object or a one-element array holding it, so the run is its own item, span,
/// resource host, style info and segment style. Alignment and anchoring come from the string format
/// unless useDefaultAlignment forces left and top; margins scale by font size; width measurement
/// goes through a TextWidthScaler built from the format's horizontal scale.
/// </summary>
internal class TextRun2 : ItemCollectionBase, LayoutSpan2, IResourceHost, TextStyleInfo, INamedProvider, ISegmentStyle
{
  private readonly BrushBase brush;

  private readonly FontMetrics metrics;

  private readonly StringFormatData format;

  /// <summary>
  /// When true, both ToAnchoring and ToAlignment ignore the format and return Top and Left.
  /// </summary>
  private readonly bool useDefaultAlignment;

  private readonly string name;

  private readonly TextWidthScaler scaler;

  public TextRun2(string name, StringFormatData format, BrushBase brush, FontMetrics metrics, bool useDefaultAlignment)
  {
    this.name = name;
    this.format = format;
    this.brush = brush;
    this.metrics = metrics;
    this.useDefaultAlignment = useDefaultAlignment;
    // The scaler is fixed at construction, so later changes to the format's horizontal scale are
    // not picked up.
    scaler = new TextWidthScaler(format.GetHorizontalScale());
  }

  IResourceHost[] ItemCollectionBase.GetItems()
  {
    return new IResourceHost[1]
    {
      this
    };
  }

  LayoutSpan2 ItemCollectionBase.GetLayout()
  {
    return this;
  }

  LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType LayoutSpan2.GetAnchoring()
  {
    return ToAnchoring(format.GetLineAlignment());
  }

  /// <summary>
  /// The run always counts as a single span starting at offset 0.
  /// </summary>
  int LayoutSpan2.GetCount()
  {
    return 1;
  }

  double LayoutSpan2.GetOffset()
  {
    return 0.0;
  }

  /// <summary>
  /// Maps line alignment to vertical anchoring: Near to Top, Center to Center, Far to Bottom,
  /// anything else to Top.
  /// </summary>
  private LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType ToAnchoring(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusStringAlignment alignment)
  {
    if (useDefaultAlignment)
    {
      return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Top;
    }
    switch (alignment)
    {
      case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusStringAlignment.Near:
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Top;
      case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusStringAlignment.Center:
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Center;
      case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusStringAlignment.Far:
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Bottom;
      default:
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAnchoringType.Top;
    }
  }

  IProviderAccessor[] IResourceHost.Provider()
  {
    return new IProviderAccessor[1]
    {
      this
    };
  }

  TextStyleInfo IResourceHost.GetStyleInfo()
  {
    return this;
  }

  LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment TextStyleInfo.GetAlignment()
  {
    return ToAlignment(format.GetAlignment());
  }

  double TextStyleInfo.GetIndent()
  {
    return 0.0;
  }

  double TextStyleInfo.GetLeftMargin()
  {
    // Margins in the format are multiples of font size: a leading margin of 0.5 at size 12 gives
    // 6.
    return format.GetLeadingMargin() * metrics.Size();
  }

  double TextStyleInfo.GetRightMargin()
  {
    return format.GetTrailingMargin() * metrics.Size();
  }

  /// <summary>
  /// Line spacing, space before and space after are fixed at 1.0, 0.0 and 0.0 regardless of the
  /// format.
  /// </summary>
  ContentView TextStyleInfo.GetLineSpacing()
  {
    return new ScalarValue(1.0);
  }

  ContentView TextStyleInfo.GetSpaceBefore()
  {
    return new ScalarValue(0.0);
  }

  ContentView TextStyleInfo.GetSpaceAfter()
  {
    return new ScalarValue(0.0);
  }

  /// <summary>
  /// Maps horizontal alignment: Near to Left, Center to Center, Far to Right, anything else to
  /// Left.
  /// </summary>
  private LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment ToAlignment(LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusStringAlignment alignment)
  {
    if (useDefaultAlignment)
    {
      return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment.Left;
    }
    switch (alignment)
    {
      case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusStringAlignment.Near:
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment.Left;
      case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusStringAlignment.Center:
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment.Center;
      case LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.EmfPlusStringAlignment.Far:
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment.Right;
      default:
        return LanvoDex.General.Paper.Drawing.Rendering.BasicLayout.TextAlignment.Left;
    }
  }

  ISegmentStyle IProviderAccessor.Provider()
  {
    return this;
  }

  string INamedProvider.Name()
  {
    return name;
  }

  FontCache ISegmentStyle.Style()
  {
    return scaler;
  }

  Brush2 ISegmentStyle.GetForeground()
  {
    // Only a DefaultBrush supplies its own brush; any other brush type, null included, falls back
    // to Brush2.Default.
    object value = brush;
    if (!(value is DefaultBrush))
    {
      return Brush2.Default;
    }
    return ((DefaultBrush)value).GetBrush();
  }

  Brush2 ISegmentStyle.End()
  {
    return Brush2.None;
  }

  FontMetrics ISegmentStyle.Brush()
  {
    return metrics;
  }
}
