/*
 * Document nodes that report their content as FormField attribute lists and ChildNode lists, plus
 * a visitor base class whose overloads do nothing until a subclass overrides them.
 * ContentNode.Render creates one nested ElementWriter and hands it in turn to the context, the
 * factory, the header, the footer and each child cell, in that order. FontInfo.Load copies a
 * NamedItem into fields, maps its family and pitch values onto local enums, cuts the title to 31
 * characters and, when the source qualifies, reads a byte range from the source stream into a
 * NamedStringValue. BuildAttributes then lists those fields.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Text;
/// <summary>
/// Every Visit, Visit2 and Accept overload here is an empty virtual, so a subclass overrides only
/// the element types it handles; the bool overload returns true unless overridden.
/// </summary>
internal class ContentVisitor
{
	private bool modified;
	private bool locked;
	/// <summary>
	/// The three lists are public and start empty; only PendingItems has a clear helper in this
	/// class.
	/// </summary>
	public System.Collections.ArrayList PendingItems = new System.Collections.ArrayList();
	public System.Collections.ArrayList ArchivedItems = new System.Collections.ArrayList();
	public System.Collections.ArrayList OverflowItems = new System.Collections.ArrayList();
	/// <summary>
	/// Defaults to the EMF format until something assigns another.
	/// </summary>
	internal System.Drawing.Imaging.ImageFormat ImageFormat = System.Drawing.Imaging.ImageFormat.Emf;
	public bool GetModified()
	{
		return modified;
	}
	public void SetModified(bool value)
	{
		modified = value;
	}
	public virtual void Visit(ChartElement element)
	{
	}
	public virtual void Visit(Canvas4 element)
	{
	}
	public virtual void Visit2(Canvas4 element)
	{
	}
	public virtual void Visit(LinkElement2 element)
	{
	}
	public virtual void Visit(LayoutNode element)
	{
	}
	public virtual void Visit2(LayoutNode element)
	{
	}
	public virtual void Visit(TextElement element)
	{
	}
	public virtual void Visit(ChartPath element)
	{
	}
	public virtual void Accept(ChartPath element)
	{
	}
	public virtual void Visit(PathFigure2 element)
	{
	}
	public virtual void Visit2(PathFigure2 element)
	{
	}
	public virtual void Visit(PathElement element)
	{
	}
	public virtual void Visit(BezierList element)
	{
	}
	public virtual void Visit(ArcCommand element)
	{
	}
	public virtual void Visit(BezierCommand element)
	{
	}
	public virtual void Visit(ImageElement2 element)
	{
	}
	public virtual void Visit(AnnotationElement element)
	{
	}
	public virtual void Visit(FieldElement element)
	{
	}
	public virtual void Visit(CommentElement element)
	{
	}
	public virtual void Visit(ResourceElement element)
	{
	}
	public virtual void Visit(SpacerElement element)
	{
	}
	public virtual void Visit(BorderElement element)
	{
	}
	public virtual bool Visit(VisitableNode element)
	{
		return true;
	}
	public virtual void Flush()
	{
	}
	public bool GetLocked()
	{
		return locked;
	}
	public void SetLocked(bool value)
	{
		locked = value;
	}
	public void ClearPendingItems()
	{
		PendingItems.Clear();
	}
	public ContentVisitor()
	{
	}
}
internal class ContentNode : ActionBase4
{
	private PropertyNodeBase header;
	private belsarel506 footer;
	private System.Collections.ArrayList children = new System.Collections.ArrayList();
	public PropertyNodeBase GetHeader()
	{
		return header;
	}
	public void SetHeader(PropertyNodeBase value)
	{
		header = value;
	}
	public belsarel506 GetFooter()
	{
		return footer;
	}
	public void SetFooter(belsarel506 value)
	{
		footer = value;
	}
	public System.Collections.ArrayList GetChildren()
	{
		return children;
	}
	public void SetChildren(System.Collections.ArrayList value)
	{
		children = value;
	}
	/// <summary>
	/// Returns no child nodes, so header, footer and cells appear only through BuildAttributes.
	/// </summary>
	public ChildNode[] ToArray()
	{
		return new ChildNode[0];
	}
	public FormField[] BuildAttributes()
	{
		// Entries keep the order header, footer, then each child; a null header or footer is still
		// added, because casting null succeeds.
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 5), (ActionBase4)header));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 5), (ActionBase4)footer));
		// Each entry of children is cast to Cell2, so an entry of any other type throws
		// InvalidCastException.
		foreach (Cell2 cell in children)
		{
			arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 5), (ActionBase4)cell));
		}
		return (FormField[])arrayList.ToArray(typeof(FormField));
	}
	internal void Render(ElementWriter parent, RenderContext2 context, StreamObject stream, PropertyFactory factory)
	{
		ElementWriter writer = new ElementWriter(LanvoDex.Actions.PdfNamedAction.b("", 3));
		// The new writer is attached to the parent before anything is written into it, so all
		// later writes land inside this nested element.
		parent.akem(ElementWriter.akem(writer));
		// Each link in the footer chain is null-checked before the comparison, so the extra height
		// entry is written only when the footer's rule is Exact.
		if (footer != null && footer.aijv() != null && footer.aijv().akeu() == LanvoDex.General.Paper.Word.Docx.WheightRuleType.Exact)
		{
			writer.akem(new ActionEntry(LanvoDex.Actions.PdfNamedAction.b("", 3), NumberFormatter2.FormatValue(footer.aijv().aket().ygh())));
		}
		// ubm() is called twice, once for the check and once for the call.
		if (context.ubm() != null)
		{
			context.ubm().aogf(writer, context);
		}
		if (factory != null)
		{
			factory.aogf(writer, context);
		}
		if (header != null)
		{
			header.qul(writer);
		}
		if (footer != null)
		{
			footer.aijw(writer);
		}
		// Cells render last, after header and footer, and each receives this node as its owner
		// along with the shared stream and factory.
		foreach (Cell2 cell in GetChildren())
		{
			cell.apvp(writer, context, stream, this, factory);
		}
	}
	public ContentNode()
	{
	}
}
internal class LabelledText : ActionBase4
{
	private string text;
	private spr2401 style;
	public string GetText()
	{
		return text;
	}
	public void SetText(string value)
	{
		text = value;
	}
	public spr2401 GetStyle()
	{
		return style;
	}
	public void SetStyle(spr2401 value)
	{
		style = value;
	}
	public ChildNode[] ToArray()
	{
		return new ChildNode[0];
	}
	public FormField[] BuildAttributes()
	{
		ArrayList arrayList = new ArrayList();
		// Text and style go in as two attributes in that order, and either may be null.
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 1), text));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 1), (ActionBase4)style));
		return (FormField[])arrayList.ToArray(typeof(FormField));
	}
	/// <summary>
	/// Writes nothing.
	/// </summary>
	internal void Render(ElementWriter writer, RenderContext2 context)
	{
	}
	public LabelledText()
	{
	}
}
internal class IntegerValue : ActionBase4, ActionOwner
{
	private int value;
	internal IntegerValue(int value)
	{
		this.value = value;
	}
	public int GetValue()
	{
		return value;
	}
	public void SetValue(int value)
	{
		this.value = value;
	}
	public ChildNode[] ToArray()
	{
		return new ChildNode[0];
	}
	/// <summary>
	/// Returns a single attribute holding the integer formatted with ToString.
	/// </summary>
	public FormField[] ToAttributes()
	{
		return new FormField[1]
		{
			new FormField(LanvoDex.Actions.PdfNamedAction.b("", 0), value.ToString())
		};
	}
	public string FormatValue()
	{
		return value.ToString();
	}
}
internal class NamedStringValue : ActionBase4
{
	private string name;
	private string description;
	private ActionSource reference;
	public string GetName()
	{
		return name;
	}
	public void SetName(string value)
	{
		name = value;
	}
	public string GetDescription()
	{
		return description;
	}
	public void SetDescription(string value)
	{
		description = value;
	}
	public ActionSource GetReference()
	{
		return reference;
	}
	public void SetReference(ActionSource value)
	{
		reference = value;
	}
	/// <summary>
	/// Yields three child nodes in the order name, description, reference; only the first gets the
	/// two extra setup calls before it is added.
	/// </summary>
	public ChildNode[] ToArray()
	{
		ArrayList arrayList = new ArrayList();
		ChildNode node = new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 13), name);
		node.__n7902699be42c8a8e46fbbb45(LanvoDex.Actions.PdfNamedAction.b("", 13));
		node.__ne7f6c011776e8db7cd330b54(LanvoDex.Actions.PdfNamedAction.b("", 13));
		arrayList.Add(node);
		arrayList.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 13), description));
		arrayList.Add(new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 13), (ActionOwner)reference));
		return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
	}
	/// <summary>
	/// Returns no attributes, so all content of this value is carried as child nodes.
	/// </summary>
	public FormField[] BuildAttributes()
	{
		return new FormField[0];
	}
	public NamedStringValue()
	{
	}
}
internal class FontInfo : ActionBase4
{
	internal enum WfontFamilyType
	{
		[Description("Decorative")]
		Decorative = 0,
		[Description("Modern")]
		Modern = 1,
		[Description("Roman")]
		Roman = 2,
		[Description("Script")]
		Script = 3,
		[Description("Swiss")]
		Swiss = 4,
		[Description("Auto")]
		Auto = 5,
		[Description("null value")]
		NullValue = 6
	}
	internal enum WpitchEltType
	{
		[Description("fixed")]
		Fixed = 0,
		[Description("variable")]
		Variable = 1,
		[Description("default")]
		Default = 2,
		[Description("null value")]
		NullValue = 3
	}
	private string summary;
	private byte[] fontData;
	private ByteValueProperty byteProperty;
	/// <summary>
	/// Both enum fields start at NullValue and keep it when Load meets a value its switch does not
	/// list.
	/// </summary>
	private WfontFamilyType familyType = WfontFamilyType.NullValue;
	private ActionSource reference;
	private WpitchEltType pitchType = WpitchEltType.NullValue;
	private BorderSet borders;
	private string title;
	private NamedStringValue namedValue;
	public string GetTitle()
	{
		return title;
	}
	public void SetTitle(string value)
	{
		title = value;
	}
	public string GetSummary()
	{
		return summary;
	}
	public void SetSummary(string value)
	{
		summary = value;
	}
	/// <summary>
	/// Load must run before BuildAttributes for the fields to be filled; namedValue stays null
	/// unless the stream branch at the end succeeds.
	/// </summary>
	internal void Load(NamedItem item, RenderOptions3 options, Item2 source)
	{
		// Summary is replaced only by a non-empty string, so a null or empty value keeps whatever
		// summary was set before.
		if (item.agts() != null && item.agts().Length > 0)
		{
			summary = item.agts();
		}
		fontData = item.agtp().aery();
		byteProperty = new ByteValueProperty(item.agto());
		spr3170.FontFamily fontFamily = item.agtm().adby();
		switch (fontFamily)
		{
		case spr3170.FontFamily.Unspecified:
			familyType = WfontFamilyType.Auto;
			break;
		case spr3170.FontFamily.Roman:
			familyType = WfontFamilyType.Roman;
			break;
		case spr3170.FontFamily.Swiss:
			familyType = WfontFamilyType.Swiss;
			break;
		case spr3170.FontFamily.Modern:
			familyType = WfontFamilyType.Modern;
			break;
		case spr3170.FontFamily.Script:
			familyType = WfontFamilyType.Script;
			break;
		case spr3170.FontFamily.Decorative:
			familyType = WfontFamilyType.Decorative;
			break;
		}
		// The flag from adbx() is negated before it is wrapped in the ActionSource.
		reference = new ActionSource(!item.agtm().adbx());
		spr3170.Prq pitch = item.agtm().adbw();
		switch (pitch)
		{
		case spr3170.Prq.Default:
			pitchType = WpitchEltType.Default;
			break;
		case spr3170.Prq.Fixed:
			pitchType = WpitchEltType.Fixed;
			break;
		case spr3170.Prq.Variable:
			pitchType = WpitchEltType.Variable;
			break;
		}
		// All six sides get separate BorderSpec instances built from the same first four bytes of
		// agtq(), read in machine byte order; an array shorter than four bytes makes BitConverter
		// throw.
		borders = new BorderSet();
		borders.SetTop(new BorderSpec(BitConverter.ToUInt32(item.agtq(), 0)));
		borders.SetLeft(new BorderSpec(BitConverter.ToUInt32(item.agtq(), 0)));
		borders.SetBottom(new BorderSpec(BitConverter.ToUInt32(item.agtq(), 0)));
		borders.SetRight(new BorderSpec(BitConverter.ToUInt32(item.agtq(), 0)));
		borders.SetInsideHorizontal(new BorderSpec(BitConverter.ToUInt32(item.agtq(), 0)));
		borders.SetInsideVertical(new BorderSpec(BitConverter.ToUInt32(item.agtq(), 0)));
		title = item.agtr();
		// Titles longer than 31 characters are cut to their first 31, so a 40-character title
		// keeps characters 0 to 30.
		if (title.Length > 31)
		{
			title = title.Substring(0, 31);
		}
		// The stream branch runs only with options and source present, agro() equal to 4294967295
		// (uint.MaxValue) and a non-null agrj stream; otherwise Load ends here.
		if (options == null || source == null || source.agro() != 4294967295L || source.agrj == null)
		{
			return;
		}
		// namedValue is created before the header is checked, so if the range check below fails it
		// remains an empty NamedStringValue.
		namedValue = new NamedStringValue();
		source.agrj.Position = 0L;
		BinaryReader binaryReader = new BinaryReader(source.agrj);
		// The stream starts with two unsigned 32-bit values: an end offset and a byte length.
		uint offset = binaryReader.ReadUInt32();
		uint length = binaryReader.ReadUInt32();
		// The range must end within the stream and fit in an int, and length must not exceed
		// offset, which keeps the unsigned subtraction below from wrapping.
		if (length > offset || offset > binaryReader.BaseStream.Length || length > int.MaxValue)
		{
			return;
		}
		// Reading starts length bytes before offset, so offset 100 with length 40 reads bytes 60
		// to 99.
		binaryReader.BaseStream.Position = (long)(offset - length);
		byte[] array = binaryReader.ReadBytes((int)length);
		string description;
		string name;
		// yjg receives the title and the raw bytes and returns the description and name for the
		// named value.
		options.yjg(title, array, out description, out name);
		namedValue.SetDescription(description);
		namedValue.SetName(name);
	}
	/// <summary>
	/// Only the title is exposed as a child node, as one entry.
	/// </summary>
	public ChildNode[] ToArray()
	{
		return new ChildNode[1]
		{
			new ChildNode(LanvoDex.Actions.PdfNamedAction.b("", 18), title)
		};
	}
	public FormField[] BuildAttributes()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 5), summary));
		// fontData is skipped when null; otherwise each byte is formatted on its own and the
		// pieces are joined into one string attribute.
		if (fontData != null)
		{
			StringBuilder stringBuilder = new StringBuilder();
			byte[] array = fontData;
			for (int i = 0; i < array.Length; i++)
			{
				byte b = array[i];
				stringBuilder.Append(string.Format(LanvoDex.Actions.PdfNamedAction.b("", 5), b));
			}
			arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 5), stringBuilder.ToString()));
		}
		// These later attributes are added even when null, so the list's length and order stay the
		// same whether or not Load has run.
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 5), (ActionBase4)byteProperty));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 5), (System.Enum)familyType));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 5), (ActionBase4)reference));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 5), (System.Enum)pitchType));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 5), (ActionBase4)borders));
		arrayList.Add(new FormField(LanvoDex.Actions.PdfNamedAction.b("", 5), (ActionBase4)namedValue));
		return (FormField[])arrayList.ToArray(typeof(FormField));
	}
	public FontInfo()
	{
	}
}
