/*
 * Holds line-numbering values for a section and exposes them as child nodes. GetNodes returns four
 * nodes in a fixed order: starting number, step, indents, then the restart mode. GetEntries always
 * returns an empty array. The restart mode starts as NullValue, and each WlineNumberRestartValue
 * member carries a Description attribute with its text form.
 */
using System.Collections;
using System.ComponentModel;

#pragma warning disable 0169
#pragma warning disable 0219
#pragma warning disable 0414

/// <summary>
/// Class to hold line numbers.
/// </summary>
internal class SectionProperties : ElementBase
{
    private WlineNumberRestartValue lineNumberRestart = WlineNumberRestartValue.NullValue;
    private ColumnInfo startingLinenumber;
    private ColumnInfo linenumberStep;
    private TwipsValue tempIndents;

    #region IPropertyTrigger Members
    /// <summary>
    /// Gets trigger parameters.
    /// </summary>
    /// <returns>Parameter array.</returns>
    public ChildNode[] GetNodes()
    {
        ArrayList parameters = new ArrayList();
        parameters.Add(new ChildNode("", (DestinationBase)startingLinenumber));
        parameters.Add(new ChildNode("", (DestinationBase)linenumberStep));
        parameters.Add(new ChildNode("", (DestinationBase)tempIndents));
        // The restart mode is the only node not cast to DestinationBase; it is passed as the enum
        // value itself.
        parameters.Add(new ChildNode("", this.lineNumberRestart));
        return (ChildNode[])parameters.ToArray(typeof(ChildNode));
    }

    /// <summary>
    /// Gets trigger parameters.
    /// </summary>
    /// <returns>Parameter array.</returns>
    public ActionItem[] GetEntries()
    {
        return new ActionItem[] { };
    }
    #endregion

    internal enum WlineNumberRestartValue
    {
        [Description("new-page")]
        New_page,
        [Description("new-section")]
        New_section,
        [Description("continuous")]
        Continuous,
        [Description("null value")]
        NullValue,
    }
}
