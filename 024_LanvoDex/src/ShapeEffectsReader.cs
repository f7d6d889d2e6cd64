/*
 * Reads shape effect elements and turns each recognised element name into an effect object. The
 * public loop method walks the elements, calls ReadEffect for each, and passes every non-null
 * result to the writer. ReadEffect looks the current name up in a lazily built name-to-index table
 * kept in a static field of ActionNameTable, then calls one private reader per effect kind; a
 * missing or unknown name yields null after ohp(). Most loop-based readers end by handing the rest
 * of the element to the Colors converter, and ReadColorChoice hands child fills to Fills; both are
 * built from ohm() on first use unless assigned earlier.
 */
using System.Collections.Generic;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Annotations;
using LanvoDex.Annotations.Appearance;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Fonts;
using LanvoDex.Security;
using LanvoDex.Xfa;
using Spire.License;
using LanvoDex.Exporting.XPS.Schema;

// ReSharper disable once CheckNamespace
internal class ShapeEffectsReader : ActionParserBase, IFormatter {
	/// <summary>
	/// Backing field for Fills; stays null until the getter first runs or the setter assigns it.
	/// </summary>
	private BrushElement fills;
	/// <summary>
	/// Backing field for Colors; like fills, filled lazily by its getter.
	/// </summary>
	private IConverter colors;
	/// <summary>
	/// Only forwards the provider to the base class; the converters are not built here but on first
	/// property access.
	/// </summary>
	public ShapeEffectsReader(IComponentProvider provider) : base(provider) {
	}

	/// <summary>
	/// Reads effects until context.oby(elementName) returns false; a null result from ReadEffect is
	/// dropped, so the writer gets recognised effects only.
	/// </summary>
	public void __n5feceb66ffc86f38d952786c(ShapeWriter writer, ActionContext context) {
		// The name is taken once before the loop and the same value is passed to every oby call.
		string elementName = context.obt();
		while (context.oby(elementName))
		{
			IShapeEffect effect = ReadEffect(context);
			if (effect != null)
			{
				writer.nzg(effect);
			}
		}
	}

	/// <summary>
	/// Returns null in two cases, a null name and a name absent from the table, and calls ohp() in
	/// both before returning.
	/// </summary>
	public IShapeEffect ReadEffect(ActionContext context) {
		string text;
		int value;
		// ohn receives the context before any name is read; the private readers below take no
		// context parameter and read through ohl() instead.
		ohn(context);
		if ((text = context.obt()) == null)
		{
			ohp();
			return null;
		}
		// The table is built only while the static field is null, so every later call on any
		// instance reuses it.
		if (ActionNameTable.aune == null)
		{
			ActionNameTable.aune = new Dictionary<string, int>(8)
			{
				{ PdfNamedAction.b("#8", 4), 0 },
				{ PdfNamedAction.b("", 4), 1 },
				{ PdfNamedAction.b("", 4), 2 },
				{ PdfNamedAction.b("", 4), 3 },
				{ PdfNamedAction.b("", 4), 4 },
				{ PdfNamedAction.b("", 4), 5 },
				{ PdfNamedAction.b("", 4), 6 },
				{ PdfNamedAction.b("", 4), 7 }
			};
		}
		// The table holds indices 0 to 7, one per case below, so any name found here returns from
		// inside the switch.
		if (ActionNameTable.aune.TryGetValue(text, out value))
		{
			switch (value)
			{
			case 0:
				return ReadBlur();
			case 1:
				return ReadColorChoice();
			case 2:
				return ReadGradientFill();
			case 3:
				return ReadBlipFill();
			case 4:
				return ReadLineProperties();
			case 5:
				return ReadPictureFill();
			case 6:
				return ReadOuterShadow();
			case 7:
				return ReadOpacity();
			}
		}
		// Reached only when the name is not in the table.
		ohp();
		return null;
	}

