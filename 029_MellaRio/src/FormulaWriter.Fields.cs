partial class FormulaWriter
{

    private SheetPartWriter partWriter;

    /// <summary>
    /// A Hashtable, so its keys must be non-null and its order is unspecified.
    /// </summary>
    private System.Collections.Hashtable names;

    private System.Collections.ArrayList items;
}
