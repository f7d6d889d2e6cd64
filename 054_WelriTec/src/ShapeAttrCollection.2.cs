/*
 * Holds shape formatting attributes under integer keys and gives a built-in default for every key
 * listed in GetDefValue, throwing for any other key. Typed properties read a key through the
 * inherited bow and cast the boxed result, so a default must be boxed as the exact type its
 * property unboxes. Keys 4106–4109 are tied to the composite Borders object kept under key 5500:
 * GetFullKey sends them into it, GetDefValue returns its sides, and Clone replaces their values in
 * the copy with klk results. A static instance made once in the static constructor serves
 * GetDefault.
 */
using System.Collections.Generic;

internal class ShapeAttrCollection : WelriTec.Formatting.AttrCollection {
	internal const bool DefaultFlag1 = false;
	internal const bool DefaultFlag2 = false;
	internal const bool DefaultFlag3 = true;
	internal const bool DefaultFlag4 = false;
	internal const bool DefaultFlag5 = true;
	internal const int DefaultInt1 = 0;
	internal const int DefaultInt2 = 0;
	internal const int DefaultInt3 = 0;
	internal const int DefaultInt4 = 0;
	internal const double DefaultLength = 36;
	internal const int DefaultInt5 = 0;
	internal const string DefaultText = "";
	/// <summary>
	/// These alignment, origin and wrapping constants hold the same values GetDefValue returns for
	/// keys 911, 912, 913, 914 and 4097.
	/// </summary>
	internal const WelriTec.ShapeHorizontalAlignment DefaultHorizontalAlignment = WelriTec.ShapeHorizontalAlignment.None;
	internal const WelriTec.ShapeVerticalAlignment DefaultVerticalAlignment = WelriTec.ShapeVerticalAlignment.None;
	internal const WelriTec.RelativeHorizontalPosition DefaultRelativeHorizontalPosition = WelriTec.RelativeHorizontalPosition.Column;
	internal const WelriTec.RelativeVerticalPosition DefaultRelativeVerticalPosition = WelriTec.RelativeVerticalPosition.Paragraph;
	internal const WelriTec.Documents.TextWrappingStyle DefaultTextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
	internal const double DefaultDouble1 = 0;
	internal const double DefaultDouble2 = 0;
	internal const double DefaultDouble3 = 0;
	internal const double DefaultDouble4 = 0;
	internal const double DefaultDouble5 = 0;
	internal const double DefaultDouble6 = 0;
	internal const float DefaultFloat1 = 0;
	internal const float DefaultFloat2 = 0;
	internal const float DefaultFloat3 = 0;
	internal const float DefaultFloat4 = 0;
	/// <summary>
	/// Shared instance made with the parameterless constructor in the static constructor;
	/// GetDefault reads defaults through it, so callers need no collection of their own.
	/// </summary>
	private static readonly ShapeAttrCollection s_defaults;

	/// <summary>
	/// Deletes this collection's own entry for key, and does nothing when the key is absent. The
	/// ContainsKey guard only skips the call, because Dictionary.Remove on a missing key just
	/// returns false.
	/// </summary>
	internal override void Remove(int key) {
		if (PropertiesHash.ContainsKey(key)) {
			PropertiesHash.Remove(key);
		}
	}

	internal override WelriTec.Formatting.AttrCollection Clone() {
		// The copy starts empty here and gets its own dictionary on the next line. That must
		// happen before the copy's PropertiesHash is written below, so those writes go into the
		// new dictionary and not into one shared with this instance.
		ShapeAttrCollection copy = new ShapeAttrCollection();
		// The Dictionary copy constructor copies keys and value references. Values other than the
		// four border keys below are therefore the same objects in both collections.
		copy.m_propertiesHash = new Dictionary<int, object>(PropertiesHash);
		// Any value stored under 4106–4109 must be an aas. Otherwise "as" yields null and the klk
		// call throws a NullReferenceException. Keys that are not present are left out of the copy
		// as well.
		if (PropertiesHash.ContainsKey(4107)) {
			copy.PropertiesHash[4107] = (PropertiesHash[4107] as aas).klk();
		}
		if (PropertiesHash.ContainsKey(4109)) {
			copy.PropertiesHash[4109] = (PropertiesHash[4109] as aas).klk();
		}
		if (PropertiesHash.ContainsKey(4106)) {
			copy.PropertiesHash[4106] = (PropertiesHash[4106] as aas).klk();
		}
		if (PropertiesHash.ContainsKey(4108)) {
			copy.PropertiesHash[4108] = (PropertiesHash[4108] as aas).klk();
		}
		return copy;
	}