	/// <summary>
	/// Builds the effect from ohm(), then reads two attributes with defaults: a numeric radius
	/// defaulting to 0.0 and an enabled flag defaulting to true.
	/// </summary>
	private BlurShapeEffect ReadBlur() {
		BlurShapeEffect blur = new BlurShapeEffect(ohm());
		// The double is cast to int before UnitConverter.alfk, so the fraction is dropped: 2.9
		// becomes 2 and -2.9 becomes -2.
		blur.SetRadius(UnitConverter.alfk((int)ohl().obu(PdfNamedAction.b("", 5), 0.0)));
		blur.SetEnabled(ohl().obu(PdfNamedAction.b("", 5), true));
		return blur;
	}

	/// <summary>
	/// Sets the blend mode first from an attribute, then loops over child elements; each child
	/// whose name is in the six-entry table is read by Fills, and any other child is passed to
	/// ohp().
	/// </summary>
	private ColorChoice ReadColorChoice() {
		string key;
		int value;
		ColorChoice choice = new ColorChoice(ohm());
		choice.__n4523540f1504cd17100c4835(ParseBlendMode(ohl().obu(PdfNamedAction.b("", 7), "")));
		while (ohl().oby(PdfNamedAction.b("", 7)))
		{
			// A null name does not end the loop; ohp() runs and the next pass of the loop begins.
			if ((key = ohl().obt()) == null)
			{
				ohp();
				continue;
			}
			if (ActionNameTable.aunf == null)
			{
				ActionNameTable.aunf = new Dictionary<string, int>(6)
				{
					{ PdfNamedAction.b("", 7), 0 },
					{ PdfNamedAction.b("", 7), 1 },
					{ PdfNamedAction.b("", 7), 2 },
					{ PdfNamedAction.b("", 7), 3 },
					{ PdfNamedAction.b("", 7), 4 },
					{ PdfNamedAction.b("", 7), 5 }
				};
			}
			if (!ActionNameTable.aunf.TryGetValue(key, out value))
			{
				ohp();
				continue;
			}
			// All six indices share one branch, so every recognised child goes through the same
			// Fills call and the same setter.
			switch (value)
			{
			case 0:
			case 1:
			case 2:
			case 3:
			case 4:
			case 5:
				choice.__n4523540f1504cd17100c4835(Fills.__n5feceb66ffc86f38d952786c(ohl()));
				break;
			default:
				ohp();
				break;
			}
		}
		return choice;
	}

	/// <summary>
	/// Reads one numeric attribute (default 0.0) before ocb(), and only after that hands the
	/// element to Colors; that order is kept by every reader here that uses Colors.
	/// </summary>
	private GradientFill ReadGradientFill() {
		GradientFill gradientFill = new GradientFill(ohm());
		gradientFill.__n4523540f1504cd17100c4835(ohl().obu(PdfNamedAction.b("", 10), 0.0));
		ohl().ocb();
		gradientFill.__n4523540f1504cd17100c4835(Colors.__n5feceb66ffc86f38d952786c(ohl()));
		return gradientFill;
	}

	/// <summary>
	/// Loops while occ() returns true; null or unmatched names go to ohr(), unlike ReadEffect and
	/// ReadColorChoice, which use ohp().
	/// </summary>
	private IShapeEffect ReadBlipFill() {
		string text;
		BlipFill blipFill = new BlipFill(ohm());
		while (ohl().occ())
		{
			if ((text = ohl().obt()) == null)
			{
				ohr();
			}
			else if (text == PdfNamedAction.b("C", 16))
			{
				blipFill.__n4523540f1504cd17100c4835(ohl().obx());
			}
			else if (text == PdfNamedAction.b("C", 16))
			{
				blipFill.acyb(ohl().obx());
			}
			else if (text == PdfNamedAction.b("", 16))
			{
				// The same obx() value as the raw branch, but wrapped in NumberValue so a
				// different setter overload receives it.
				blipFill.__n4523540f1504cd17100c4835(new NumberValue(ohl().obx()));
			}
			else
			{
				ohr();
			}
		}
		ohl().ocb();
		blipFill.__n4523540f1504cd17100c4835(Colors.__n5feceb66ffc86f38d952786c(ohl()));
		return blipFill;
	}

