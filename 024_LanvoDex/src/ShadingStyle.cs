/*
 * Turns a binary shading property into a fill pattern plus foreground and background colors, and
 * hands them out as attributes and drawing entries. The byte-array constructor parses the raw
 * bytes with ShadingParser when there are four of them, and with TextFormatting otherwise. It then
 * maps the parsed pattern code through the shared PatternMap and copies the red, green and blue
 * values of the two parsed structures into colorFore and colorBack. GetAttributes and WriteColors
 * read only those fields, and GetChildren reports no children. The static constructor fills
 * PatternMap before any instance can look a code up.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class ShadingStyle : PropertyBase
{
	internal enum WshdValues
	{
		[Description("nil")]
		Nil,
		[Description("clear")]
		Clear,
		[Description("solid")]
		Solid,
		[Description("horz-stripe")]
		Horz_stripe,
		[Description("vert-stripe")]
		Vert_stripe,
		[Description("reverse-diag-stripe")]
		Reverse_diag_stripe,
		[Description("diag-stripe")]
		Diag_stripe,
		[Description("horz-cross")]
		Horz_cross,
		[Description("diag-cross")]
		Diag_cross,
		[Description("thin-horz-stripe")]
		Thin_horz_stripe,
		[Description("thin-vert-stripe")]
		Thin_vert_stripe,
		[Description("thin-reverse-diag-stripe")]
		Thin_reverse_diag_stripe,
		[Description("thin-diag-stripe")]
		Thin_diag_stripe,
		[Description("thin-horz-cross")]
		Thin_horz_cross,
		[Description("thin-diag-cross")]
		Thin_diag_cross,
		[Description("pct-5")]
		Pct_5,
		[Description("pct-10")]
		Pct_10,
		[Description("pct-12")]
		Pct_12,
		[Description("pct-15")]
		Pct_15,
		[Description("pct-20")]
		Pct_20,
		[Description("pct-25")]
		Pct_25,
		[Description("pct-30")]
		Pct_30,
		[Description("pct-35")]
		Pct_35,
		[Description("pct-37")]
		Pct_37,
		[Description("pct-40")]
		Pct_40,
		[Description("pct-45")]
		Pct_45,
		[Description("pct-50")]
		Pct_50,
		[Description("pct-55")]
		Pct_55,
		[Description("pct-60")]
		Pct_60,
		[Description("pct-62")]
		Pct_62,
		[Description("pct-65")]
		Pct_65,
		[Description("pct-70")]
		Pct_70,
		[Description("pct-75")]
		Pct_75,
		[Description("pct-80")]
		Pct_80,
		[Description("pct-85")]
		Pct_85,
		[Description("pct-87")]
		Pct_87,
		[Description("pct-90")]
		Pct_90,
		[Description("pct-95")]
		Pct_95,
		[Description("null value")]
		NullValue
	}

	/// <summary>
	/// Shared lookup from Ipat codes to WshdValues, filled once in the static constructor. Several
	/// codes collapse onto one value: ipatPctNew15 and ipatPctNew17 both give Pct_15, and ipatPct5
	/// and ipatPctNew2 both give Pct_5. Hashtable.Add throws on a duplicate key, so each Ipat code
	/// may appear only once.
	/// </summary>
	internal static Hashtable PatternMap;

	/// <summary>
	/// Stays NullValue when the parameterless constructor is used or when the byte-array
	/// constructor takes its empty branch.
	/// </summary>
	private WshdValues wshdPattern = WshdValues.NullValue;

	private ColorTriple colorFore;

	private ColorTriple colorBack;

	/// <summary>
	/// Set only by the long form when bytes 4 to 7 read as uint.MaxValue; in that case pattern and
	/// colors are left unset.
	/// </summary>
	private bool isEmpty;

	static ShadingStyle()
	{
		PatternMap = new Hashtable();
		PatternMap.Add(Ipat.ipatAuto, WshdValues.Nil);
		PatternMap.Add(Ipat.ipatSolid, WshdValues.Solid);
		PatternMap.Add(Ipat.ipatPct5, WshdValues.Pct_5);
		PatternMap.Add(Ipat.ipatPct10, WshdValues.Pct_10);
		PatternMap.Add(Ipat.ipatPct20, WshdValues.Pct_20);
		PatternMap.Add(Ipat.ipatPct25, WshdValues.Pct_25);
		PatternMap.Add(Ipat.ipatPct30, WshdValues.Pct_30);
		PatternMap.Add(Ipat.ipatPct40, WshdValues.Pct_40);
		PatternMap.Add(Ipat.ipatPct50, WshdValues.Pct_50);
		PatternMap.Add(Ipat.ipatPct60, WshdValues.Pct_60);
		PatternMap.Add(Ipat.ipatPct70, WshdValues.Pct_70);
		PatternMap.Add(Ipat.ipatPct75, WshdValues.Pct_75);
		PatternMap.Add(Ipat.ipatPct80, WshdValues.Pct_80);
		PatternMap.Add(Ipat.ipatPct90, WshdValues.Pct_90);
		PatternMap.Add(Ipat.ipatDkHorizontal, WshdValues.Thin_horz_stripe);
		PatternMap.Add(Ipat.ipatDkVertical, WshdValues.Thin_vert_stripe);
		PatternMap.Add(Ipat.ipatDkForeDiag, WshdValues.Nil);
		PatternMap.Add(Ipat.ipatDkBackDiag, WshdValues.Nil);
		PatternMap.Add(Ipat.ipatDkCross, WshdValues.Nil);
		PatternMap.Add(Ipat.ipatDkDiagCross, WshdValues.Thin_diag_cross);
		PatternMap.Add(Ipat.ipatHorizontal, WshdValues.Horz_stripe);
		PatternMap.Add(Ipat.ipatVertical, WshdValues.Vert_stripe);
		PatternMap.Add(Ipat.ipatForeDiag, WshdValues.Nil);
		PatternMap.Add(Ipat.ipatBackDiag, WshdValues.Nil);
		PatternMap.Add(Ipat.ipatCross, WshdValues.Nil);
		PatternMap.Add(Ipat.ipatDiagCross, WshdValues.Diag_cross);
		PatternMap.Add(Ipat.ipatPctNew2, WshdValues.Pct_5);
		PatternMap.Add(Ipat.ipatPctNew7, WshdValues.Pct_10);
		PatternMap.Add(Ipat.ipatPctNew12, WshdValues.Pct_12);
		PatternMap.Add(Ipat.ipatPctNew15, WshdValues.Pct_15);
		PatternMap.Add(Ipat.ipatPctNew17, WshdValues.Pct_15);
		PatternMap.Add(Ipat.ipatPctNew22, WshdValues.Pct_20);
		PatternMap.Add(Ipat.ipatPctNew27, WshdValues.Pct_30);
		PatternMap.Add(Ipat.ipatPctNew32, WshdValues.Pct_35);
		PatternMap.Add(Ipat.ipatPctNew35, WshdValues.Pct_35);
		PatternMap.Add(Ipat.ipatPctNew37, WshdValues.Pct_37);
		PatternMap.Add(Ipat.ipatPctNew42, WshdValues.Pct_40);
		PatternMap.Add(Ipat.ipatPctNew45, WshdValues.Pct_45);
		PatternMap.Add(Ipat.ipatPctNew47, WshdValues.Pct_45);
		PatternMap.Add(Ipat.ipatPctNew52, WshdValues.Pct_50);
		PatternMap.Add(Ipat.ipatPctNew55, WshdValues.Pct_55);
		PatternMap.Add(Ipat.ipatPctNew57, WshdValues.Pct_55);
		PatternMap.Add(Ipat.ipatPctNew62, WshdValues.Pct_60);
		PatternMap.Add(Ipat.ipatPctNew65, WshdValues.Pct_65);
		PatternMap.Add(Ipat.ipatPctNew67, WshdValues.Pct_65);
		PatternMap.Add(Ipat.ipatPctNew72, WshdValues.Pct_70);
		PatternMap.Add(Ipat.ipatPctNew77, WshdValues.Pct_75);
		PatternMap.Add(Ipat.ipatPctNew82, WshdValues.Pct_80);
		PatternMap.Add(Ipat.ipatPctNew85, WshdValues.Pct_85);
		PatternMap.Add(Ipat.ipatPctNew87, WshdValues.Pct_87);
		PatternMap.Add(Ipat.ipatPctNew92, WshdValues.Pct_90);
		PatternMap.Add(Ipat.ipatPctNew95, WshdValues.Pct_95);
		PatternMap.Add(Ipat.ipatPctNew97, WshdValues.Pct_95);
		PatternMap.Add(Ipat.ipatNil, WshdValues.Nil);
	}

	public ColorTriple ForeColor2()
	{
		return colorFore;
	}

	public void ForeColor2(ColorTriple value)
	{
		colorFore = value;
	}

	public ColorTriple BackColor()
	{
		return colorBack;
	}

	public void BackColor(ColorTriple value)
	{
		colorBack = value;
	}

	/// <summary>
	/// Leaves the pattern at NullValue and both colors at their defaults.
	/// </summary>
	internal ShadingStyle()
	{
	}

	/// <summary>
	/// Delegates to the byte-array constructor with the property's raw bytes.
	/// </summary>
	internal ShadingStyle(PrlEntry sprm)
		: this(sprm.RawData)
	{
	}

	internal ShadingStyle(byte[] byteArray)
	{
		wshdPattern = WshdValues.NullValue;
		TextFormatting formatting;
		// Exactly four bytes select ShadingParser; any other length is parsed as a TextFormatting.
		if (byteArray.Length == 4)
		{
			BinaryReader binaryReader = new BinaryReader(new MemoryStream(byteArray));
			// Both branches skip the leading byte before parsing the rest.
			binaryReader.ReadByte();
			ShadingParser parser = new ShadingParser();
			parser.Read(binaryReader);
			formatting = parser.GetFormatting();
		}
		else
		{
			// Needs at least 8 bytes, since BitConverter throws for shorter arrays. For example,
			// FF FF FF FF at offsets 4 to 7 reads as uint.MaxValue, which marks the style empty
			// and returns before the pattern lookup.
			if (BitConverter.ToUInt32(byteArray, 4) == uint.MaxValue)
			{
				isEmpty = true;
				return;
			}
			BinaryReader reader = new BinaryReader(new MemoryStream(byteArray));
			reader.ReadByte();
			formatting = new TextFormatting();
			formatting.Read(reader);
		}
		// A code missing from PatternMap makes the indexer return null, and unboxing null to
		// WshdValues throws NullReferenceException.
		wshdPattern = (WshdValues)PatternMap[formatting.Alignment()];
		// Foreground takes the channels of the first parsed structure, and background those of the
		// second.
		colorFore = new ColorTriple(formatting.FirstBorder().Red(), formatting.FirstBorder().Green(), formatting.FirstBorder().Blue());
		colorBack = new ColorTriple(formatting.SecondBorder().Red(), formatting.SecondBorder().Green(), formatting.SecondBorder().Blue());
	}

	public ChildNode[] GetAttributes()
	{
		ArrayList arrayList = new ArrayList();
		int num = 1;
		// The order is fixed as pattern, foreground, background. All three are added even when
		// unset, for example NullValue and default colors after the empty branch.
		arrayList.Add(new ChildNode(PdfNamedAction.b("", num), wshdPattern));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", num), colorFore));
		arrayList.Add(new ChildNode(PdfNamedAction.b("", num), colorBack));
		return (ChildNode[])arrayList.ToArray(typeof(ChildNode));
	}

	public NamedActionItem[] GetChildren()
	{
		return new NamedActionItem[0];
	}

	internal void WriteColors(ElementContainer2 container)
	{
		int num = 13;
		// Background is written before foreground, and each entry is skipped when its color is
		// null.
		if (BackColor() != null)
		{
			container.AddDrawing(new PdfEntry(PdfNamedAction.b("", num), PdfNamedAction.b("", num) + colorBack.ToValueString()));
		}
		if (ForeColor2() != null)
		{
			container.AddDrawing(new PdfEntry(PdfNamedAction.b("", num), PdfNamedAction.b("", num) + colorFore.ToValueString()));
		}
	}
}
