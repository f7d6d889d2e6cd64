/*
 * Holds a title and a CellMargin detail and exposes both as attributes, title first. It has no
 * child elements.
 */
using System.Collections;
using LanvoDex.Actions;

internal class DocumentField : ElementBase
{
	private string m_Title;
	private CellMargin m_Detail;

	public string Title
	{
		get { return m_Title; }
		set { m_Title = value; }
	}

	public CellMargin Detail
	{
		get { return m_Detail; }
		set { m_Detail = value; }
	}

	public AttributeEntry[] ToEntries()
	{
		ArrayList entries = new ArrayList();
		entries.Add(new AttributeEntry(PdfNamedAction.DecodeString("", 11), m_Title));
		entries.Add(new AttributeEntry(PdfNamedAction.DecodeString("", 11), (AttributeValue)m_Detail));
		return (AttributeEntry[])entries.ToArray(typeof(AttributeEntry));
	}

	public ChildEntry[] GetChildren()
	{
		// Always empty, so the serializer finds no nested content under this element.
		return new ChildEntry[0];
	}

	ChildEntry[] ElementBase.GetChildElements()
	{
		return this.GetChildren();
	}
}