	/// <summary>
	/// Each recognised name picks a setter and a wrapper for the obx() value: raw, NumberValue or
	/// ScaledValue; index 7 is parsed as an alignment and index 8 uses a separate read. After the
	/// loop, ocb() runs and then Colors fills in the colour.
	/// </summary>
	private LineProperties ReadLineProperties() {
		string key;
		int value;
		LineProperties line = new LineProperties(ohm());
		while (ohl().occ())
		{
			if ((key = ohl().obt()) == null)
			{
				ohr();
				continue;
			}
			if (ActionNameTable.aung == null)
			{
				ActionNameTable.aung = new Dictionary<string, int>(9)
				{
					{
						PdfNamedAction.b("_", 16),
						0
					},
					{
						PdfNamedAction.b("_", 16),
						1
					},
					{
						PdfNamedAction.b("_", 16),
						2
					},
					{
						PdfNamedAction.b("_", 16),
						3
					},
					{
						PdfNamedAction.b("_", 16),
						4
					},
					{
						PdfNamedAction.b("_", 16),
						5
					},
					{
						PdfNamedAction.b("_", 16),
						6
					},
					{
						PdfNamedAction.b("_", 16),
						7
					},
					{
						PdfNamedAction.b("_", 16),
						8
					}
				};
			}
			if (!ActionNameTable.aung.TryGetValue(key, out value))
			{
				ohr();
				continue;
			}
			// For example, index 3 wraps the value in ScaledValue and calls the overloaded setter,
			// while index 4 uses the same wrapper but passes it to uac.
			switch (value)
			{
			case 0:
				line.__n4523540f1504cd17100c4835(ohl().obx());
				break;
			case 1:
				line.uac(ohl().obx());
				break;
			case 2:
				line.__n4523540f1504cd17100c4835(new NumberValue(ohl().obx()));
				break;
			case 3:
				line.__n4523540f1504cd17100c4835(new ScaledValue(ohl().obx()));
				break;
			case 4:
				line.uac(new ScaledValue(ohl().obx()));
				break;
			case 5:
				line.uac(new NumberValue(ohl().obx()));
				break;
			case 6:
				line.uae(new NumberValue(ohl().obx()));
				break;
			case 7:
				// A missing or unknown alignment name falls back to TopLeft inside ParseAlignment
				// rather than failing.
				line.__n4523540f1504cd17100c4835(ParseAlignment(ohl().obv()));
				break;
			case 8:
				line.__n4523540f1504cd17100c4835(ohl().__n535fa30d7e25dd8a49f15367());
				break;
			default:
				ohr();
				break;
			}
		}
		ohl().ocb();
		line.__n4523540f1504cd17100c4835(Colors.__n5feceb66ffc86f38d952786c(ohl()));
		return line;
	}

	/// <summary>
	/// Follows the same loop, ocb() and Colors order as ReadBlipFill; its third branch maps the
	/// obv() text through ParsePresetShadow.
	/// </summary>
	private PictureFill ReadPictureFill() {
		string text;
		PictureFill pictureFill = new PictureFill(ohm());
		while (ohl().occ())
		{
			if ((text = ohl().obt()) == null)
			{
				ohr();
			}
			else if (text == PdfNamedAction.b("", 9))
			{
				pictureFill.__n4523540f1504cd17100c4835(ohl().obx());
			}
			else if (text == PdfNamedAction.b("", 9))
			{
				pictureFill.__n4523540f1504cd17100c4835(new NumberValue(ohl().obx()));
			}
			else if (text == PdfNamedAction.b("", 9))
			{
				pictureFill.__n4523540f1504cd17100c4835(ParsePresetShadow(ohl().obv()));
			}
			else
			{
				ohr();
			}
		}
		ohl().ocb();
		pictureFill.__n4523540f1504cd17100c4835(Colors.__n5feceb66ffc86f38d952786c(ohl()));
		return pictureFill;
	}

