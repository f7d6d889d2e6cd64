/*
 * Turns a stream of named effect entries into effect objects and hands them to a writer. The
 * writer overload reads a name and keeps going while the reader's ofd accepts it. For each entry
 * it sends any non-null effect from the single-reader overload to writer.ocm. That overload maps
 * the entry name through a static lookup table to one of eight private parse methods, each of
 * which builds its effect with okr() and reads attributes and children through okq(). Some parse
 * methods end by calling ofh and then reading a fill through the lazily created FillContext, while
 * ParseFill hands its children to EffectContext. All string-to-index tables live in LookupTables,
 * are built on first use and are then shared by every instance.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class DmlEffectParser : EffectParserBase, IEffectParser
{
	/// <summary>
	/// Created on demand by EffectContext(); within this class only ParseFill reads children
	/// through it.
	/// </summary>
	private EffectContext effectContext;

	/// <summary>
	/// Created on demand by FillContext(); ParseTint, ParseColorEffects, ParseShadows and
	/// ParseReflection read their trailing fill through it after calling ofh.
	/// </summary>
	private FillContext fillContext;

	/// <summary>
	/// Returns the cached fill context, building a FillContextImpl from okr() on the first call;
	/// passing null to SetFillContext makes the next call build a fresh one.
	/// </summary>
	[SpecialName]
	public FillContext FillContext()
	{
		if (fillContext == null)
		{
			fillContext = new FillContextImpl(okr());
		}
		return fillContext;
	}

	[SpecialName]
	public void SetFillContext(FillContext value)
	{
		fillContext = value;
	}

	/// <summary>
	/// Same lazy pattern as FillContext(): an EffectContextImpl is built from okr() only when no
	/// instance is cached, including after a null was set.
	/// </summary>
	[SpecialName]
	public EffectContext EffectContext()
	{
		if (effectContext == null)
		{
			effectContext = new EffectContextImpl(okr());
		}
		return effectContext;
	}

	[SpecialName]
	public void SetEffectContext(EffectContext value)
	{
		effectContext = value;
	}

	/// <summary>
	/// Everything this parser reads beyond the two contexts comes through members of the base
	/// class, which is built around the host.
	/// </summary>
	public DmlEffectParser(DmlParseHost host)
		: base(host)
	{
	}

	/// <summary>
	/// Reads the current name once and keeps parsing entries while reader.ofd accepts that name;
	/// entries that come back null are not written, so unknown names add nothing to the writer.
	/// </summary>
	public void __n5feceb66ffc86f38d952786c(IElementWriter writer, IStreamReader reader)
	{
		IEffect effect = null;
		string text = reader.oey();
		while (reader.ofd(text))
		{
			// Overwritten on every pass, so only the effect from the current entry reaches the
			// writer.
			effect = __n5feceb66ffc86f38d952786c(reader);
			if (effect != null)
			{
				writer.ocm(effect);
			}
		}
	}

	/// <summary>
	/// Returns the effect for the current entry, or null after calling oku() when the name is null
	/// or not in the table.
	/// </summary>
	public IEffect __n5feceb66ffc86f38d952786c(IStreamReader reader)
	{
		// Runs before the name is read, so every entry passes through oks whether or not its name
		// is recognised.
		oks(reader);
		string value = reader.oey();
		if (value != null)
		{
			// The table is filled once per process; each index from 0 to 7 picks one parse method
			// in the switch below.
			if (LookupTables.auxm == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
				dictionary.Add(PdfNamedAction.b("", 19), 0);
				dictionary.Add(PdfNamedAction.b("", 19), 1);
				dictionary.Add(PdfNamedAction.b("", 19), 2);
				dictionary.Add(PdfNamedAction.b("", 19), 3);
				dictionary.Add(PdfNamedAction.b("", 19), 4);
				dictionary.Add(PdfNamedAction.b("", 19), 5);
				dictionary.Add(PdfNamedAction.b("", 19), 6);
				dictionary.Add(PdfNamedAction.b("", 19), 7);
				LookupTables.auxm = dictionary;
			}
			// A name missing from the table skips the switch and reaches oku(), the same path a
			// null name takes.
			if (LookupTables.auxm.TryGetValue(value, out var index))
			{
				switch (index)
				{
				case 0:
					return ParseBlur();
				case 1:
					return ParseFill();
				case 2:
					return ParseTint();
				case 3:
					return ParseColorEffects();
				case 4:
					return ParseShadows();
				case 5:
					return ParseReflection();
				case 6:
					return ParseSoftEdges();
				case 7:
					return ParseAlpha();
				}
			}
		}
		oku();
		return null;
	}

	private BlurEffect ParseBlur()
	{
		BlurEffect effect = new BlurEffect(okr());
		// The number is read with 0.0 as default and truncated to int before AngleConverter.alko,
		// and the result is widened back to double; for example 2.7 becomes 2 before conversion,
		// and -2.7 becomes -2.
		effect.SetRadius((double)AngleConverter.alko((int)okq().oez(PdfNamedAction.b("", 19), 0.0)));
		// When the attribute is absent the blur stays enabled, since the default passed is true.
		effect.SetEnabled(okq().oez(PdfNamedAction.b("", 19), true));
		return effect;
	}

	private FillEffect ParseFill()
	{
		FillEffect effect = new FillEffect(okr());
		// The blend mode is read before any child; a missing or unmatched value becomes Overlay
		// through ParseBlendMode.
		effect.__n4523540f1504cd17100c4835(ParseBlendMode(okq().oez(PdfNamedAction.b("", 10), "")));
		// Each pass handles one child: names found in the table go to the effect context and the
		// result is added, and continue skips the oku() call reserved for everything else.
		while (okq().ofd(PdfNamedAction.b("", 10)))
		{
			string text = okq().oey();
			if (text != null)
			{
				if (LookupTables.auxn == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
					dictionary.Add(PdfNamedAction.b("", 10), 0);
					dictionary.Add(PdfNamedAction.b("", 10), 1);
					dictionary.Add(PdfNamedAction.b("", 10), 2);
					dictionary.Add(PdfNamedAction.b("", 10), 3);
					dictionary.Add(PdfNamedAction.b("", 10), 4);
					dictionary.Add(PdfNamedAction.b("", 10), 5);
					LookupTables.auxn = dictionary;
				}
				if (LookupTables.auxn.TryGetValue(text, out var value))
				{
					// All six indices share one branch, so the table only decides whether a child
					// is handed to the effect context or to oku().
					switch (value)
					{
					case 0:
					case 1:
					case 2:
					case 3:
					case 4:
					case 5:
						effect.__n4523540f1504cd17100c4835(EffectContext().__n5feceb66ffc86f38d952786c(okq()));
						continue;
					}
				}
			}
			// Reached only for a null name or a name outside the table.
			oku();
		}
		return effect;
	}

	private TintEffect ParseTint()
	{
		TintEffect effect = new TintEffect(okr());
		// Read with a default of 0.0; ofh is called next, and only after that is the fill read.
		effect.__n4523540f1504cd17100c4835(okq().oez(PdfNamedAction.b("", 9), 0.0));
		okq().ofh();
		effect.__n4523540f1504cd17100c4835(FillContext().__n5feceb66ffc86f38d952786c(okq()));
		return effect;
	}

	private IEffect ParseColorEffects()
	{
		ColorEffectList effect = new ColorEffectList(okr());
		// Loops while okq().ofi() is true; each matched name sets one value from ofc(), and a null
		// or unmatched name goes to okw() so the loop can move on.
		while (okq().ofi())
		{
			string text = okq().oey();
			if (text != null)
			{
				if (text == PdfNamedAction.b("", 15))
				{
					effect.__n4523540f1504cd17100c4835(okq().ofc());
				}
				else if (text == PdfNamedAction.b("", 15))
				{
					effect.addb(okq().ofc());
				}
				else if (text == PdfNamedAction.b("", 15))
				{
					// This branch wraps the ofc() result in a ColorValueNode instead of passing it
					// directly.
					effect.__n4523540f1504cd17100c4835(new ColorValueNode(okq().ofc()));
				}
				else
				{
					okw();
				}
				continue;
			}
			okw();
		}
		// After the loop, ofh is called and then the fill is read, the same closing order used by
		// ParseTint.
		okq().ofh();
		effect.__n4523540f1504cd17100c4835(FillContext().__n5feceb66ffc86f38d952786c(okq()));
		return effect;
	}

	private ShadowEffects ParseShadows()
	{
		// Nine names map to indices 0 to 8; indices 0 to 6 take an ofc() result, passed as is or
		// wrapped in ColorValueNode or ColorScaleNode, and send it to the setter chosen by the
		// case.
		ShadowEffects effect = new ShadowEffects(okr());
		while (okq().ofi())
		{
			string text = okq().oey();
			if (text != null)
			{
				if (LookupTables.auxo == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
					dictionary.Add(PdfNamedAction.b("", 0), 0);
					dictionary.Add(PdfNamedAction.b("", 0), 1);
					dictionary.Add(PdfNamedAction.b("", 0), 2);
					dictionary.Add(PdfNamedAction.b("", 0), 3);
					dictionary.Add(PdfNamedAction.b("", 0), 4);
					dictionary.Add(PdfNamedAction.b("", 0), 5);
					dictionary.Add(PdfNamedAction.b("", 0), 6);
					dictionary.Add(PdfNamedAction.b("", 0), 7);
					dictionary.Add(PdfNamedAction.b("", 0), 8);
					LookupTables.auxo = dictionary;
				}
				if (LookupTables.auxo.TryGetValue(text, out var value))
				{
					switch (value)
					{
					case 0:
						effect.__n4523540f1504cd17100c4835(okq().ofc());
						continue;
					case 1:
						effect.udf(okq().ofc());
						continue;
					case 2:
						effect.__n4523540f1504cd17100c4835(new ColorValueNode(okq().ofc()));
						continue;
					case 3:
						effect.__n4523540f1504cd17100c4835(new ColorScaleNode(okq().ofc()));
						continue;
					case 4:
						effect.udf(new ColorScaleNode(okq().ofc()));
						continue;
					case 5:
						effect.udf(new ColorValueNode(okq().ofc()));
						continue;
					case 6:
						effect.udh(new ColorValueNode(okq().ofc()));
						continue;
					case 7:
						// The alignment comes from the ofa() string; an absent or unknown value
						// gives TopLeft.
						effect.__n4523540f1504cd17100c4835(ParseRectangleAlignment(okq().ofa()));
						continue;
					case 8:
						effect.__n4523540f1504cd17100c4835(okq().__n535fa30d7e25dd8a49f15367());
						continue;
					}
				}
			}
			// Only null or unmatched names reach okw(), because every matched case ends with
			// continue.
			okw();
		}
		okq().ofh();
		effect.__n4523540f1504cd17100c4835(FillContext().__n5feceb66ffc86f38d952786c(okq()));
		return effect;
	}

	private ReflectionEffect ParseReflection()
	{
		// The three names are compared in order and the first equal one wins; anything else goes
		// to okw().
		ReflectionEffect effect = new ReflectionEffect(okr());
		while (okq().ofi())
		{
			string text = okq().oey();
			if (text != null)
			{
				if (text == PdfNamedAction.b("", 1))
				{
					effect.__n4523540f1504cd17100c4835(okq().ofc());
				}
				else if (text == PdfNamedAction.b("", 1))
				{
					effect.__n4523540f1504cd17100c4835(new ColorValueNode(okq().ofc()));
				}
				else if (text == PdfNamedAction.b("", 1))
				{
					// The preset comes from the ofa() string; a null or unknown value gives
					// TopLeftDropShadow.
					effect.__n4523540f1504cd17100c4835(ParsePresetShadow(okq().ofa()));
				}
				else
				{
					okw();
				}
				continue;
			}
			okw();
		}
		okq().ofh();
		effect.__n4523540f1504cd17100c4835(FillContext().__n5feceb66ffc86f38d952786c(okq()));
		return effect;
	}

	private IEffect ParseSoftEdges()
	{
		// Uses a fourteen-entry table in the same way as ParseShadows: each case reads one value,
		// optionally wraps it in ColorValueNode or ColorScaleNode, and hands it to the setter for
		// that case.
		SoftEdgeEffects effect = new SoftEdgeEffects(okr());
		while (okq().ofi())
		{
			string text = okq().oey();
			if (text != null)
			{
				if (LookupTables.auxp == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
					dictionary.Add(PdfNamedAction.b("", 16), 0);
					dictionary.Add(PdfNamedAction.b("", 16), 1);
					dictionary.Add(PdfNamedAction.b("", 16), 2);
					dictionary.Add(PdfNamedAction.b("", 16), 3);
					dictionary.Add(PdfNamedAction.b("", 16), 4);
					dictionary.Add(PdfNamedAction.b("", 16), 5);
					dictionary.Add(PdfNamedAction.b("", 16), 6);
					dictionary.Add(PdfNamedAction.b("", 16), 7);
					dictionary.Add(PdfNamedAction.b("", 16), 8);
					dictionary.Add(PdfNamedAction.b("", 16), 9);
					dictionary.Add(PdfNamedAction.b("", 16), 10);
					dictionary.Add(PdfNamedAction.b("", 16), 11);
					dictionary.Add(PdfNamedAction.b("", 16), 12);
					dictionary.Add(PdfNamedAction.b("", 16), 13);
					LookupTables.auxp = dictionary;
				}
				if (LookupTables.auxp.TryGetValue(text, out var value))
				{
					switch (value)
					{
					case 0:
						effect.__n4523540f1504cd17100c4835(okq().ofc());
						continue;
					case 1:
						effect.__n4523540f1504cd17100c4835(new ColorScaleNode(okq().ofc()));
						continue;
					case 2:
						effect.aoha(new ColorScaleNode(okq().ofc()));
						continue;
					case 3:
						effect.aogy(new ColorScaleNode(okq().ofc()));
						continue;
					case 4:
						effect.aohg(new ColorScaleNode(okq().ofc()));
						continue;
					case 5:
						effect.aogu(okq().ofc());
						continue;
					case 6:
						effect.aogu(new ColorValueNode(okq().ofc()));
						continue;
					case 7:
						effect.__n4523540f1504cd17100c4835(new ColorValueNode(okq().ofc()));
						continue;
					case 8:
						effect.aogu(new ColorScaleNode(okq().ofc()));
						continue;
					case 9:
						effect.__nf5ca38f748a1d6eaf726b8a4(new ColorScaleNode(okq().ofc()));
						continue;
					case 10:
						effect.aoha(new ColorValueNode(okq().ofc()));
						continue;
					case 11:
						effect.__nf5ca38f748a1d6eaf726b8a4(new ColorValueNode(okq().ofc()));
						continue;
					case 12:
						// The alignment falls back to TopLeft for an absent or unknown string, as
						// in ParseShadows.
						effect.__n4523540f1504cd17100c4835(ParseRectangleAlignment(okq().ofa()));
						continue;
					case 13:
						effect.__n4523540f1504cd17100c4835(okq().__n535fa30d7e25dd8a49f15367());
						continue;
					}
				}
			}
			okw();
		}
		// ofh is still called after the loop, but unlike ParseShadows and ParseReflection no fill
		// is read afterwards, so the result holds only the values set in the loop.
		okq().ofh();
		return effect;
	}

	private AlphaEffect ParseAlpha()
	{
		AlphaEffect effect = new AlphaEffect(okr());
		// A single number with default 0.0 is all this effect reads; no children are visited.
		effect.__n4523540f1504cd17100c4835(okq().oez(PdfNamedAction.b("", 10), 0.0));
		return effect;
	}

	/// <summary>
	/// Maps a string through a nine-entry table to an alignment; index 4, for example, yields
	/// Center.
	/// </summary>
	private static DmlRectangleAlignment ParseRectangleAlignment(string value)
	{
		if (LookupTables.auxq == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(9);
			dictionary.Add(PdfNamedAction.b("", 2), 0);
			dictionary.Add(PdfNamedAction.b("", 2), 1);
			dictionary.Add(PdfNamedAction.b("", 2), 2);
			dictionary.Add(PdfNamedAction.b("", 2), 3);
			dictionary.Add(PdfNamedAction.b("", 2), 4);
			dictionary.Add(PdfNamedAction.b("", 2), 5);
			dictionary.Add(PdfNamedAction.b("", 2), 6);
			dictionary.Add(PdfNamedAction.b("", 2), 7);
			dictionary.Add(PdfNamedAction.b("", 2), 8);
			LookupTables.auxq = dictionary;
		}
		// The null check comes first because Dictionary.TryGetValue throws ArgumentNullException
		// on a null key.
		if (value != null && LookupTables.auxq.TryGetValue(value, out var index))
		{
			switch (index)
			{
			case 0:
				return DmlRectangleAlignment.TopLeft;
			case 1:
				return DmlRectangleAlignment.Top;
			case 2:
				return DmlRectangleAlignment.TopRight;
			case 3:
				return DmlRectangleAlignment.Left;
			case 4:
				return DmlRectangleAlignment.Center;
			case 5:
				return DmlRectangleAlignment.Right;
			case 6:
				return DmlRectangleAlignment.BottomLeft;
			case 7:
				return DmlRectangleAlignment.Bottom;
			case 8:
				return DmlRectangleAlignment.BottomRight;
			}
		}
		// Null or unmatched input falls back to TopLeft, the same value index 0 gives, so callers
		// cannot tell a missing value from an explicit one.
		return DmlRectangleAlignment.TopLeft;
	}

	/// <summary>
	/// Maps a string through a twenty-entry table to a preset; index 11, for example, yields
	/// TopRightDropShadow.
	/// </summary>
	private static DmlPresetShadow ParsePresetShadow(string value)
	{
		if (LookupTables.auxr == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(20);
			dictionary.Add(PdfNamedAction.b("", 18), 0);
			dictionary.Add(PdfNamedAction.b("", 18), 1);
			dictionary.Add(PdfNamedAction.b("", 18), 2);
			dictionary.Add(PdfNamedAction.b("", 18), 3);
			dictionary.Add(PdfNamedAction.b("", 18), 4);
			dictionary.Add(PdfNamedAction.b("", 18), 5);
			dictionary.Add(PdfNamedAction.b("", 18), 6);
			dictionary.Add(PdfNamedAction.b("", 18), 7);
			dictionary.Add(PdfNamedAction.b("", 18), 8);
			dictionary.Add(PdfNamedAction.b("", 18), 9);
			dictionary.Add(PdfNamedAction.b("", 18), 10);
			dictionary.Add(PdfNamedAction.b("", 18), 11);
			dictionary.Add(PdfNamedAction.b("", 18), 12);
			dictionary.Add(PdfNamedAction.b("", 18), 13);
			dictionary.Add(PdfNamedAction.b("", 18), 14);
			dictionary.Add(PdfNamedAction.b("", 18), 15);
			dictionary.Add(PdfNamedAction.b("", 18), 16);
			dictionary.Add(PdfNamedAction.b("", 18), 17);
			dictionary.Add(PdfNamedAction.b("", 18), 18);
			dictionary.Add(PdfNamedAction.b("", 18), 19);
			LookupTables.auxr = dictionary;
		}
		// As in ParseRectangleAlignment, null is filtered out before TryGetValue, which would
		// throw on a null key.
		if (value != null && LookupTables.auxr.TryGetValue(value, out var index))
		{
			switch (index)
			{
			case 0:
				return DmlPresetShadow.TopLeftDropShadow;
			case 1:
				return DmlPresetShadow.TopLeftLargeDropShadow;
			case 2:
				return DmlPresetShadow.BackLeftLongPerspectiveShadow;
			case 3:
				return DmlPresetShadow.BackRightLongPerspectiveShadow;
			case 4:
				return DmlPresetShadow.TopLeftDoubleDropShadow;
			case 5:
				return DmlPresetShadow.BottomRightSmallDropShadow;
			case 6:
				return DmlPresetShadow.FrontLeftLongPerspectiveShadow;
			case 7:
				return DmlPresetShadow.FrontRightLongPerspectiveShadow;
			case 8:
				return DmlPresetShadow.OuterBoxShadow3D;
			case 9:
				return DmlPresetShadow.InnerBoxShadow3D;
			case 10:
				return DmlPresetShadow.BackCenterPerspectiveShadow;
			case 11:
				return DmlPresetShadow.TopRightDropShadow;
			case 12:
				return DmlPresetShadow.FrontBottomShadow;
			case 13:
				return DmlPresetShadow.BackLeftPerspectiveShadow;
			case 14:
				return DmlPresetShadow.BackRightPerspectiveShadow;
			case 15:
				return DmlPresetShadow.BottomLeftDropShadow;
			case 16:
				return DmlPresetShadow.BottomRightDropShadow;
			case 17:
				return DmlPresetShadow.FrontLeftPerspectiveShadow;
			case 18:
				return DmlPresetShadow.FrontRightPerspectiveShadow;
			case 19:
				return DmlPresetShadow.TopLeftSmallDropShadow;
			}
		}
		// Null or unmatched input gives TopLeftDropShadow, the same value index 0 gives.
		return DmlPresetShadow.TopLeftDropShadow;
	}

	/// <summary>
	/// Comparisons run in order and the first equal string wins; with null input or no match the
	/// result is Overlay, which is also one of the matched results.
	/// </summary>
	private static DmlEffectBlendMode ParseBlendMode(string value)
	{
		if (value != null)
		{
			if (value == PdfNamedAction.b("", 13))
			{
				return DmlEffectBlendMode.Darken;
			}
			if (value == PdfNamedAction.b("", 13))
			{
				return DmlEffectBlendMode.Lighten;
			}
			if (value == PdfNamedAction.b("", 13))
			{
				return DmlEffectBlendMode.Multiply;
			}
			if (value == PdfNamedAction.b("", 13))
			{
				return DmlEffectBlendMode.Overlay;
			}
			if (value == PdfNamedAction.b("", 13))
			{
				return DmlEffectBlendMode.Screen;
			}
		}
		return DmlEffectBlendMode.Overlay;
	}
}
