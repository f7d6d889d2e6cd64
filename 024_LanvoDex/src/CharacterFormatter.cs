/*
 * Turns a list of character-formatting records into typed fields, then writes those fields out as
 * action entries and as a list of named property wrappers. ApplyCharacterProperties walks the
 * records in order and switches on each record's code to fill one field. On/off properties go
 * through CreateOperand, which resolves inherited values from a chain of style records that is
 * collected once and cached in styleSprms. A style-index record sets styleIndex, which changes how
 * toggle records later in the same list are resolved. WriteActions and GetPropertyWrappers only
 * read the fields.
 */
using System;
using System.Collections;
using System.ComponentModel;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class CharacterFormatter : ActionBase4
{
	/// <summary>
	/// Bytes 0 to 6 of a text-effect record map to these members in ApplyCharacterProperties, in an
	/// order that differs from the declaration order. NullValue is the field default and means no
	/// text-effect record was seen.
	/// </summary>
	internal enum WtextEffectValues
	{
		[Description("blink-background")]
		Blink_background,
		[Description("lights")]
		Lights,
		[Description("ants-black")]
		Ants_black,
		[Description("ants-red")]
		Ants_red,
		[Description("shimmer")]
		Shimmer,
		[Description("sparkle")]
		Sparkle,
		[Description("none")]
		None,
		[Description("null value")]
		NullValue
	}

	private ShadingInfo characterStyle;

	private ListFormat listFormat;

	private ActionSource bold;

	private ActionSource boldBi;

	private ActionSource italic;

	private ActionSource italicBi;

	private ActionSource caps;

	private ActionSource smallCaps;

	private ActionSource strike;

	private ActionSource doubleStrike;

	private ActionSource outline;

	private ActionSource shadow;

	private ActionSource emboss;

	private ActionSource imprint;

	private ActionSource noProof;

	private ActionSource snapToGrid;

	private ActionSource vanish;

	private ActionSource webHidden;

	private ColorRef color;

	private FontSizeValue characterSpacing;

	private NumberValue characterScale;

	private UIntValue kerning;

	private IntegerValue halfPointValue;

	private UIntValue fontSize;

	private UIntValue fontSizeBi;

	private HighlightColor highlight;

	private UnderlineValue underline;

	/// <summary>
	/// Stays NullValue when no text-effect record is seen, or when the record's byte is outside 0
	/// to 6.
	/// </summary>
	private WtextEffectValues textEffect = WtextEffectValues.NullValue;

	private Border2 border;

	private ShadingProperties shading;

	private FontFamilyValue fontFamily;

	private VerticalAlignRun verticalAlign;

	private ActionSource rightToLeft;

	private ActionSource complexScript;

	private ActionSource reservedFlag;

	private TwipMeasure twipMeasure;

	private FontTable fontTable;

	private CombineSettings combineSettings;

	private ActionSource specVanish;

	private ShadingInfo linkedStyle;

	private NumberValue firstNumber;

	private NumberValue secondNumber;

	/// <summary>
	/// ushort.MaxValue means no style-index record has been applied; CreateOperand then falls back
	/// to the paragraph style.
	/// </summary>
	private ushort styleIndex = ushort.MaxValue;

	/// <summary>
	/// Each item is itself an ArrayList of SprmRecord objects, one per style in the walked chain.
	/// It is filled on the first CreateOperand call that needs style data and reused by later calls
	/// on this instance.
	/// </summary>
	private ArrayList styleSprms;

	public ActionSource GetBold()
	{
		return bold;
	}

	public void SetBold(ActionSource value)
	{
		bold = value;
	}

	public ActionSource GetItalic()
	{
		return italic;
	}

	public void SetItalic(ActionSource value)
	{
		italic = value;
	}

	public ActionSource GetCaps()
	{
		return caps;
	}

	public void SetCaps(ActionSource value)
	{
		caps = value;
	}

	public ActionSource GetSmallCaps()
	{
		return smallCaps;
	}

	public void SetSmallCaps(ActionSource value)
	{
		smallCaps = value;
	}

	public ActionSource GetStrike()
	{
		return strike;
	}

	public void SetStrike(ActionSource value)
	{
		strike = value;
	}

	public ActionSource GetDoubleStrike()
	{
		return doubleStrike;
	}

	public void SetDoubleStrike(ActionSource value)
	{
		doubleStrike = value;
	}

	public ColorRef GetColor()
	{
		return color;
	}

	public void SetColor(ColorRef value)
	{
		color = value;
	}

	public FontSizeValue GetCharacterSpacing()
	{
		return characterSpacing;
	}

	public void SetCharacterSpacing(FontSizeValue value)
	{
		characterSpacing = value;
	}

	public IntegerValue GetHalfPointValue()
	{
		return halfPointValue;
	}

	public void SetHalfPointValue(IntegerValue value)
	{
		halfPointValue = value;
	}

	/// <summary>
	/// Despite its name, returns the fontSize field, the value WriteActions halves when it writes
	/// it.
	/// </summary>
	public UIntValue spaceBefore()
	{
		return fontSize;
	}

	public void SetFontSize(UIntValue value)
	{
		fontSize = value;
	}

	public UIntValue GetFontSizeBi()
	{
		return fontSizeBi;
	}

	public void SetFontSizeBi(UIntValue value)
	{
		fontSizeBi = value;
	}

	/// <summary>
	/// Returns the highlight field, which is set from the highlight record's colour byte.
	/// </summary>
	public HighlightColor textEffectOperand()
	{
		return highlight;
	}

	public void SetHighlight(HighlightColor value)
	{
		highlight = value;
	}

	public UnderlineValue GetUnderline()
	{
		return underline;
	}

	public void SetUnderline(UnderlineValue value)
	{
		underline = value;
	}

	public ShadingProperties GetShading()
	{
		return shading;
	}

	public void SetShading(ShadingProperties value)
	{
		shading = value;
	}

	/// <summary>
	/// Returns the verticalAlign field, which is set from the baseline, superscript or subscript
	/// record.
	/// </summary>
	public VerticalAlignRun actionOperand()
	{
		return verticalAlign;
	}

	public void SetVerticalAlign(VerticalAlignRun value)
	{
		verticalAlign = value;
	}

	/// <summary>
	/// Returns linkedStyle, the value WriteActions passes through the render context before writing
	/// it.
	/// </summary>
	public ShadingInfo textOperand()
	{
		return linkedStyle;
	}

	public void SetLinkedStyle(ShadingInfo value)
	{
		linkedStyle = value;
	}

	/// <summary>
	/// Returns the fontTable field. After ApplyCharacterProperties it is null if no record filled
	/// it.
	/// </summary>
	public FontTable textFlag()
	{
		return fontTable;
	}

	public void SetFontTable(FontTable value)
	{
		fontTable = value;
	}

	/// <summary>
	/// Returns characterStyle, which ApplyCharacterProperties builds from the element the
	/// style-index record points to.
	/// </summary>
	public ShadingInfo styleOperand()
	{
		return characterStyle;
	}

	/// <summary>
	/// Sets characterStyle; unlike the style-index record, it does not change styleIndex.
	/// </summary>
	public void StyleReference(ShadingInfo value)
	{
		characterStyle = value;
	}

	/// <summary>
	/// Returns the listFormat field, which is null after ApplyCharacterProperties when no record
	/// added nodes to it.
	/// </summary>
	public ListFormat fontTableOperand()
	{
		return listFormat;
	}

	public void SetListFormat(ListFormat value)
	{
		listFormat = value;
	}

	/// <summary>
	/// Gathers the record lists of consecutive elements in context.aeql(), starting at startIndex.
	/// Each element's coded record adds one list when its code is 1, 2 or 3. Code 4 ends the walk,
	/// and any other code is skipped without stopping.
	/// </summary>
	private static ArrayList CollectStyleSprms(ParagraphContext context, int startIndex)
	{
		// 4095 acts as an end-of-chain index: the caller gets null, so ResolveFromStyles sees no
		// style data and returns false.
		if (startIndex == 4095)
		{
			return null;
		}
		ArrayList arrayList = new ArrayList();
		// Any exception, such as a bad cast or an index past the end, ends the walk, and the lists
		// gathered so far are still returned.
		try
		{
			for (int i = startIndex; i < context.aeql().Count; i++)
			{
				ParagraphInfo info = ((DocumentElement)context.aeql()[i]).wgb();
				CodedRecord record = info.ubt();
				bool stop = false;
				ushort code = record.Code();
				switch (code)
				{
				case 1:
					arrayList.Add(((CodedBodyOne)record.Body()).qws().lmq().aiku());
					break;
				case 2:
					arrayList.Add(((Bookmark)record.Body()).agrz().lmq().aiku());
					break;
				case 3:
					arrayList.Add(((CodedBodyThree)record.Body()).agrv().lmq().aiku());
					break;
				case 4:
					stop = true;
					break;
				}
				if (stop)
				{
					break;
				}
			}
		}
		catch (Exception)
		{
		}
		// Elements are read in index order, so later lists in the result come from higher element
		// indexes.
		return arrayList;
	}

	/// <summary>
	/// Folds every style record with the same aaff() code as sprm through ApplyToggle, starting
	/// from false. Lists and records are visited in collected order, so a later record can override
	/// or flip an earlier one.
	/// </summary>
	private bool ResolveFromStyles(SprmRecord sprm)
	{
		bool result = false;
		if (styleSprms != null)
		{
			IEnumerator enumerator = styleSprms.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					ArrayList arrayList = (ArrayList)enumerator.Current;
					IEnumerator enumerator2 = arrayList.GetEnumerator();
					try
					{
						while (enumerator2.MoveNext())
						{
							SprmRecord styleSprm = (SprmRecord)enumerator2.Current;
							if (styleSprm.Sprm().aaff() == sprm.Sprm().aaff())
							{
								// Only the first operand byte counts. For example, style bytes 1
								// and then 129 give true and then false.
								result = ApplyToggle(result, styleSprm.OperandData()[0]);
							}
						}
					}
					finally
					{
						if (enumerator2 is IDisposable disposable2)
						{
							disposable2.Dispose();
						}
					}
				}
				return result;
			}
			finally
			{
				if (enumerator is IDisposable disposable)
				{
					disposable.Dispose();
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Combines a style's toggle byte with the value inherited so far. 1 forces true, 128 keeps the
	/// current value, 129 inverts it, and any other byte, including 0, forces false.
	/// </summary>
	private static bool ApplyToggle(bool current, byte value)
	{
		if (value == 1)
		{
			return true;
		}
		if (value != 128)
		{
			if (value == 129)
			{
				return !current;
			}
			return false;
		}
		return current;
	}

	/// <summary>
	/// Builds an on/off value from a record's first byte. 0 and 1 are taken literally. Every other
	/// byte is resolved against the style chain: 128 takes the inherited value as is, and any other
	/// byte takes its inverse. For example, byte 129 with an inherited true gives false.
	/// </summary>
	protected ActionSource CreateOperand(DocumentContext5 context, SprmRecord sprm, bool followStyleLink, ushort paragraphStyle)
	{
		byte value = sprm.OperandData()[0];
		if (value == 0)
		{
			return new ActionSource(false);
		}
		if (value == 1)
		{
			return new ActionSource(true);
		}
		// The style to start from is chosen in this order: the character style set by an earlier
		// style-index record, then paragraphStyle, then 0 if neither is set.
		ushort index = 0;
		if (styleIndex != ushort.MaxValue)
		{
			index = styleIndex;
		}
		else if (paragraphStyle != ushort.MaxValue)
		{
			index = paragraphStyle;
		}
		// Replaces the chosen index with the one reached through the element's linked-style chain,
		// before any records are collected.
		if (followStyleLink)
		{
			index = ((DocumentElement)context.agvv().aeql()[index]).wgb().ubr().amoz().aclo();
		}
		// The chain is collected only on the first call. Later calls reuse it even if styleIndex
		// has changed since then.
		if (styleSprms == null)
		{
			styleSprms = CollectStyleSprms(context.agvv(), index);
		}
		bool result = ResolveFromStyles(sprm);
		// The inherited value is always computed before the branch, even for byte 128.
		return new ActionSource(value == 128 ? result : !result);
	}

	/// <summary>
	/// Resets the list-format and font-table holders, then applies each record in list order.
	/// Fields not hit by a record keep their earlier values, so calling this twice merges the two
	/// lists except for those two holders. Because a style-index record sets styleIndex, toggle
	/// records after it resolve against the character style, and toggle records before it resolve
	/// against the paragraph style.
	/// </summary>
	internal void ApplyCharacterProperties(DocumentContext5 context, ArrayList sprms, bool followStyleLink, ushort paragraphStyle)
	{
		listFormat = new ListFormat();
		fontTable = new FontTable();
		IEnumerator enumerator = sprms.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				SprmRecord sprm = (SprmRecord)enumerator.Current;
				// A record claimed by the list-format or font-table holder never reaches the
				// switch, and fontTable is only offered the record when listFormat declines it.
				if (listFormat.amng(context, sprm) || fontTable.aohn(sprm))
				{
					continue;
				}
				SprmEnum sprmEnum = (SprmEnum)sprm.Sprm().aaff();
				switch (sprmEnum)
				{
				case SprmEnum.sprmCFWebHidden:
					webHidden = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				case SprmEnum.sprmCFSpecVanish:
					specVanish = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				case SprmEnum.sprmCFBold:
					bold = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				case SprmEnum.sprmCFItalic:
					italic = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				case SprmEnum.sprmCFStrike:
					strike = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				case SprmEnum.sprmCFOutline:
					outline = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				case SprmEnum.sprmCFShadow:
					shadow = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				case SprmEnum.sprmCFSmallCaps:
					smallCaps = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				case SprmEnum.sprmCFCaps:
					caps = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				case SprmEnum.sprmCFVanish:
					vanish = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				case SprmEnum.sprmCFImprint:
					imprint = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				case SprmEnum.sprmCFEmboss:
					emboss = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				case SprmEnum.sprmCFBiDi:
					rightToLeft = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				case SprmEnum.sprmCFBoldBi:
					boldBi = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				case SprmEnum.sprmCFItalicBi:
					italicBi = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				case SprmEnum.sprmCFUsePgsuSettings:
					snapToGrid = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				case SprmEnum.sprmCFNoProof:
					noProof = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				case SprmEnum.sprmCFComplexScripts:
					complexScript = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				case SprmEnum.sprmCFDStrike:
					doubleStrike = CreateOperand(context, sprm, followStyleLink, paragraphStyle);
					break;
				// Bytes outside 0 to 6 leave textEffect as it was.
				case SprmEnum.sprmCSfxText:
					switch (sprm.OperandData()[0])
					{
					case 0:
						textEffect = WtextEffectValues.None;
						break;
					case 1:
						textEffect = WtextEffectValues.Lights;
						break;
					case 2:
						textEffect = WtextEffectValues.Blink_background;
						break;
					case 3:
						textEffect = WtextEffectValues.Sparkle;
						break;
					case 4:
						textEffect = WtextEffectValues.Ants_black;
						break;
					case 5:
						textEffect = WtextEffectValues.Ants_red;
						break;
					case 6:
						textEffect = WtextEffectValues.Shimmer;
						break;
					}
					break;
				// Byte 0 and bytes above 16 create no highlight and leave any earlier value in
				// place.
				case SprmEnum.sprmCHighlight:
					switch (sprm.OperandData()[0])
					{
					case 1:
						highlight = new HighlightColor(HighlightColor.WhighlightColorValues.Black);
						break;
					case 2:
						highlight = new HighlightColor(HighlightColor.WhighlightColorValues.Blue);
						break;
					case 3:
						highlight = new HighlightColor(HighlightColor.WhighlightColorValues.Cyan);
						break;
					case 4:
						highlight = new HighlightColor(HighlightColor.WhighlightColorValues.Green);
						break;
					case 5:
						highlight = new HighlightColor(HighlightColor.WhighlightColorValues.Magenta);
						break;
					case 6:
						highlight = new HighlightColor(HighlightColor.WhighlightColorValues.Red);
						break;
					case 7:
						highlight = new HighlightColor(HighlightColor.WhighlightColorValues.Yellow);
						break;
					case 8:
						highlight = new HighlightColor(HighlightColor.WhighlightColorValues.White);
						break;
					case 9:
						highlight = new HighlightColor(HighlightColor.WhighlightColorValues.Dark_blue);
						break;
					case 10:
						highlight = new HighlightColor(HighlightColor.WhighlightColorValues.Dark_cyan);
						break;
					case 11:
						highlight = new HighlightColor(HighlightColor.WhighlightColorValues.Dark_green);
						break;
					case 12:
						highlight = new HighlightColor(HighlightColor.WhighlightColorValues.Dark_magenta);
						break;
					case 13:
						highlight = new HighlightColor(HighlightColor.WhighlightColorValues.Dark_red);
						break;
					case 14:
						highlight = new HighlightColor(HighlightColor.WhighlightColorValues.Dark_yellow);
						break;
					case 15:
						highlight = new HighlightColor(HighlightColor.WhighlightColorValues.Dark_gray);
						break;
					case 16:
						highlight = new HighlightColor(HighlightColor.WhighlightColorValues.Light_gray);
						break;
					}
					break;
				case SprmEnum.sprmCKul:
					underline = new UnderlineValue(sprm.OperandData()[0]);
					break;
				// Both the plain and the Bi colour-index records write the same color field, so
				// whichever comes last in the list wins. A later full-colour record also replaces
				// it.
				case SprmEnum.sprmCIco:
				case SprmEnum.sprmCIcoBi:
					color = new ColorRef(sprm.OperandData()[0]);
					break;
				case SprmEnum.sprmCIss:
					switch (sprm.OperandData()[0])
					{
					case 0:
						verticalAlign = new VerticalAlignRun(VerticalAlignRun.OmlverticalAlignRunType.Baseline);
						break;
					case 1:
						verticalAlign = new VerticalAlignRun(VerticalAlignRun.OmlverticalAlignRunType.Superscript);
						break;
					case 2:
						verticalAlign = new VerticalAlignRun(VerticalAlignRun.OmlverticalAlignRunType.Subscript);
						break;
					}
					break;
				// Reads the first two operand bytes as a signed 16-bit value, then casts it to
				// uint.
				case SprmEnum.sprmCHpsKern:
					kerning = new UIntValue((uint)BitConverter.ToInt16(sprm.OperandData(), 0));
					break;
				case SprmEnum.sprmCCharScale:
					characterScale = new NumberValue((int)BitConverter.ToUInt16(sprm.OperandData(), 0));
					break;
				case SprmEnum.sprmCShd80:
				case SprmEnum.sprmCShd:
					shading = new ShadingProperties(sprm);
					break;
				// The index is read unsigned for styleIndex but signed for the element lookup, so
				// the two agree only for values up to 32767.
				case SprmEnum.sprmCIstd:
					styleIndex = BitConverter.ToUInt16(sprm.OperandData(), 0);
					characterStyle = new ShadingInfo(PropertyFactory.aogf((DocumentElement)context.agvv().aeql()[BitConverter.ToInt16(sprm.OperandData(), 0)]));
					break;
				case SprmEnum.sprmCHps:
					fontSize = new UIntValue((uint)BitConverter.ToUInt16(sprm.OperandData(), 0));
					break;
				case SprmEnum.sprmCHpsBi:
					fontSizeBi = new UIntValue((uint)BitConverter.ToUInt16(sprm.OperandData(), 0));
					break;
				case SprmEnum.sprmCBrc80:
				case SprmEnum.sprmCBrc:
					border = new Border2(sprm);
					break;
				// Builds the colour from the first three operand bytes, in operand order.
				case SprmEnum.sprmCCv:
					color = new ColorRef(sprm.OperandData()[0], sprm.OperandData()[1], sprm.OperandData()[2]);
					break;
				case SprmEnum.sprmCDxaSpace:
					characterSpacing = new FontSizeValue(BitConverter.ToInt16(sprm.OperandData(), 0));
					break;
				}
			}
		}
		finally
		{
			if (enumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
		// Holders that gathered no nodes become null, so the null checks in WriteActions and in
		// the getters skip them.
		if (FormField.CountNodes(listFormat) == 0)
		{
			listFormat = null;
		}
		if (FormField.CountNodes(fontTable) == 0)
		{
			fontTable = null;
		}
	}

	/// <summary>
	/// Writes one entry for each set field, in a fixed order. The six on/off fields pick one of two
	/// values by their aohd() result. Fields such as outline, shadow and vanish are not written
	/// here; they appear only in GetPropertyWrappers. list format, highlight, shading and vertical
	/// alignment write themselves through their own methods.
	/// </summary>
	internal void WriteActions(ElementWriter writer, RenderContext2 renderContext)
	{
		// Every entry name and value is built by subtracting this offset from the first argument
		// of spr14046.tzg.
		byte flag = 4;
		if (GetBold() != null)
		{
			writer.akem(new ActionEntry(spr14046.tzg(255 - flag, 248, 223), GetBold().aohd() ? spr14046.tzg(171 - flag, 184, 181) : spr14046.tzg(253 - flag, 248, 206)));
		}
		if (GetItalic() != null)
		{
			writer.akem(new ActionEntry(spr14046.tzg(255 - flag, 248, 223), GetItalic().aohd() ? spr14046.tzg(171 - flag, 184, 181) : spr14046.tzg(253 - flag, 248, 206)));
		}
		if (GetCaps() != null)
		{
			writer.akem(new ActionEntry(spr14046.tzg(255 - flag, 248, 223), GetCaps().aohd() ? spr14046.tzg(171 - flag, 184, 181) : spr14046.tzg(253 - flag, 248, 206)));
		}
		if (GetSmallCaps() != null)
		{
			writer.akem(new ActionEntry(spr14046.tzg(255 - flag, 248, 223), GetSmallCaps().aohd() ? spr14046.tzg(171 - flag, 184, 181) : spr14046.tzg(253 - flag, 248, 206)));
		}
		if (GetStrike() != null)
		{
			writer.akem(new ActionEntry(spr14046.tzg(255 - flag, 248, 223), GetStrike().aohd() ? spr14046.tzg(171 - flag, 184, 181) : spr14046.tzg(253 - flag, 248, 206)));
		}
		if (GetDoubleStrike() != null)
		{
			writer.akem(new ActionEntry(spr14046.tzg(255 - flag, 248, 223), GetDoubleStrike().aohd() ? spr14046.tzg(171 - flag, 184, 181) : spr14046.tzg(253 - flag, 248, 206)));
		}
		// fontTableOperand returns listFormat, so this is the list-format holder writing its own
		// output.
		if (fontTableOperand() != null)
		{
			fontTableOperand().amng(writer, renderContext);
		}
		if (GetColor() != null)
		{
			writer.akem(new ActionEntry(spr14046.tzg(255 - flag, 248, 223), spr14046.tzg(171 - flag, 184, 181) + GetColor().__n5feceb66ffc86f38d952786c()));
		}
		if (GetCharacterSpacing() != null)
		{
			writer.akem(new ActionEntry(spr14046.tzg(255 - flag, 248, 223), NumberFormatter2.FormatValue(GetCharacterSpacing().aogp())));
		}
		if (GetHalfPointValue() != null)
		{
			// Half-point units are halved. For example, a stored 24 is written as 12.
			writer.akem(new ActionEntry(spr14046.tzg(255 - flag, 248, 223), NumberFormatter2.FormatFloat((float)GetHalfPointValue().GetValue() / 2f)));
		}
		if (spaceBefore() != null)
		{
			// spaceBefore returns fontSize, which is stored in half-points. A raw 22 becomes 11.
			writer.akem(new ActionEntry(spr14046.tzg(255 - flag, 248, 223), NumberFormatter2.FormatValue((float)spaceBefore().GetRawValue() / 2f)));
		}
		if (textEffectOperand() != null)
		{
			textEffectOperand().apxs(writer);
		}
		// Underline is skipped when its akep() value is NullValue. A None value and any real style
		// choose between two different outputs.
		if (GetUnderline() != null && GetUnderline().akep() != UnderlineValue.WunderlineValues.NullValue)
		{
			writer.akem(new ActionEntry(spr14046.tzg(255 - flag, 248, 223), (GetUnderline().akep() != UnderlineValue.WunderlineValues.None) ? spr14046.tzg(51 - flag, 128, 90) : spr14046.tzg(49 - flag, 128, 78)));
		}
		if (GetShading() != null)
		{
			GetShading().WriteShading(writer);
		}
		if (actionOperand() != null)
		{
			actionOperand().__n5feceb66ffc86f38d952786c(writer);
		}
		if (textFlag() != null)
		{
			writer.akem(new ActionEntry(spr14046.tzg(255 - flag, 248, 223), textFlag().aohn()));
		}
		// The linked style's ygj() value is mapped through the render context before it is
		// written.
		if (textOperand() != null)
		{
			writer.akem(new ActionEntry(spr14046.tzg(255 - flag, 248, 223), renderContext.ubh().wdd(textOperand().ygj())));
		}
	}

	/// <summary>
	/// Always returns an empty array.
	/// </summary>
	public ChildNode[] GetChildElements()
	{
		return new ChildNode[0];
	}

	/// <summary>
	/// Wraps every field, null or not, in a FormField whose name is built from 255 minus the number
	/// of wrappers already added. The first field gets 255, the second 254, and so on. Reordering
	/// these lines changes which name each field gets.
	/// </summary>
	public FormField[] GetPropertyWrappers()
	{
		ArrayList arrayList = new ArrayList();
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), characterStyle));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), listFormat));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), bold));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), boldBi));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), italic));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), italicBi));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), caps));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), smallCaps));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), strike));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), doubleStrike));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), outline));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), shadow));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), emboss));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), imprint));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), noProof));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), snapToGrid));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), vanish));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), webHidden));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), color));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), characterSpacing));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), characterScale));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), kerning));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), halfPointValue));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), fontSize));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), fontSizeBi));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), highlight));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), underline));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), textEffect));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), border));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), shading));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), fontFamily));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), verticalAlign));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), rightToLeft));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), complexScript));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), reservedFlag));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), twipMeasure));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), fontTable));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), combineSettings));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), specVanish));
		arrayList.Add(new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), linkedStyle));
		// Forty wrappers come before this one, so both its name and its action name use 215. The
		// next field uses 214 for both.
		FormField field = new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), firstNumber);
		field.SetActionName(spr14046.tzg(255 - arrayList.Count, 248, 223));
		arrayList.Add(field);
		field = new FormField(spr14046.tzg(255 - arrayList.Count, 248, 223), secondNumber);
		field.SetActionName(spr14046.tzg(255 - arrayList.Count, 248, 223));
		arrayList.Add(field);
		return (FormField[])arrayList.ToArray(typeof(FormField));
	}
}
