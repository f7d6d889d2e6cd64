internal interface IProviderFactory
{
    /// <summary>
    /// Provides a transform matrix.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    TransformMatrix Effect();

    // The clip path of the element (BoundsCalculator3/PageScaler: Clip(); PdfPagePainter: ClipPath()); written from those callers.
    PathGeometry2 Clip();

    PathGeometry2 ClipPath();
}
