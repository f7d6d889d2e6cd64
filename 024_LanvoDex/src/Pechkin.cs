using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

#if LANVODEX_024_PECHKIN_VOLUME_BACKGROUND_COPIES
internal class VolumeProperty : CssPropertyBase<spr1351>
{
	internal VolumeProperty(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.Volume, A_0, A_1)
	{
	}

	internal VolumeProperty(spr1351 A_0)
		: base(PropertyType.Volume, A_0)
	{
	}

	private VolumeProperty()
	{
	}

	internal override spr1351 __n5feceb66ffc86f38d952786c(IList<CssTerm> A_0)
	{
		spr2652 val = new spr2652(imv(), A_0);
		TokenType type = val.aapj().wjk();
		// Numbers and percentages must lie in 0 to 100 inclusive; for example, 100 is accepted and
		// 100.5 is rejected. Any other token must be a volume keyword.
		if (type == TokenType.Number || type == TokenType.ValuePercent)
		{
			CssValue b;
			// The length parser rejects some numeric tokens, and those throw before the range
			// check.
			if (!new LengthParser(true).__n5feceb66ffc86f38d952786c(val.aapj(), out b))
			{
				throw new CssParseException(val.aapj());
			}
			if (b.ixk() < 0f || b.ixk() > 100f)
			{
				throw new CssParseException(val.aapj());
			}
			return new spr1351(val.aapj(), b);
		}
		Volume b2;
		if (!new KeywordParser<Volume>().__n5feceb66ffc86f38d952786c(val.aapj(), out b2))
		{
			throw new CssParseException(val.aapj());
		}
		return new spr1351(val.aapj(), b2);
	}

	/// <summary>
	/// Returns an empty instance of this concrete type.
	/// </summary>
	protected override CssPropertyBase<spr1351> __n5feceb66ffc86f38d952786c()
	{
		return new VolumeProperty();
	}

	[SpecialName]
	public static VolumeProperty Default()
	{
		return new VolumeProperty(spr1351.altk());
	}
}
#endif
// Out: second copies (on a CssPropertyBase<T>/EnumProperty<T> base held by no folder) of the properties compiled in 024 SplitSql.cs
// on TypedProperty<T>/KeywordProperty<T> (the readable copies on the compiled base).
#if LANVODEX_024_PECHKIN_PROPERTY_COPIES
internal class TransitionDelayProperty : CssPropertyBase<spr769>
{
	internal TransitionDelayProperty(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.TransitionDelay, A_0, A_1)
	{
	}

	private TransitionDelayProperty()
	{
	}

	internal TransitionDelayProperty(spr769 A_0)
		: base(PropertyType.TransitionDelay, A_0)
	{
	}

	internal override spr769 __n5feceb66ffc86f38d952786c(IList<CssTerm> A_0)
	{
		// Only the first term is used; any further terms are ignored.
		return new spr769(A_0[0]);
	}

	protected override CssPropertyBase<spr769> __n5feceb66ffc86f38d952786c()
	{
		return new TransitionDelayProperty();
	}

	[SpecialName]
	public static TransitionDelayProperty Default()
	{
		return new TransitionDelayProperty(spr769.qwb());
	}
}
internal class TextCombineModeProperty : EnumProperty<TextCombineMode>
{
	internal TextCombineModeProperty(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.TextCombineMode, A_0, A_1)
	{
	}

	internal TextCombineModeProperty(TextCombineMode A_0)
		: base(PropertyType.TextCombineMode, A_0)
	{
	}

	private TextCombineModeProperty()
	{
	}

	protected override CssPropertyBase<PropertyValue<TextCombineMode>> __n5feceb66ffc86f38d952786c()
	{
		return new TextCombineModeProperty();
	}

	[SpecialName]
	public static TextCombineModeProperty Default()
	{
		return new TextCombineModeProperty(TextCombineMode.Auto);
	}
}
internal class TextAlignProperty : EnumProperty<TextAlign>
{
	internal TextAlignProperty(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.TextAlign, A_0, A_1)
	{
	}

	internal TextAlignProperty(TextAlign A_0)
		: base(PropertyType.TextAlign, A_0)
	{
	}

	private TextAlignProperty()
	{
	}

	protected override CssPropertyBase<PropertyValue<TextAlign>> __n5feceb66ffc86f38d952786c()
	{
		return new TextAlignProperty();
	}

