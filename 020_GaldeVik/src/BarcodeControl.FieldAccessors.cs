// Members of BarcodeControl that its callers read and whose fields the class holds without a property.
internal partial class BarcodeControl
{
    internal Margins Margins
    {
        get { return this.margins; }
    }

    internal BarCodeLabelStyle TopLabel
    {
        get { return this.upperLabel; }
    }

    /// <summary>File and segment index of a macro PDF417 symbol.</summary>
    internal int MacroFileIndex { get; set; }

    internal int MacroSegmentIndex { get; set; }
}