	/// <summary>
	/// Maps fourteen names to setters, several of which receive the same obx() value under
	/// different wrappers, such as aobm with raw, NumberValue and ScaledValue.
	/// </summary>
	private IShapeEffect ReadOuterShadow() {
		string key;
		int value;
		OuterShadowEffect shadow = new OuterShadowEffect(ohm());
		while (ohl().occ())
		{
			if ((key = ohl().obt()) == null)
			{
				ohr();
				continue;
			}
			if (ActionNameTable.aunh == null)
			{
				ActionNameTable.aunh = new Dictionary<string, int>(14)
				{
					{ PdfNamedAction.b("", 7), 0 },
					{ PdfNamedAction.b("", 7), 1 },
					{ PdfNamedAction.b("", 7), 2 },
					{ PdfNamedAction.b("", 7), 3 },
					{ PdfNamedAction.b("", 7), 4 },
					{ PdfNamedAction.b("", 7), 5 },
					{ PdfNamedAction.b("", 7), 6 },
					{ PdfNamedAction.b("", 7), 7 },
					{ PdfNamedAction.b("", 7), 8 },
					{ PdfNamedAction.b("", 7), 9 },
					{ PdfNamedAction.b("", 7), 10 },
					{ PdfNamedAction.b("", 7), 11 },
					{ PdfNamedAction.b("", 7), 12 },
					{ PdfNamedAction.b("", 7), 13 }
				};
			}
			if (!ActionNameTable.aunh.TryGetValue(key, out value))
			{
				ohr();
				continue;
			}
			switch (value)
			{
			case 0:
				shadow.__n4523540f1504cd17100c4835(ohl().obx());
				break;
			case 1:
				shadow.__n4523540f1504cd17100c4835(new ScaledValue(ohl().obx()));
				break;
			case 2:
				shadow.aobs(new ScaledValue(ohl().obx()));
				break;
			case 3:
				shadow.aobq(new ScaledValue(ohl().obx()));
				break;
			case 4:
				shadow.aoby(new ScaledValue(ohl().obx()));
				break;
			case 5:
				shadow.aobm(ohl().obx());
				break;
			case 6:
				shadow.aobm(new NumberValue(ohl().obx()));
				break;
			case 7:
				shadow.__n4523540f1504cd17100c4835(new NumberValue(ohl().obx()));
				break;
			case 8:
				shadow.aobm(new ScaledValue(ohl().obx()));
				break;
			case 9:
				shadow.__nf5ca38f748a1d6eaf726b8a4(new ScaledValue(ohl().obx()));
				break;
			case 10:
				shadow.aobs(new NumberValue(ohl().obx()));
				break;
			case 11:
				shadow.__nf5ca38f748a1d6eaf726b8a4(new NumberValue(ohl().obx()));
				break;
			case 12:
				shadow.__n4523540f1504cd17100c4835(ParseAlignment(ohl().obv()));
				break;
			case 13:
				shadow.__n4523540f1504cd17100c4835(ohl().__n535fa30d7e25dd8a49f15367());
				break;
			default:
				ohr();
				break;
			}
		}
		// ocb() runs after the loop, but unlike the other loop readers no Colors read follows, so
		// the returned shadow gets no colour from this method.
		ohl().ocb();
		return shadow;
	}

	/// <summary>
	/// Reads a single numeric attribute with a default of 0.0; there is no loop, no ocb() and no
	/// Colors call.
	/// </summary>
	private OpacityEffect ReadOpacity() {
		OpacityEffect opacity = new OpacityEffect(ohm());
		opacity.__n4523540f1504cd17100c4835(ohl().obu(PdfNamedAction.b("", 19), 0.0));
		return opacity;
	}