	/// <summary>
	/// This property has Left and Right factories but no Default.
	/// </summary>
	[SpecialName]
	public static TextAlignProperty Left()
	{
		return new TextAlignProperty(TextAlign.Left);
	}

	[SpecialName]
	public static TextAlignProperty Right()
	{
		return new TextAlignProperty(TextAlign.Right);
	}
}
internal class PitchRangeProperty : CssPropertyBase<spr4187>
{
	internal PitchRangeProperty(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.PitchRange, A_0, A_1)
	{
	}

	private PitchRangeProperty()
	{
	}

	internal PitchRangeProperty(spr4187 A_0)
		: base(PropertyType.PitchRange, A_0)
	{
	}

	protected override CssPropertyBase<spr4187> __n5feceb66ffc86f38d952786c()
	{
		return new PitchRangeProperty();
	}

	[SpecialName]
	public static PitchRangeProperty Default()
	{
		// The default pitch range is the plain number 50.
		return new PitchRangeProperty(new spr4187(CssTerm.wjm(), new CssValue(50f, CssUnitType.Number)));
	}
}
internal class NavIndexProperty : CssPropertyBase<spr4187>
{
	internal NavIndexProperty(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.NavIndex, A_0, A_1)
	{
	}

	private NavIndexProperty(spr4187 A_0)
		: base(PropertyType.NavIndex, A_0)
	{
	}

	private NavIndexProperty()
	{
	}

	internal override spr4187 __n5feceb66ffc86f38d952786c(IList<CssTerm> A_0)
	{
		spr2652 reader = new spr2652(imv(), A_0);
		spr4187 val = new spr4187(reader.aapj());
		// Zero and negative indexes are rejected, so a parsed nav-index is always greater than
		// zero.
		if (val.ioq().ixk() <= 0f)
		{
			throw new CssParseException(reader.aapj());
		}
		return val;
	}

	protected override CssPropertyBase<spr4187> __n5feceb66ffc86f38d952786c()
	{
		return new NavIndexProperty();
	}

	[SpecialName]
	internal static NavIndexProperty Default()
	{
		return new NavIndexProperty(new spr4187(CssTerm.wjm(), spr1715.ahhk()));
	}
}
internal class LetterSpacingProperty : CssPropertyBase<spr1478>
{
	internal LetterSpacingProperty(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.LetterSpacing, A_0, A_1)
	{
	}

	internal LetterSpacingProperty(spr1478 A_0)
		: base(PropertyType.LetterSpacing, A_0)
	{
	}

	private LetterSpacingProperty()
	{
	}

	protected override CssPropertyBase<spr1478> __n5feceb66ffc86f38d952786c()
	{
		return new LetterSpacingProperty();
	}

	[SpecialName]
	public static LetterSpacingProperty Default()
	{
		return new LetterSpacingProperty(spr1478.upc());
	}
}
#endif
#if LANVODEX_024_PECHKIN_IMAGEORIENTATIONPROPERTY_COPY
internal class ImageOrientationProperty : CssPropertyBase<spr538>
{
	internal ImageOrientationProperty(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.ImageOrientation, A_0, A_1)
	{
	}

	internal ImageOrientationProperty(spr538 A_0)
		: base(PropertyType.ImageOrientation, A_0)
	{
	}

	private ImageOrientationProperty()
	{
	}

	internal override spr538 __n5feceb66ffc86f38d952786c(IList<CssTerm> A_0)
	{
		spr2652 val = new spr2652(imv(), A_0);
		val.aapl();
		return new spr538(val.aapj());
	}

	protected override CssPropertyBase<spr538> __n5feceb66ffc86f38d952786c()
	{
		return new ImageOrientationProperty();
	}

	[SpecialName]
	public static ImageOrientationProperty Default()
	{
		return new ImageOrientationProperty(spr538.yga());
	}
}
#endif
// Out: second copy of SplitSql.cs CueBeforeProperty (see above).
#if LANVODEX_024_PECHKIN_PROPERTY_COPIES
internal class CueBeforeProperty : CssPropertyBase<spr3317>
{
	internal CueBeforeProperty(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.CueBefore, A_0, A_1)
	{
	}

	private CueBeforeProperty()
	{
	}

