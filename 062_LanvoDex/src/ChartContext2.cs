using System.Collections;
using System.Collections.Generic;
using System.Drawing;

internal class ChartContext2 {

    #region Члены
    private readonly sprᰧ model;
    private readonly sprᬽ styleResolver;
    private readonly ReaderContext readerContext;
    private readonly SizeF plotSize;
    private CachedFontResolver workbook;
    private readonly Stack states = new Stack();
    #endregion

    #region Конструктор
    internal ChartContext2(sprᰧ model, sprᴩ source) {
        this.model = model;
        styleResolver = new sprᬽ(this);
        readerContext = source.Document;
        plotSize = new SizeF((float)Units.PointsToEmus(source.Size.Width), (float)Units.PointsToEmus(source.Size.Height));

        states.Push(new DocumentNode());
    }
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
    [System.Runtime.CompilerServices.SpecialName]
    internal sprᰧ Model() { return model; }
    [System.Runtime.CompilerServices.SpecialName]
    internal int SeriesCount() { return model.ᜅ(); }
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
