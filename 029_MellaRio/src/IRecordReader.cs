/*
 * Bundles a viewer's state behind getter methods: an index, offsets, zoom size, shadow size and
 * page spacing. It also exposes bar, band, overlay and page-list views, a page collection, status
 * text, and flags for read-only, guides, scrolling, printing, grid, zoom, enabled and dirty.
 * Implementers also inherit IObjectReference's GetRealObject and IDisposable's Dispose.
 * RenderPreview is the one action, and RendererHost returns the FormatContext used for rendering.
 */
using System;
using System.Runtime.Serialization;

/// <summary>
/// Implementers must supply the IObjectReference members (Register, Render) and must also supply Dispose.
/// </summary>
internal partial interface IRecordReader : IObjectReference, IDisposable
{
    // Property getters and setters for various objects
    [System.Runtime.CompilerServices.SpecialName]
    int Index();

    /// <summary>
    /// One of only two setters here; the other is set_BorderWidth.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    void Index(int value);

    [System.Runtime.CompilerServices.SpecialName]
    int OffsetX();

    [System.Runtime.CompilerServices.SpecialName]
    int OffsetY();

    [System.Runtime.CompilerServices.SpecialName]
    CellWriter2 HorizontalBarView();

    [System.Runtime.CompilerServices.SpecialName]
    CellWriter2 VerticalBarView();

    [System.Runtime.CompilerServices.SpecialName]
    ITextLayout HeaderBandView();

    [System.Runtime.CompilerServices.SpecialName]
    IRecordCollection PageListView();

    [System.Runtime.CompilerServices.SpecialName]
    ITextLayout OverlayView();

    [System.Runtime.CompilerServices.SpecialName]
    IWorkbookPart GetLegendStyleBase();

    [System.Runtime.CompilerServices.SpecialName]
    ISessionHost FooterBandView();

    [System.Runtime.CompilerServices.SpecialName]
    ISessionHost BodyBandView();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsReadOnly();

    [System.Runtime.CompilerServices.SpecialName]
    int ShadowSize();

    [System.Runtime.CompilerServices.SpecialName]
    int ZoomWidth();

    [System.Runtime.CompilerServices.SpecialName]
    int ZoomHeight();

    [System.Runtime.CompilerServices.SpecialName]
    int PageSpacing();

    /// <summary>
    /// Write-only: the interface declares no BorderWidth getter, so a caller cannot read back
    /// through this interface what it set.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    void set_BorderWidth(int value);

    [System.Runtime.CompilerServices.SpecialName]
    bool ShowGuides();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsScrollable();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsPrinting();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsGridVisible();

    [System.Runtime.CompilerServices.SpecialName]
    bool AllowZoom();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsEnabled();

    [System.Runtime.CompilerServices.SpecialName]
    ICellCollection PageCollection();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsDirty();

    [System.Runtime.CompilerServices.SpecialName]
    string StatusText();

    // Other methods
    void RenderPreview();

    [System.Runtime.CompilerServices.SpecialName]
    FormatContext RendererHost();
}
