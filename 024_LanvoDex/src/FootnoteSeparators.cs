/*
 * Holds a footnote-separator choice and a toggle, and exposes them only as options, never as
 * attributes.
 */
using LanvoDex.Actions;
using System.Collections;
using System.ComponentModel;

internal class FootnoteSeparators : PropertyBase
{
	/// <summary>
	/// Each Description gives the text form of a value; NullValue means no type has been chosen.
	/// </summary>
	internal enum WftnValue
	{
		[Description("normal")]
		Normal,
		[Description("separator")]
		Separator,
		[Description("continuation-separator")]
		Continuation_separator,
		[Description("continuation-notice")]
		Continuation_notice,
		[Description("null value")]
		NullValue
	}

	private ToggleProperty toggle;

	private WftnValue footnoteType;

	public ChildNode[] GetAttributes()
	{
		return new ChildNode[0];
	}

	public NamedActionItem[] GetOptions()
	{
		int key = 10;
		ArrayList arrayList = new ArrayList();
		// Each option pairs a name from PdfNamedAction.b with the stored value.
		arrayList.Add(new NamedActionItem(PdfNamedAction.b("", key), footnoteType));
		arrayList.Add(new NamedActionItem(PdfNamedAction.b("", key), toggle));
		return (NamedActionItem[])arrayList.ToArray(typeof(NamedActionItem));
	}

	public FootnoteSeparators()
	{
		// Start with no footnote type chosen, so a caller can tell an unset value from a real one.
		footnoteType = WftnValue.NullValue;
	}
}
