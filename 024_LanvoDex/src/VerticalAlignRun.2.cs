/*
 * Holds one vertical-alignment setting for a text run, exposes it as a single "Val" attribute with
 * no child runs, and writes matching commands to a ContentWriter4.
 */
using System.ComponentModel;
internal class VerticalAlignRun : ActionBase2 
{
    /// <summary>
    /// Stays NullValue unless the constructor sets it; WriteTo writes nothing for that value.
    /// </summary>
    private VerticalAlignRun.OmlverticalAlignRunType alignType = VerticalAlignRun.OmlverticalAlignRunType.NullValue;
    internal VerticalAlignRun(VerticalAlignRun.OmlverticalAlignRunType type)
	{
		this.alignType = type;
	}
    public ActionItem[] GetAttributes()
	{
		return new ActionItem[]
		{
			new ActionItem("Val", this.alignType)
		};
	}
    public ActionEntry[] GetRuns()
	{
		// An empty array rather than null, so callers can loop over it without a check.
		return new ActionEntry[0];
	}
    internal void WriteTo(ContentWriter4 writer)
	{
		// Only Superscript and Subscript write output, each as the "rPr" then "vertAlign" command
		// pair; Baseline and NullValue fall to default and write nothing.
		switch (this.alignType)
		{
		case VerticalAlignRun.OmlverticalAlignRunType.Subscript:
			writer.ajlp(new DrawCommand("w", "rPr"));
			writer.ajlp(new DrawCommand("w", "vertAlign"));
			return;
		default:
			return;
		case VerticalAlignRun.OmlverticalAlignRunType.Superscript:
			writer.ajlp(new DrawCommand("w", "rPr"));
			writer.ajlp(new DrawCommand("w", "vertAlign"));
			return;
		}
	}
internal enum OmlverticalAlignRunType
	{
		[Description("baseline")]
		Baseline,
		[Description("superscript")]
		Superscript,
		[Description("subscript")]
		Subscript,
		[Description("null value")]
		NullValue
	}
}