	/// <summary>
	/// Null, an unknown name and an index outside 0 to 8 all return TopLeft, so the caller cannot
	/// tell them from an explicit TopLeft match at index 0.
	/// </summary>
	private static DmlRectangleAlignment ParseAlignment(string name) {
		int value;
		if (name == null)
		{
			return DmlRectangleAlignment.TopLeft;
		}
		// Static cache shared by all instances, built on the first non-null name.
		if (ActionNameTable.auni == null)
		{
			ActionNameTable.auni = new Dictionary<string, int>(9)
			{
				{
					PdfNamedAction.b("", 13),
					0
				},
				{
					PdfNamedAction.b("", 13),
					1
				},
				{
					PdfNamedAction.b("", 13),
					2
				},
				{
					PdfNamedAction.b("", 13),
					3
				},
				{
					PdfNamedAction.b("", 13),
					4
				},
				{
					PdfNamedAction.b("", 13),
					5
				},
				{
					PdfNamedAction.b("", 13),
					6
				},
				{
					PdfNamedAction.b("", 13),
					7
				},
				{
					PdfNamedAction.b("", 13),
					8
				}
			};
		}
		if (!ActionNameTable.auni.TryGetValue(name, out value))
		{
			return DmlRectangleAlignment.TopLeft;
		}
		switch (value)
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
		default:
			return DmlRectangleAlignment.TopLeft;
		}
	}

	/// <summary>
	/// Null, an unknown name and the default case all give TopLeftDropShadow, the same value as
	/// index 0.
	/// </summary>
	private static DmlPresetShadow ParsePresetShadow(string name) {
		int value;
		if (name == null)
		{
			return DmlPresetShadow.TopLeftDropShadow;
		}
		if (ActionNameTable.aunj == null)
		{
			ActionNameTable.aunj = new Dictionary<string, int>(20)
			{
				{
					PdfNamedAction.b("_=", 2),
					0
				},
				{
					PdfNamedAction.b("_=", 2),
					1
				},
				{
					PdfNamedAction.b("_=", 2),
					2
				},
				{
					PdfNamedAction.b("_=", 2),
					3
				},
				{
					PdfNamedAction.b("_=", 2),
					4
				},
				{
					PdfNamedAction.b("_=", 2),
					5
				},
				{
					PdfNamedAction.b("_=", 2),
					6
				},
				{
					PdfNamedAction.b("_=", 2),
					7
				},
				{
					PdfNamedAction.b("_=", 2),
					8
				},
				{
					PdfNamedAction.b("_=", 2),
					9
				},
				{
					PdfNamedAction.b("_=", 2),
					10
				},
				{
					PdfNamedAction.b("_=", 2),
					11
				},
				{
					PdfNamedAction.b("_=", 2),
					12
				},
				{
					PdfNamedAction.b("_=", 2),
					13
				},
				{
					PdfNamedAction.b("_=", 2),
					14
				},
				{
					PdfNamedAction.b("_=", 2),
					15
				},
				{
					PdfNamedAction.b("_=", 2),
					16
				},
				{
					PdfNamedAction.b("_=", 2),
					17
				},
				{
					PdfNamedAction.b("_=", 2),
					18
				},
				{
					PdfNamedAction.b("_=", 2),
					19
				}
			};
		}
		// An unmatched name returns here before the switch is reached.
		if (!ActionNameTable.aunj.TryGetValue(name, out value))
		{
			return DmlPresetShadow.TopLeftDropShadow;
		}
		switch (value)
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
		default:
			return DmlPresetShadow.TopLeftDropShadow;
		}
	}

	/// <summary>
	/// Uses a chain of string comparisons instead of a cached table; a null or unmatched name gives
	/// Overlay, which is also one of the explicit matches.
	/// </summary>
	private static DmlEffectBlendMode ParseBlendMode(string name) {
		if (name == null)
		{
			return DmlEffectBlendMode.Overlay;
		}
		if (name == PdfNamedAction.b("C=", 5))
		{
			return DmlEffectBlendMode.Darken;
		}
		if (name == PdfNamedAction.b("C=", 5))
		{
			return DmlEffectBlendMode.Lighten;
		}
		if (name == PdfNamedAction.b("C=", 5))
		{
			return DmlEffectBlendMode.Multiply;
		}
		if (name == PdfNamedAction.b("C=", 5))
		{
			return DmlEffectBlendMode.Overlay;
		}
		if (name == PdfNamedAction.b("", 5))
		{
			return DmlEffectBlendMode.Screen;
		}
		return DmlEffectBlendMode.Overlay;
	}

	/// <summary>
	/// The first get builds an ActionReader2 from ohm() and keeps it; a value set before that is
	/// used instead, and setting null makes the next get build a new default.
	/// </summary>
	public IConverter Colors {
		get {
			if (colors == null)
			{
				colors = new ActionReader2(ohm());
			}
			return colors;
		}
		set {
			colors = value;
		}
	}

	/// <summary>
	/// Works like Colors but builds a FillPainter; ReadColorChoice is the only reader here that
	/// uses it.
	/// </summary>
	public BrushElement Fills {
		get {
			if (fills == null)
			{
				fills = new FillPainter(ohm());
			}
			return fills;
		}
		set {
			fills = value;
		}
	}
}
