using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal class ChartContext2 {

    #region Члены
#if LANVODEX_062_CHART_SPACE // the chart-space node sprᰧ (062 ChartModel.cs = 015 ContainerElement) is in no built folder; set only by the constructor below
    private readonly sprᰧ model;
#endif
    private readonly sprᬽ styleResolver;
    private readonly ReaderContext readerContext;
    private readonly SizeF plotSize;
    private CachedFontResolver workbook;
    private readonly Stack states = new Stack();
    #endregion

    #region Конструктор
#if LANVODEX_062_CHART_SPACE // nothing built constructs ChartContext2 (its creators 062 ChartModel.cs, 015 ContainerElement.cs are not built); it needs the chart-space node sprᰧ (in no built folder), the chart style resolver sprᬽ (held by no folder) and a page size RenderContext3 does not hold
    internal ChartContext2(sprᰧ model, RenderContext3 source) {
        this.model = model;
        styleResolver = new sprᬽ(this);
        readerContext = source.Resources;
        plotSize = new SizeF((float)Units.PointsToEmus(source.Size.Width), (float)Units.PointsToEmus(source.Size.Height));

        states.Push(new DocumentNode());
    }
#endif
    #endregion
    #region Свойства

    [System.Runtime.CompilerServices.SpecialName]
    internal DocumentNode CurrentState() { return (DocumentNode)states.Peek(); }
    [System.Runtime.CompilerServices.SpecialName]
    internal sprᬽ StyleResolver() { return styleResolver; }
    [System.Runtime.CompilerServices.SpecialName]
    internal ReaderContext DataSet() { return readerContext; }
    [System.Runtime.CompilerServices.SpecialName]
    internal CachedFontResolver Workbook() {
        if(workbook == null)
            workbook = new CachedFontResolver(readerContext.Data);

        return workbook;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SizeF PlotSize() { return plotSize; }
#if LANVODEX_062_CHART_SPACE // Model()/SeriesCount(): called by no built file; the chart-space node sprᰧ is in no built folder
    [System.Runtime.CompilerServices.SpecialName]
    internal sprᰧ Model() { return model; }
    [System.Runtime.CompilerServices.SpecialName]
    internal int SeriesCount() { return model.ᜅ(); }
#endif
    [System.Runtime.CompilerServices.SpecialName]
    internal float GapWidth() { return (PlotSize().Width / 5) + (2 * StyleResolver().fcg); }
    #endregion

    #region Методы

    internal void PushState(DocumentNode state) {
        CurrentState().Add(state);
        states.Push(state);
    }

    internal void PopState() {
        states.Pop();
    }
    #endregion
}
