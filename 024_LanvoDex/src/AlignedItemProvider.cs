/*
 * Exposes one alignment attribute built from the alignment field and reports no children;
 * GetAttributeList forwards to GetAttributes, so both return the same one-element list.
 */
using Acme.Pdf.Actions;
using Acme.Pdf.Native;
using System.ComponentModel;
internal class AlignedItemProvider : ElementBase
{
	/// <summary>
	/// Each Description holds the text form of its alignment value.
	/// </summary>
	internal enum OmltextAlignmentType
	{
		[Description("top")]
		Top,
		[Description("center")]
		Center,
		[Description("baseline")]
		Baseline,
		[Description("bottom")]
		Bottom,
		[Description("auto")]
		Auto,
		[Description("null value")]
		NullValue
	}
	private OmltextAlignmentType alignment = OmltextAlignmentType.NullValue;
	public AttributeItem[] GetAttributes()
	{
		return new AttributeItem[1]
		{
			new AttributeItem(PdfNamedAction.DecodeString("", 9), alignment)
		};
	}

	AttributeItem[] ElementBase.GetAttributeList()
	{
		return GetAttributes();
	}

	public ChildItem[] GetChildren()
	{
		return new ChildItem[0];
	}
}