	/// <summary>
	/// Key 944 defaults to true in GetDefValue, so this reads true until a value is set. The cast
	/// throws if a non-bool value was stored.
	/// </summary>
	internal bool Flag944 {
		get { return (bool)bow(944); }
	}

	/// <summary>
	/// Key 954 defaults to false.
	/// </summary>
	internal bool Flag954 {
		get { return (bool)bow(954); }
	}

	/// <summary>
	/// The default for 4154 is boxed as 0L. A boxed int there would make this unboxing cast throw
	/// InvalidCastException.
	/// </summary>
	internal long Value4154 {
		get { return (long)bow(4154); }
	}

	/// <summary>
	/// The default for 4097 is InFrontOfText, and the cast needs the stored value boxed as
	/// TextWrappingStyle.
	/// </summary>
	internal WelriTec.Documents.TextWrappingStyle TextWrappingStyle {
		get { return (WelriTec.Documents.TextWrappingStyle)bow(4097); }
	}

	/// <summary>
	/// The default for 4098 is TextWrappingType.Both.
	/// </summary>
	internal WelriTec.Documents.TextWrappingType TextWrappingType {
		get { return (WelriTec.Documents.TextWrappingType)bow(4098); }
	}

	/// <summary>
	/// Key 911's default is a ShapeHorizontalAlignment value, so this cast converts it to a
	/// different enum type.
	/// </summary>
	internal WelriTec.Documents.HorizontalAlignment HorizontalAlignment {
		get { return (WelriTec.Documents.HorizontalAlignment)bow(911); }
	}

	internal WelriTec.Documents.VerticalAlignment VerticalAlignment {
		get { return (WelriTec.Documents.VerticalAlignment)bow(913); }
	}

	/// <summary>
	/// Keys 912 and 914 default to Column and Paragraph, the same as the DefaultRelative constants.
	/// </summary>
	internal WelriTec.RelativeHorizontalPosition HorizontalOrigin {
		get { return (WelriTec.RelativeHorizontalPosition)bow(912); }
	}

	internal WelriTec.RelativeVerticalPosition VerticalOrigin {
		get { return (WelriTec.RelativeVerticalPosition)bow(914); }
	}

	/// <summary>
	/// Keys 4129 and 4130 default to 0d. They are boxed as double so this unboxing cast succeeds.
	/// </summary>
	internal double Value4129 {
		get { return (double)bow(4129); }
	}

	internal double Value4130 {
		get { return (double)bow(4130); }
	}

	/// <summary>
	/// False under the default wrapping style InFrontOfText; true only when 4097 resolves to
	/// Inline.
	/// </summary>
	internal bool IsInline {
		get { return (TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline); }
	}

	/// <summary>
	/// Reads the composite under 5500. "as" gives null, not an exception, if the value there is not
	/// a Borders.
	/// </summary>
	internal WelriTec.Documents.Borders Borders {
		get { return bow(5500) as WelriTec.Documents.Borders; }
	}

	/// <summary>
	/// Key 5500 is the only composite this class supplies. It builds a new Borders bound to this
	/// collection and key 5500, then hands it to the base two-argument overload; any other key goes
	/// to the base.
	/// </summary>
	protected override WelriTec.Formatting.FormatBase GetDefComposite(int key) {
		if (key == 5500) {
			return GetDefComposite(5500, new WelriTec.Documents.Borders(this, 5500));
		}
		return base.GetDefComposite(key);
	}

	/// <summary>
	/// Redirects the four border keys into the Borders composite: 4106 to index 2, 4107 to 1, 4108
	/// to 3 and 4109 to 4. This matches the GetDefValue pairs Top, Left, Bottom and Right. Other
	/// keys use the base mapping.
	/// </summary>
	internal override int GetFullKey(int key) {
		switch (key) {
		case 4106:
			return Borders.GetFullKey(2);
		case 4107:
			return Borders.GetFullKey(1);
		case 4108:
			return Borders.GetFullKey(3);
		case 4109:
			return Borders.GetFullKey(4);
		}
		return base.GetFullKey(key);
	}