	internal CueBeforeProperty(spr3317 A_0)
		: base(PropertyType.CueBefore, A_0)
	{
	}

	internal override spr3317 __n5feceb66ffc86f38d952786c(IList<CssTerm> A_0)
	{
		spr2652 val = new spr2652(imv(), A_0);
		// Only the first term is inspected.
		CssTerm val2 = val.aapj();
		if (val2.wjk() == TokenType.KeywordNone)
		{
			// "none" returns the same value as the default.
			return spr3317.swb();
		}
		if (val2.wjk() != TokenType.Url)
		{
			// A non-URL token is reported against the whole property term, not the offending
			// value.
			throw new CssParseException(imv());
		}
		if (new spr4445().__n5feceb66ffc86f38d952786c(val2, out string url))
		{
			return new spr3317(val2, url);
		}
		// A URL token whose address cannot be read is reported against that token.
		throw new CssParseException(val2);
	}

	protected override CssPropertyBase<spr3317> __n5feceb66ffc86f38d952786c()
	{
		return new CueBeforeProperty();
	}

	[SpecialName]
	public static CueBeforeProperty Default()
	{
		return new CueBeforeProperty(spr3317.swb());
	}
}
#endif
#if LANVODEX_024_PECHKIN_VOLUME_BACKGROUND_COPIES
internal class BackgroundProperty2 : MultiValueProperty
{
	internal BackgroundProperty2(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.Background, A_0, A_1)
	{
	}

	private BackgroundProperty2()
	{
	}

	/// <summary>
	/// Walks the shorthand's terms left to right and turns each into one longhand item; the loop's
	/// own increment moves past the current term, and each inner increment also skips a term
	/// already consumed.
	/// </summary>
	protected override AnimationItemList __n5feceb66ffc86f38d952786c(IList<CssTerm> A_0, AnimationItemList A_1)
	{
		int num3 = 0;
		while (num3 < A_0.Count)
		{
			CssTerm val = A_0[num3];
			switch (val.wjk())
			{
			case TokenType.Ident:
			case TokenType.Hexcolor:
				A_1.Add(new spr738(imv(), new CssTerm[] { val }));
				// When the helper accepts the following term, the color item just added is flagged
				// and that term is skipped, so it is never parsed as a value of its own.
				if (spr1482.qvs(A_0, num3 + 1))
				{
					A_1.__n5feceb66ffc86f38d952786c(PropertyType.BackgroundColor).__n5feceb66ffc86f38d952786c(true);
					num3++;
				}
				break;
			case TokenType.Number:
			case TokenType.ValueEms:
			case TokenType.ValueExs:
			case TokenType.ValuePx:
			case TokenType.ValueCm:
			case TokenType.ValueMm:
			case TokenType.ValueIn:
			case TokenType.ValuePt:
			case TokenType.ValuePc:
			case TokenType.ValuePercent:
			case TokenType.KeywordLeft:
			case TokenType.KeywordCenter:
			case TokenType.KeywordRight:
			case TokenType.KeywordTop:
			case TokenType.KeywordBottom:
				// A position token that is the last term stands alone.
				if (num3 >= A_0.Count - 1)
				{
					A_1.Add(new spr2065(imv(), new CssTerm[] { val }));
					break;
				}
				CssTerm next = A_0[num3 + 1];
				// Two position tokens in a row form one position item, as in "left top" or "10px
				// 20%". A third position token then starts a new item.
				switch (next.wjk())
				{
				case TokenType.Number:
				case TokenType.ValueEms:
				case TokenType.ValueExs:
				case TokenType.ValuePx:
				case TokenType.ValueCm:
				case TokenType.ValueMm:
				case TokenType.ValueIn:
				case TokenType.ValuePt:
				case TokenType.ValuePc:
				case TokenType.ValuePercent:
				case TokenType.KeywordLeft:
				case TokenType.KeywordCenter:
				case TokenType.KeywordRight:
				case TokenType.KeywordTop:
				case TokenType.KeywordBottom:
					A_1.Add(new spr2065(imv(), new CssTerm[] { val, next }));
					num3++;
					break;
				// A position token followed by a non-position token stays single, and the next
				// token is parsed on the next pass.
				default:
					A_1.Add(new spr2065(imv(), new CssTerm[] { val }));
					break;
				}
				if (spr1482.qvs(A_0, num3 + 1))
				{
					A_1.__n5feceb66ffc86f38d952786c(PropertyType.BackgroundPosition).__n5feceb66ffc86f38d952786c(true);
					num3++;
				}
				break;
			case TokenType.Url:
			case TokenType.KeywordNone:
				A_1.Add(new spr2725(imv(), new CssTerm[] { val }));
				if (spr1482.qvs(A_0, num3 + 1))
				{
					A_1.__n5feceb66ffc86f38d952786c(PropertyType.BackgroundImage).__n5feceb66ffc86f38d952786c(true);
					num3++;
				}
				break;
			case TokenType.KeywordRepeat:
			case TokenType.KeywordRepeatX:
			case TokenType.KeywordRepeatY:
			case TokenType.KeywordNoRepeat:
				A_1.Add(new spr676(imv(), new CssTerm[] { val }));
				if (spr1482.qvs(A_0, num3 + 1))
				{
					A_1.__n5feceb66ffc86f38d952786c(PropertyType.BackgroundRepeat).__n5feceb66ffc86f38d952786c(true);
					num3++;
				}
				break;
			case TokenType.KeywordScroll:
			case TokenType.KeywordFixed:
				A_1.Add(new BackgroundAttachmentProperty(imv(), new CssTerm[] { val }));
				if (spr1482.qvs(A_0, num3 + 1))
				{
					A_1.__n5feceb66ffc86f38d952786c(PropertyType.BackgroundAttachment).__n5feceb66ffc86f38d952786c(true);
					num3++;
				}
				break;
			// Any token type not listed makes the whole shorthand invalid.
			default:
				throw new CssParseException(val);
			}
			num3++;
		}
		// A term list that produces no items is rejected rather than returned empty.
		if (A_1.__n6b86b273ff34fce19d6b804e() != 0)
		{
			return A_1;
		}
		throw new CssParseException(imv());
	}

