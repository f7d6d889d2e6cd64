using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

/// <summary>
/// One page of folders. Each numeric or boolean attribute is written only when its Specified flag
/// is true.
/// </summary>
[Serializable, DebuggerStepThrough, GeneratedCode("System.Xml", "2.0.50727.3053"), XmlType(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types"), DesignerCategory("code")]
internal class FolderPage
{
	private FolderChoiceBase[] foldersField;

	private int indexedPagingOffset;

	private bool indexedPagingOffsetField;

	private int numeratorOffset;

	private bool numeratorOffsetField;

	private int absoluteDenominator;

	private bool absoluteDenominatorField;

	private bool includesLastItemInRangeField;

	private bool includesLastItemInRangeFieldSpecified;

	private int totalItemsInViewField;

	private bool totalItemsInViewFieldSpecified;

	/// <summary>
	/// Each element name maps to one concrete type. A new folder subtype needs its own entry here,
	/// or serialization fails.
	/// </summary>
	[XmlArrayItem("ContactsFolder", typeof(ContactsFolder), IsNullable = false), XmlArrayItem("Folder", typeof(Folder2), IsNullable = false), XmlArrayItem("TasksFolder", typeof(QueryFoldersRequest), IsNullable = false), XmlArrayItem("SearchFolder", typeof(SearchFolder), IsNullable = false), XmlArrayItem("CalendarFolder", typeof(CalendarFolder), IsNullable = false)]
	public FolderChoiceBase[] Folders
	{
		get
		{
			return this.foldersField;
		}
		set
		{
			this.foldersField = value;
		}
	}

	[XmlAttribute]
	public int IndexedPagingOffset
	{
		get
		{
			return this.indexedPagingOffset;
		}
		set
		{
			this.indexedPagingOffset = value;
		}
	}

	/// <summary>
	/// Must be true for IndexedPagingOffset to be written, and is set on read only when the
	/// attribute is present.
	/// </summary>
	[XmlIgnore]
	public bool IndexedPagingOffsetSpecified
	{
		get
		{
			return this.indexedPagingOffsetField;
		}
		set
		{
			this.indexedPagingOffsetField = value;
		}
	}

	[XmlAttribute]
	public int NumeratorOffset
	{
		get
		{
			return this.numeratorOffset;
		}
		set
		{
			this.numeratorOffset = value;
		}
	}

	/// <summary>
	/// Without this flag, NumeratorOffset is never serialized, whatever its value.
	/// </summary>
	[XmlIgnore]
	public bool NumeratorOffsetSpecified
	{
		get
		{
			return this.numeratorOffsetField;
		}
		set
		{
			this.numeratorOffsetField = value;
		}
	}

	[XmlAttribute]
	public int AbsoluteDenominator
	{
		get
		{
			return this.absoluteDenominator;
		}
		set
		{
			this.absoluteDenominator = value;
		}
	}

	/// <summary>
	/// AbsoluteDenominator is emitted only when this is true. A zero denominator with the flag
	/// cleared is simply absent.
	/// </summary>
	[XmlIgnore]
	public bool AbsoluteDenominatorSpecified
	{
		get
		{
			return this.absoluteDenominatorField;
		}
		set
		{
			this.absoluteDenominatorField = value;
		}
	}

	[XmlAttribute]
	public bool IncludesLastItemInRange
	{
		get
		{
			return this.includesLastItemInRangeField;
		}
		set
		{
			this.includesLastItemInRangeField = value;
		}
	}

	/// <summary>
	/// Marks whether IncludesLastItemInRange came from or goes to the XML. A false value alone
	/// cannot tell absent from false.
	/// </summary>
	[XmlIgnore]
	public bool IncludesLastItemInRangeSpecified
	{
		get
		{
			return this.includesLastItemInRangeFieldSpecified;
		}
		set
		{
			this.includesLastItemInRangeFieldSpecified = value;
		}
	}

	[XmlAttribute]
	public int TotalItemsInView
	{
		get
		{
			return this.totalItemsInViewField;
		}
		set
		{
			this.totalItemsInViewField = value;
		}
	}

	/// <summary>
	/// Keeps TotalItemsInView out of the XML unless set, so an unknown total and zero stay
	/// distinct.
	/// </summary>
	[XmlIgnore]
	public bool TotalItemsInViewSpecified
	{
		get
		{
			return this.totalItemsInViewFieldSpecified;
		}
		set
		{
			this.totalItemsInViewFieldSpecified = value;
		}
	}
}
