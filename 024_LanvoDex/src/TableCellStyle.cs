/*
 * Gathers a table's floating-position settings from property records and exposes them as
 * attributes. ReadSprm is called once per record. It decodes the packed anchor byte of sprmTPc, or
 * an unsigned 16-bit value for the six offset and distance codes, and returns false for any other
 * code. Fields that no record sets keep NullValue or their default. GetAttributes lists ten fields
 * in a fixed order.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;
using LanvoDex.General.Paper.Word.Docx;

internal class TableCellStyle : PropertyBase
{
	private WAnchorValue vAnchor = WAnchorValue.NullValue;

	private WAnchorValue hAnchor = WAnchorValue.NullValue;

	private WxAlignType xAlignType = WxAlignType.NullValue;

	private WyAlignType yAlignType = WyAlignType.NullValue;

	private TabPosition x;

	private TwipsValue fromText;

	private TwipsValue fromTextRight;

	private TwipsValue yFromText;

	private TabPosition y;

	private TwipsValue fromTextBottom;

	public TableCellStyle()
	{
	}

	/// <summary>
	/// Returns true when the code is handled. A later record with the same code overwrites the
	/// earlier value.
	/// </summary>
	internal bool ReadSprm(PrlEntry sprm)
	{
		bool result = true;
		SprmEnum sprmCode = (SprmEnum)sprm.Sprm.GetSinglePropId();
		if (sprmCode == SprmEnum.sprmTPc)
		{
			// Bits 7-6 select the horizontal anchor and bits 5-4 the vertical one. For example,
			// 0x50 gives (0x50 & 0xC0) >> 6 = 1, which is Margin, and (0x50 & 0x30) >> 4 = 1,
			// which is Page. A field value of 3 matches no case and leaves that anchor unchanged.
			byte positionCode = sprm.RawData[0];
			int horizontal = (positionCode & 0xC0) >> 6;
			switch (horizontal)
			{
			case 0:
				hAnchor = WAnchorValue.Text;
				break;
			case 1:
				hAnchor = WAnchorValue.Margin;
				break;
			case 2:
				hAnchor = WAnchorValue.Page;
				break;
			}
			// The vertical codes follow a different order from the horizontal ones: here 0 means
			// Margin and 2 means Text.
			int vertical = (positionCode & 0x30) >> 4;
			switch (vertical)
			{
			case 0:
				vAnchor = WAnchorValue.Margin;
				break;
			case 1:
				vAnchor = WAnchorValue.Page;
				break;
			case 2:
				vAnchor = WAnchorValue.Text;
				break;
			}
			return result;
		}
		switch (sprmCode)
		{
		case SprmEnum.sprmTDxaAbs:
			// Reads the first two bytes as an unsigned 16-bit value, so positions range from 0 to
			// 65535 and are never negative.
			x = new TabPosition((int)BitConverter.ToUInt16(sprm.RawData, 0));
			break;
		case SprmEnum.sprmTDyaAbs:
			y = new TabPosition((int)BitConverter.ToUInt16(sprm.RawData, 0));
			break;
		case SprmEnum.sprmTDxaFromText:
			// Each distance code reads its first two bytes the same way, widened to uint.
			fromText = new TwipsValue((uint)BitConverter.ToUInt16(sprm.RawData, 0));
			break;
		case SprmEnum.sprmTDyaFromText:
			yFromText = new TwipsValue((uint)BitConverter.ToUInt16(sprm.RawData, 0));
			break;
		case SprmEnum.sprmTDxaFromTextRight:
			fromTextRight = new TwipsValue((uint)BitConverter.ToUInt16(sprm.RawData, 0));
			break;
		case SprmEnum.sprmTDyaFromTextBottom:
			fromTextBottom = new TwipsValue((uint)BitConverter.ToUInt16(sprm.RawData, 0));
			break;
		default:
			result = false;
			break;
		}
		return result;
	}

	/// <summary>
	/// Lists ten attributes in a fixed order: four distances, two anchors, then the horizontal and
	/// vertical alignment and position pairs. Unset fields are included as well.
	/// </summary>
	public ChildNode[] GetAttributes()
	{
		ArrayList arrayList = new ArrayList();
		int num = 10;
		arrayList.Add(new ChildNode(PdfNamedAction.b("", num), fromText));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", num), fromTextRight));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", num), yFromText));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", num), fromTextBottom));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", num), vAnchor));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", num), hAnchor));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", num), xAlignType));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", num), x));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", num), yAlignType));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", num), y));
		return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
	}

	public NamedActionItem[] GetChildren()
	{
		return new NamedActionItem[0];
	}

	internal void WriteSprm(ElementContainer2 container, RenderContext context)
	{
	}
}
