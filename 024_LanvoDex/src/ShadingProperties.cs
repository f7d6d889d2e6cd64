/*
 * Turns a binary shading record into a fill pattern plus foreground and background colors, and
 * exposes them as properties of a document element. A static table built once translates each Ipat
 * code into a WshdValues member, and the byte constructor picks one of three parsing paths by the
 * payload's length and content before it looks up that table. BuildProperties and the ElementBase
 * members report the pattern and both colors with no children. WriteShading adds one item to a
 * content node for each color that is set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

/// <summary>
/// An instance stays at its defaults (NullValue pattern, null colors) unless the byte constructor
/// parses a full record, and the colors can be replaced later through the public properties.
/// </summary>
internal class ShadingProperties : ElementBase
{
	/// <summary>
	/// Each member's Description attribute holds its text form, and NullValue is the default that
	/// marks a pattern never read from data.
	/// </summary>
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
	/// Shared by every instance and filled once by the static constructor; keys are Ipat values and
	/// values are boxed WshdValues, so readers must cast the result of the indexer.
	/// </summary>
	internal static Hashtable PatternMap;

	private ShadingProperties.WshdValues pattern = ShadingProperties.WshdValues.NullValue;

	private LineColor foregroundColor;

	private LineColor backgroundColor;

	/// <summary>
	/// Set only when the byte constructor takes its early-return branch, so a true value always
	/// comes with the default pattern and null colors.
	/// </summary>
	private bool isShortForm;

	/// <summary>
	/// Hashtable.Add throws on a repeated key, so each Ipat code may appear only once here. Several
	/// codes share a target: the diagonal and cross codes other than the diag-cross ones all map to
	/// Nil, and the ipatPctNew codes fold onto existing percentages, e.g. ipatPctNew17 gives Pct_15
	/// and ipatPctNew27 gives Pct_30.
	/// </summary>
	static ShadingProperties()
	{
		ShadingProperties.PatternMap = new Hashtable();
		ShadingProperties.PatternMap.Add(Ipat.ipatAuto, ShadingProperties.WshdValues.Nil);
		ShadingProperties.PatternMap.Add(Ipat.ipatSolid, ShadingProperties.WshdValues.Solid);
		ShadingProperties.PatternMap.Add(Ipat.ipatPct5, ShadingProperties.WshdValues.Pct_5);
		ShadingProperties.PatternMap.Add(Ipat.ipatPct10, ShadingProperties.WshdValues.Pct_10);
		ShadingProperties.PatternMap.Add(Ipat.ipatPct20, ShadingProperties.WshdValues.Pct_20);
		ShadingProperties.PatternMap.Add(Ipat.ipatPct25, ShadingProperties.WshdValues.Pct_25);
		ShadingProperties.PatternMap.Add(Ipat.ipatPct30, ShadingProperties.WshdValues.Pct_30);
		ShadingProperties.PatternMap.Add(Ipat.ipatPct40, ShadingProperties.WshdValues.Pct_40);
		ShadingProperties.PatternMap.Add(Ipat.ipatPct50, ShadingProperties.WshdValues.Pct_50);
		ShadingProperties.PatternMap.Add(Ipat.ipatPct60, ShadingProperties.WshdValues.Pct_60);
		ShadingProperties.PatternMap.Add(Ipat.ipatPct70, ShadingProperties.WshdValues.Pct_70);
		ShadingProperties.PatternMap.Add(Ipat.ipatPct75, ShadingProperties.WshdValues.Pct_75);
		ShadingProperties.PatternMap.Add(Ipat.ipatPct80, ShadingProperties.WshdValues.Pct_80);
		ShadingProperties.PatternMap.Add(Ipat.ipatPct90, ShadingProperties.WshdValues.Pct_90);
		ShadingProperties.PatternMap.Add(Ipat.ipatDkHorizontal, ShadingProperties.WshdValues.Thin_horz_stripe);
		ShadingProperties.PatternMap.Add(Ipat.ipatDkVertical, ShadingProperties.WshdValues.Thin_vert_stripe);
		ShadingProperties.PatternMap.Add(Ipat.ipatDkForeDiag, ShadingProperties.WshdValues.Nil);
		ShadingProperties.PatternMap.Add(Ipat.ipatDkBackDiag, ShadingProperties.WshdValues.Nil);
		ShadingProperties.PatternMap.Add(Ipat.ipatDkCross, ShadingProperties.WshdValues.Nil);
		ShadingProperties.PatternMap.Add(Ipat.ipatDkDiagCross, ShadingProperties.WshdValues.Thin_diag_cross);
		ShadingProperties.PatternMap.Add(Ipat.ipatHorizontal, ShadingProperties.WshdValues.Horz_stripe);
		ShadingProperties.PatternMap.Add(Ipat.ipatVertical, ShadingProperties.WshdValues.Vert_stripe);
		ShadingProperties.PatternMap.Add(Ipat.ipatForeDiag, ShadingProperties.WshdValues.Nil);
		ShadingProperties.PatternMap.Add(Ipat.ipatBackDiag, ShadingProperties.WshdValues.Nil);
		ShadingProperties.PatternMap.Add(Ipat.ipatCross, ShadingProperties.WshdValues.Nil);
		ShadingProperties.PatternMap.Add(Ipat.ipatDiagCross, ShadingProperties.WshdValues.Diag_cross);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew2, ShadingProperties.WshdValues.Pct_5);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew7, ShadingProperties.WshdValues.Pct_10);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew12, ShadingProperties.WshdValues.Pct_12);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew15, ShadingProperties.WshdValues.Pct_15);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew17, ShadingProperties.WshdValues.Pct_15);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew22, ShadingProperties.WshdValues.Pct_20);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew27, ShadingProperties.WshdValues.Pct_30);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew32, ShadingProperties.WshdValues.Pct_35);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew35, ShadingProperties.WshdValues.Pct_35);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew37, ShadingProperties.WshdValues.Pct_37);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew42, ShadingProperties.WshdValues.Pct_40);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew45, ShadingProperties.WshdValues.Pct_45);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew47, ShadingProperties.WshdValues.Pct_45);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew52, ShadingProperties.WshdValues.Pct_50);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew55, ShadingProperties.WshdValues.Pct_55);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew57, ShadingProperties.WshdValues.Pct_55);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew62, ShadingProperties.WshdValues.Pct_60);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew65, ShadingProperties.WshdValues.Pct_65);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew67, ShadingProperties.WshdValues.Pct_65);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew72, ShadingProperties.WshdValues.Pct_70);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew77, ShadingProperties.WshdValues.Pct_75);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew82, ShadingProperties.WshdValues.Pct_80);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew85, ShadingProperties.WshdValues.Pct_85);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew87, ShadingProperties.WshdValues.Pct_87);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew92, ShadingProperties.WshdValues.Pct_90);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew95, ShadingProperties.WshdValues.Pct_95);
		ShadingProperties.PatternMap.Add(Ipat.ipatPctNew97, ShadingProperties.WshdValues.Pct_95);
		ShadingProperties.PatternMap.Add(Ipat.ipatNil, ShadingProperties.WshdValues.Nil);
	}

	public LineColor Foreground
	{
		get
		{
			return this.foregroundColor;
		}
		set
		{
			this.foregroundColor = value;
		}
	}

	public LineColor Background
	{
		get
		{
			return this.backgroundColor;
		}
		set
		{
			this.backgroundColor = value;
		}
	}

	internal ShadingProperties()
	{
	}

	/// <summary>
	/// Hands the sprm's ᜃ() bytes to the byte constructor, so it follows the same three parsing
	/// paths.
	/// </summary>
	internal ShadingProperties(sprᵽ sprm)
		: this(sprm.ᜃ())
	{
	}

	/// <summary>
	/// When data is not exactly 4 bytes long it must hold at least 8, because BitConverter.ToUInt32
	/// reads bytes 4 to 7 and throws on a shorter array.
	/// </summary>
	internal ShadingProperties(byte[] data)
	{
		sprṴ shading;
		// A 4-byte payload is read with spr᯦ after its first byte is skipped, then converted
		// through ᜃ() so that both full paths end with a sprṴ.
		if (data.Length == 4)
		{
			BinaryReader binaryReader = new BinaryReader(new MemoryStream(data));
			binaryReader.ReadByte();
			spr᯦ legacyShading = new spr᯦();
			legacyShading.ᜉ(binaryReader);
			shading = legacyShading.ᜃ();
		}
		else if (BitConverter.ToUInt32(data, 4) == 4294967295u)
		{
			// Reached when the 32-bit value at offset 4 equals 4294967295; the method returns
			// before the pattern lookup and color setup below.
			this.isShortForm = true;
			return;
		}
		else
		{
			// Skips the first byte as the 4-byte path does, then sprṴ parses the rest of the
			// stream directly.
			BinaryReader binaryReader2 = new BinaryReader(new MemoryStream(data));
			binaryReader2.ReadByte();
			shading = new sprṴ();
			shading.ᜉ(binaryReader2);
		}
		// The Hashtable indexer returns null for an absent key, so this cast needs ᜄ() to return a
		// code that the static constructor added.
		this.pattern = (ShadingProperties.WshdValues)ShadingProperties.PatternMap[shading.ᜄ()];
		// Each color is built from the three components of one sub-record: ᜂ() feeds the
		// foreground and ᜀ() feeds the background.
		this.foregroundColor = new LineColor(shading.ᜂ().ᜂ(), shading.ᜂ().ᜀ(), shading.ᜂ().ᜁ());
		this.backgroundColor = new LineColor(shading.ᜀ().ᜂ(), shading.ᜀ().ᜀ(), shading.ᜀ().ᜁ());
	}

	/// <summary>
	/// Returns exactly three entries in a fixed order (pattern, foreground, background). Values go
	/// in as held, so a short-form or default instance reports NullValue and null colors.
	/// </summary>
	public sprṀ[] BuildProperties()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new sprṀ(PdfNamedAction.DecodeString("", 0), this.pattern));
		arrayList.Add(new sprṀ(PdfNamedAction.DecodeString("", 0), this.foregroundColor));
		arrayList.Add(new sprṀ(PdfNamedAction.DecodeString("", 0), this.backgroundColor));
		return (sprṀ[])arrayList.ToArray(typeof(sprṀ));
	}

	sprṀ[] ElementBase.GetProperties()
	{
		return this.BuildProperties();
	}

	/// <summary>
	/// Returns an empty array rather than null, so callers can loop over the result without a
	/// check.
	/// </summary>
	public spr᷏[] CreateChildren()
	{
		return new spr᷏[0];
	}

	spr᷏[] ElementBase.GetChildren()
	{
		return this.CreateChildren();
	}

	/// <summary>
	/// Adds the background item before the foreground item and skips each one whose color is null.
	/// A default or short-form instance therefore adds nothing. Each item's value is a prefix
	/// joined to the color's ᜂ() text.
	/// </summary>
	internal void WriteShading(ContentNode node)
	{
		if (this.Background != null)
		{
			node.AddItem(new sprḜ(PdfNamedAction.DecodeString("", 3), PdfNamedAction.DecodeString("", 3) + this.backgroundColor.ᜂ()));
		}
		if (this.Foreground != null)
		{
			node.AddItem(new sprḜ(PdfNamedAction.DecodeString("", 3), PdfNamedAction.DecodeString("", 3) + this.foregroundColor.ᜂ()));
		}
	}
}
