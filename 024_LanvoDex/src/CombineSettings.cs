/*
 * Holds the settings for combining two action sources: a number, a combine kind, a bracket kind
 * and the two sources. GetAttributes wraps these five values as child nodes in a fixed order.
 * GetChildNodes returns an empty array, so all of the data travels as attributes. Both enum fields
 * start at NullValue rather than at a real choice.
 */
using System.Collections;
using System.ComponentModel;

internal class CombineSettings : ActionBase4
{
    private NumberValue number;

    private ActionSource firstSource;

    private ActionSource secondSource;

    public ChildNode[] GetAttributes()
	{
		// Entries are collected untyped, then copied into a ChildNode array, and callers see them
		// in the order they are added.
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new ChildNode("", this.number));
		arrayList.Add(new ChildNode("", this.combineType));
		arrayList.Add(new ChildNode("", this.bracketsType));
		arrayList.Add(new ChildNode("", this.firstSource));
		arrayList.Add(new ChildNode("", this.secondSource));
		return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
	}

    public FormField[] GetChildNodes()
	{
		return new FormField[0];
	}

    private CombineSettings.WcombineType combineType = CombineSettings.WcombineType.NullValue;

    private CombineSettings.WcombineBracketsType bracketsType = CombineSettings.WcombineBracketsType.NullValue;

    /// <summary>
    /// NullValue is declared last, so None through Curly keep the values 0 to 4, and each
    /// Description gives the member a text label.
    /// </summary>
    internal enum WcombineBracketsType
    {
        [Description("none")]
        None,
        [Description("round")]
        Round,
        [Description("square")]
        Square,
        [Description("angle")]
        Angle,
        [Description("curly")]
        Curly,
        [Description("null value")]
        NullValue
    }

    /// <summary>
    /// Lines is 0 and Letters is 1, and the field above starts at NullValue (2) instead of the
    /// enum's zero default.
    /// </summary>
    internal enum WcombineType
    {
        [Description("lines")]
        Lines,
        [Description("letters")]
        Letters,
        [Description("null value")]
        NullValue
    }
}
