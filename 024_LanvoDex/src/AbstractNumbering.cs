/*
 * Holds the settings of one abstract numbering definition and exposes them to the element
 * serializer through two ElementBase members. GetAttributes yields a single attribute carrying
 * AbstractNumId. GetChildren yields the other settings and every list level as an ordered list of
 * child entries. The explicit ElementBase members only forward to these public methods, so callers
 * on either path get the same result.
 */
using System.Collections;
using System.ComponentModel;
using LanvoDex.Actions;

internal class AbstractNumbering : ElementBase
{
	private HexNumber m_Nsid;
	private HexNumber m_Template;
	private string m_Name;
	private string m_StyleLink;
	private string m_NumStyleLink;
	private NumberValue m_AbstractNumId;
	/// <summary>
	/// Starts at NullValue (3) rather than the enum default SingleLevel (0), so an unset list type
	/// can be told apart from a real single-level one.
	/// </summary>
	private AbstractNumbering.WlistTypeValues m_MultiLevelType = AbstractNumbering.WlistTypeValues.NullValue;
	/// <summary>
	/// Has no setter, so callers fill it in place. GetChildren casts each item to ListLevel, so any
	/// other item type throws InvalidCastException there.
	/// </summary>
	private ArrayList m_Levels = new ArrayList();

	public HexNumber Nsid
	{
		get { return m_Nsid; }
		set { m_Nsid = value; }
	}

	public AbstractNumbering.WlistTypeValues MultiLevelType
	{
		get { return m_MultiLevelType; }
		set { m_MultiLevelType = value; }
	}

	public HexNumber Template
	{
		get { return m_Template; }
		set { m_Template = value; }
	}

	public string Name
	{
		get { return m_Name; }
		set { m_Name = value; }
	}

	public string StyleLink
	{
		get { return m_StyleLink; }
		set { m_StyleLink = value; }
	}

	public string NumStyleLink
	{
		get { return m_NumStyleLink; }
		set { m_NumStyleLink = value; }
	}

	public ArrayList Levels
	{
		get { return m_Levels; }
	}

	public NumberValue AbstractNumId
	{
		get { return m_AbstractNumId; }
		set { m_AbstractNumId = value; }
	}

	public AttributeEntry[] GetAttributes()
	{
		// AbstractNumId is the only value emitted as an attribute; every other setting is emitted
		// as a child.
		return new AttributeEntry[] { new AttributeEntry(PdfNamedAction.DecodeString("", 2), (AttributeValue)m_AbstractNumId) };
	}

	AttributeEntry[] ElementBase.ToEntries()
	{
		return this.GetAttributes();
	}

	public ChildEntry[] GetChildren()
	{
		// Order is fixed: six setting entries, then one entry per level in list order, so three
		// levels give nine entries. Entries are added whether or not the field has been set.
		ArrayList children = new ArrayList();
		children.Add(new ChildEntry(PdfNamedAction.DecodeString("", 11), (ElementBase)m_Nsid));
		children.Add(new ChildEntry(PdfNamedAction.DecodeString("", 11), m_MultiLevelType));
		children.Add(new ChildEntry(PdfNamedAction.DecodeString("", 11), (ElementBase)m_Template));
		children.Add(new ChildEntry(PdfNamedAction.DecodeString("", 11), m_Name));
		children.Add(new ChildEntry(PdfNamedAction.DecodeString("", 11), m_StyleLink));
		children.Add(new ChildEntry(PdfNamedAction.DecodeString("", 11), m_NumStyleLink));
		foreach (ListLevel level in m_Levels)
		{
			children.Add(new ChildEntry(PdfNamedAction.DecodeString("", 11), (ElementBase)level));
		}
		return (ChildEntry[])children.ToArray(typeof(ChildEntry));
	}

	ChildEntry[] ElementBase.GetChildElements()
	{
		return this.GetChildren();
	}

	/// <summary>
	/// Each value carries its text in a Description attribute; NullValue stands for an unset type.
	/// </summary>
	internal enum WlistTypeValues
	{
		[Description("SingleLevel")]
		SingleLevel = 0,
		[Description("Multilevel")]
		Multilevel = 1,
		[Description("HybridMultilevel")]
		HybridMultilevel = 2,
		[Description("null value")]
		NullValue = 3,
	}
}