	protected override AnimationItemList CreateDefaultTerms()
	{
		// Defaults cover all five longhands, in the order attachment, color, image, repeat,
		// position.
		AnimationItemList val = new AnimationItemList();
		val.Add(BackgroundAttachmentProperty.CreateScrollDefault());
		val.Add(spr738.aofa());
		val.Add(spr2725.aanx());
		val.Add(spr676.aklp());
		val.Add(spr2065.abwg());
		return val;
	}

	protected override CssPropertyBase<AnimationValue> __n5feceb66ffc86f38d952786c()
	{
		return new BackgroundProperty2();
	}
}
internal class AnimationDurationItem : CssPropertyBase<spr769>
{
	internal AnimationDurationItem(CssTerm A_0, IList<CssTerm> A_1)
		: base(PropertyType.AnimationDuration, A_0, A_1)
	{
	}

	private AnimationDurationItem()
	{
	}

	internal AnimationDurationItem(spr769 A_0)
		: base(PropertyType.AnimationDuration, A_0)
	{
	}

	internal override spr769 __n5feceb66ffc86f38d952786c(IList<CssTerm> A_0)
	{
		// Only the first term is used; any further terms are ignored.
		return new spr769(A_0[0]);
	}

	protected override CssPropertyBase<spr769> __n5feceb66ffc86f38d952786c()
	{
		return new AnimationDurationItem();
	}

	[SpecialName]
	public static AnimationDurationItem Default()
	{
		return new AnimationDurationItem(spr769.qwb());
	}
}
#endif
internal partial class CompositeValue : spr2070, IEnumerable<spr2070>
{
	public void Add(spr2070 A_0)
	{
		// Each child is stored with its position, equal to the count before adding, so indexes run
		// 0, 1, 2 in insertion order.
		items.Add(new spr220(A_0, items.Count));
	}

	[SpecialName]
	public int ChildCount()
	{
		return items.Count;
	}

	[SpecialName]
	public override string ToString()
	{
		// Children are joined with no separator; children "a" and "b" give "ab", and no children
		// give an empty string.
		StringBuilder val = new StringBuilder();
		foreach (spr2070 current in items)
		{
			val.Append(current.ToString());
		}
		return val.ToString();
	}

	[SpecialName]
	public override SourceType Kind()
	{
		return SourceType.Custom;
	}

	public IEnumerator<spr2070> GetEnumerator()
	{
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
