/// <summary>
/// Holds a data point whose label has several string levels, added in order through AddLevel.
/// GetString returns only the first level, while CreateContext builds its context from all levels
/// and ignores the index it is given.
/// </summary>
internal class StringListValue : DataPoint {
    private System.Collections.ArrayList levels;
    public StringListValue(int index) : base(index, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.MultiLvlString) {
        levels = new System.Collections.ArrayList();
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override string GetString() {
        // Throws ArgumentOutOfRangeException if AddLevel has not yet been called.
        return (string)levels[0];
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override float GetIndexValue() {
        return wbp() + 1;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override bool IsReference() {
        return false;
    }
    protected override ChartContext2 CreateContext(int index) {
        return FormatHelper.BuildFromStrings(levels);
    }
    internal void AddLevel(string value) {
        levels.Add(value);
    }
}