	/// <summary>
	/// Returns the boxed default for one key. The boxed type has to match the cast its reader uses;
	/// for example, 915 yields 1000f, so it must be read as float, not double. A key with no case
	/// falls through to the exception at the end.
	/// </summary>
	protected override object GetDefValue(int key) {
		switch (key) {
		case 4: return 0;
		case 119: return false;
		case 120: return false;
		case 121: return false;
		case 122: return false;
		case 123: return false;
		case 124: return false;
		case 125: return false;
		case 126: return false;
		case 127: return false;
		case 128: return 0;
		// Defaults for 129–132, 833, 836, 900 and 902 come from sprᬲ.ᜈ with the literal shown.
		// Those for 195, 196, 264 and similar keys come from sprᬲ.ᜄ. These calls run on every
		// lookup of the key.
		case 129: return sprᬲ.ᜈ(7.2);
		case 130: return sprᬲ.ᜈ(3.6);
		case 131: return sprᬲ.ᜈ(7.2);
		case 132: return sprᬲ.ᜈ(3.6);
		case 133: return WelriTec.TextBoxWrapMode.Square;
		case 134: return 0;
		case 135: return WelriTec.Fields.Shape.TextBoxAnchor.Top;
		case 136: return WelriTec.Fields.Shape.LayoutFlow.Horizontal;
		case 137: return WelriTec.Fields.Shape.TextRotation.Right;
		case 138: return 0;
		case 187: return true;
		case 188: return false;
		case 189: return false;
		case 190: return false;
		case 191: return false;
		case 192: return string.Empty;
		case 193: return string.Empty;
		case 194: return WelriTec.Fields.Shape.TextPathAlignment.Center;
		case 195: return sprᬲ.ᜄ(36d);
		case 196: return sprᬲ.ᜄ(1d);
		case 197: return WelriTec.BookmarkStart.b("", 7);
		case 240: return false;
		case 241: return false;
		case 242: return false;
		case 243: return false;
		case 244: return false;
		case 245: return false;
		case 246: return false;
		case 247: return false;
		case 248: return false;
		case 249: return false;
		case 250: return false;
		case 251: return false;
		case 252: return false;
		case 253: return false;
		case 254: return false;
		case 255: return false;
		case 256: return 0;
		case 257: return 0;
		case 258: return 0;
		case 259: return 0;
		case 260: return 0;
		case 261: return 0;
		case 263: return System.Drawing.Color.Empty;
		case 264: return sprᬲ.ᜄ(1d);
		case 265: return 0;
		case 266: return 0;
		case 316: return false;
		case 317: return false;
		case 318: return false;
		case 319: return false;
		// Several keys, such as 325, 326, 337 and 407, default to null. Code that reads them must
		// accept a missing value.
		case 325: return null;
		case 326: return null;
		case 327: return 0;
		case 328: return 0;
		case 329: return 0;
		case 330: return 0;
		case 331: return 0;
		case 332: return 0;
		case 333: return 0;
		case 334: return 0;
		case 335: return 0;
		case 336: return 0;
		case 337: return null;
		case 338: return null;
		case 339: return 0;
		case 340: return 0;
		case 341: return null;
		case 342: return null;
		case 343: return null;
		case 344: return WelriTec.Fields.Shape.ConnectionSiteType.None;
		case 378: return true;
		case 379: return true;
		case 380: return true;
		case 381: return false;
		case 382: return false;
		case 383: return true;
		case 384: return WelriTec.Fields.Shape.FillType.Solid;
		case 385: return System.Drawing.Color.White;
		case 386: return sprᬲ.ᜄ(1d);
		case 387: return System.Drawing.Color.White;
		case 388: return sprᬲ.ᜄ(1d);
		case 391: return string.Empty;
		case 395: return 0;
		case 396: return 0;
		case 397: return 0;
		case 398: return 0;
		case 399: return 0;
		case 400: return 0;
		case 401: return 0;
		case 402: return 0;
		case 403: return 0;
		case 404: return 0;
		case 405: return WelriTec.Fields.Shape.FillDimensionType.Default;
		case 406: return 0;
		case 407: return null;
		case 408: return 0;
		case 409: return 0;
		case 410: return 0;
		case 411: return 0;
		case 441: return false;
		case 442: return false;
		case 443: return true;
		case 444: return true;
		case 445: return true;
		case 446: return false;
		case 447: return false;
		case 448: return System.Drawing.Color.Black;
		case 449: return sprᬲ.ᜄ(1d);
		case 450: return System.Drawing.Color.White;
		case 452: return WelriTec.Fields.Shape.LineFillType.Solid;
		case 458: return WelriTec.Fields.Shape.FillDimensionType.Default;
		case 459: return 9525;
		case 461: return WelriTec.Documents.ShapeLineStyle.Single;
		case 462: return WelriTec.LineDashing.Solid;
		case 463: return null;
		case 464: return WelriTec.Fields.Shape.ArrowType.None;
		case 465: return WelriTec.Fields.Shape.ArrowType.None;
		case 466: return WelriTec.StrokeArrowWidth.Medium;
		case 467: return WelriTec.StrokeArrowLength.Medium;
		case 468: return WelriTec.StrokeArrowWidth.Medium;
		case 469: return WelriTec.StrokeArrowLength.Medium;
		case 470: return WelriTec.StrokeJoinStyle.Round;
		case 471: return WelriTec.StrokeEndCap.Flat;
		case 507: return false;
		case 508: return true;
		case 509: return true;
		case 510: return true;
		case 511: return false;
		case 512: return WelriTec.Fields.Shape.ShadowType.Offset;
		case 513: return System.Drawing.Color.FromArgb(128, 128, 128);
		case 514: return System.Drawing.Color.FromArgb(203, 203, 203);
		case 516: return sprᬲ.ᜄ(1d);
		case 517: return 25400;
		case 518: return 25400;
		case 519: return 0;
		case 520: return 0;
		case 521: return sprᬲ.ᜄ(1d);
		case 522: return 0;
		case 523: return 0;
		case 524: return sprᬲ.ᜄ(1d);
		case 525: return 0;
		case 526: return 0;
		case 527: return 256;
		case 528: return 0;
		case 529: return 0;
		case 574: return false;
		case 575: return false;
		case 576: return WelriTec.Fields.Shape.PerspectiveType.Shape;
		case 577: return 0;
		case 578: return 0;
		case 579: return 65536;
		case 580: return 0;
		case 581: return 0;
		case 582: return 65536;
		case 583: return 0;
		case 584: return 0;
		case 585: return 256;
		case 586: return 32768;
		case 587: return 32768;
		case 639: return false;
		case 640: return 0;
		case 641: return 65536;
		case 642: return 5;
		case 643: return 12700;
		case 644: return 0;
		case 645: return 457200;
		case 646: return WelriTec.Fields.Shape.PlaneType.XY;
		case 647: return System.Drawing.Color.Empty;
		case 648: return System.Drawing.Color.Empty;
		case 700: return false;
		case 701: return false;
		case 702: return false;
		case 703: return true;
		case 704: return 0;
		case 705: return 0;
		case 706: return 100;
		case 707: return 0;
		case 708: return 0;
		case 709: return 0;
		case 710: return 0;
		case 711: return 0;
		case 712: return 0;
		case 713: return WelriTec.Fields.Shape.ThreeDRenderMode.FullRender;
		case 714: return 30000;
		case 715: return 1250000;
		case 716: return -1250000;
		case 717: return 9000000;
		case 718: return 32768;
		case 719: return -32768;
		case 720: return -8847360;
		case 721: return 50;
		case 722: return 20000;
		case 723: return 50000;
		case 724: return 0;
		case 725: return 10000;
		case 726: return 38000;
		case 727: return -50000;
		case 728: return 0;
		case 729: return 10000;
		case 730: return 38000;
		case 763: return true;
		case 764: return false;
		case 765: return true;
		case 766: return true;
		case 767: return false;
		case 771: return WelriTec.Fields.Shape.ConnectorType.None;
		case 772: return WelriTec.Fields.Shape.BWMode.Automatic;
		case 773: return WelriTec.Fields.Shape.BWMode.Automatic;
		case 774: return WelriTec.Fields.Shape.BWMode.Automatic;
		case 777: return WelriTec.Fields.Shape.DiagramNodeLayout.Standard;
		case 778: return WelriTec.Fields.Shape.DiagramNodeKind.Node;
		case 824: return false;
		case 825: return false;
		case 826: return false;
		case 827: return false;
		case 828: return false;
		case 830: return false;
		case 832: return WelriTec.Fields.Shape.CalloutType.TwoSegment;
		case 833: return sprᬲ.ᜈ(6d);
		case 834: return WelriTec.Fields.Shape.CalloutAngle.Any;
		case 835: return WelriTec.Fields.Shape.CalloutDropType.Specified;
		case 836: return sprᬲ.ᜈ(9d);
		case 837: return 0;
		case 889: return false;
		case 890: return false;
		case 891: return true;
		case 892: return false;
		case 893: return false;
		case 894: return false;
		case 895: return false;
		case 896: return "";
		case 897: return string.Empty;
		case 898: return string.Empty;
		case 899: return null;
		case 900: return sprᬲ.ᜈ(9d);
		case 901: return 0;
		case 902: return sprᬲ.ᜈ(9d);
		case 903: return 0;
		case 909: return string.Empty;
		case 910: return string.Empty;
		case 911: return WelriTec.ShapeHorizontalAlignment.None;
		case 912: return WelriTec.RelativeHorizontalPosition.Column;
		case 913: return WelriTec.ShapeVerticalAlignment.None;
		case 914: return WelriTec.RelativeVerticalPosition.Paragraph;
		case 915: return 1000f;
		case 916: return WelriTec.ShapeHorizontalAlignment.Left;
		case 919: return string.Empty;
		case 944: return true;
		case 945: return false;
		case 946: return false;
		case 947: return false;
		case 948: return false;
		case 950: return true;
		case 951: return false;
		case 952: return false;
		case 953: return false;
		case 954: return false;
		case 955: return false;
		case 956: return false;
		case 957: return false;
		case 958: return false;
		case 959: return true;
		case 1280: return WelriTec.EditAs.Group;
		case 1281: return 0;
		case 1284: return null;
		case 1285: return sprᬲ.ᜄ(1d);
		case 1286: return sprᬲ.ᜄ(1d);
		case 1287: return 12;
		case 1288: return null;
		case 1289: return sprᬲ.ᜄ(1d);
		case 1340: return false;
		case 1341: return false;
		case 1342: return false;
		case 1343: return false;
		case 1855: return false;
		case 1921: return null;
		case 1922: return null;
		case 1923: return null;
		case 1924: return null;
		case 1925: return null;
		case 1926: return null;
		case 1927: return null;
		case 1928: return null;
		case 1980: return true;
		case 1981: return false;
		case 1982: return false;
		case 1983: return false;
		case 1984: return 0f;
		case 1985: return 0f;
		case 1986: return 0f;
		case 1987: return 0f;
		case 1988: return WelriTec.RelativeWidth.Page;
		case 1989: return WelriTec.RelativeHeight.Page;
		case 4096: return WelriTec.Core.DataStreamParser.Escher.FlipOrientation.None;
		case 4097: return WelriTec.Documents.TextWrappingStyle.InFrontOfText;
		case 4098: return WelriTec.Documents.TextWrappingType.Both;
		case 4099: return false;
		case 4102: return null;
		case 4103: return string.Empty;
		case 4104: return string.Empty;
		// These four defaults read the Borders property, so looking up any of them also resolves
		// key 5500 through bow.
		case 4106: return Borders.Top;
		case 4107: return Borders.Left;
		case 4108: return Borders.Bottom;
		case 4109: return Borders.Right;
		case 4110: return null;
		case 4111: return null;
		case 4112: return null;
		case 4113: return string.Empty;
		case 4114: return string.Empty;
		case 4115: return string.Empty;
		case 4116: return false;
		case 4117: return false;
		case 4118: return WelriTec.Documents.ShapeOleLinkType.Picture;
		case 4119: return 0;
		case 4120: return string.Empty;
		case 4121: return WelriTec.Fields.Shape.PresetTexture.Custom;
		case 4122: return WelriTec.Fields.Shape.PresetTexture.Custom;
		case 4123: return false;
		case 4124: return 0;
		case 4125: return 0;
		case 4126: return 0;
		case 4127: return 21600;
		case 4128: return 21600;
		case 4129: return 0d;
		case 4130: return 0d;
		case 4131: return 0d;
		case 4132: return 0d;
		// Boxed as long to match the cast in Value4154.
		case 4154: return 0L;
		case 4155: return WelriTec.Documents.ShapeType.NonPrimitive;
		// default(sprἡ) is null if sprἡ is a reference type, or its zero-filled value if it is a
		// struct.
		case 4156: return default(sprἡ);
		case 4157: return false;
		// A fresh sprἹ is built on every lookup, so no two callers share this default object.
		case 4158: return new sprἹ(100f, 100f);
		}
		// Unknown keys throw instead of getting a fallback value. The message is formatted with
		// the key as its argument.
		throw new System.NotImplementedException(string.Format(WelriTec.BookmarkStart.b("", 7), key));
	}

	/// <summary>
	/// Looks up key through the shared s_defaults instance. The result is whatever bow gives for
	/// that instance.
	/// </summary>
	internal static object GetDefault(int key) {
		return s_defaults.bow(key);
	}

	/// <summary>
	/// The runtime runs this once, before s_defaults is first used, so GetDefault never sees it
	/// unset.
	/// </summary>
	static ShapeAttrCollection() {
		s_defaults = new ShapeAttrCollection();
	}
}
