/*
 * Stores a shape's formatting attributes as boxed values in an integer-keyed dictionary inherited
 * from AttrCollection, and gives a fixed default for every key it recognises. The typed accessors
 * pass a key to the inherited ebh and cast what comes back, so each default in GetDefValue must be
 * boxed as the exact type its accessor unboxes to. Keys 4106 to 4109 are tied to the Borders
 * composite under key 5500: GetDefValue returns its sides, GetFullKey forwards to its key mapping,
 * and Clone copies those four entries through adfu. A shared static instance lets GetDefault read
 * values without a caller-owned object.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;
using Shape = WelriTec.Fields.Shape;

/// <summary>
/// Declares no instance fields of its own, so all per-shape state lives in the inherited
/// PropertiesHash dictionary (m_propertiesHash).
/// </summary>
internal class ShapeAttributes : AttrCollection
{
    #region Fields
    /// <summary>
    /// These constants take no part in the keyed lookup, because GetDefValue returns its own
    /// literals. Editing a constant here therefore doesn't change what an unset key yields.
    /// </summary>
    internal const bool IsHidden = false;
    internal const bool IsLocked = false;
    internal const bool AllowInCell = true;
    internal const bool IsDecorative = false;
    internal const bool IsAnchorLocked = true;
    internal const int MinLeft = 0;
    internal const int MinTop = 0;
    internal const int MinRight = 0;
    internal const int MinBottom = 0;
    internal const double DefaultMargin = 36;
    internal const int ZOrder = 0;
    internal const string AlternateText = "";
    /// <summary>
    /// These four match GetDefValue for keys 911, 912, 913 and 914, and DefaultWrappingStyle
    /// matches key 4097. Keep both places in step when changing either.
    /// </summary>
    internal const ShapeHorizontalAlignment DefaultHorizontalAlign = ShapeHorizontalAlignment.None;
    internal const ShapeVerticalAlignment DefaultVerticalAlign = ShapeVerticalAlignment.None;
    internal const RelativeHorizontalPosition DefaultHorizontalAnchor = RelativeHorizontalPosition.Column;
    internal const RelativeVerticalPosition DefaultVerticalAnchor = RelativeVerticalPosition.Paragraph;
    internal const TextWrappingStyle DefaultWrappingStyle = TextWrappingStyle.InFrontOfText;
    internal const double OffsetLeft = 0;
    internal const double OffsetTop = 0;
    internal const double OffsetRight = 0;
    internal const double OffsetBottom = 0;
    internal const double CropLeft = 0;
    internal const double CropTop = 0;
    internal const float CropRight = 0;
    internal const float CropBottom = 0;
    internal const float ScaleX = 0;
    internal const float ScaleY = 0;

    /// <summary>
    /// Created once when the type is initialised and used by GetDefault. It serves every caller, so
    /// anything stored into it would be seen by all of them.
    /// </summary>
    static readonly ShapeAttributes defaultAttributes = new ShapeAttributes();
    #endregion

    #region Methods
    /// <summary>
    /// Drops the stored value for key if one is present. An absent key leaves the collection
    /// unchanged and raises nothing.
    /// </summary>
    internal override void Remove(int key)
    {
        if (PropertiesHash.ContainsKey(key))
            PropertiesHash.Remove(key);
    }

    /// <summary>
    /// Returns a new ShapeAttributes with a fresh dictionary, so adding or removing keys on either
    /// collection later doesn't affect the other.
    /// </summary>
    internal override AttrCollection Clone()
    {
        ShapeAttributes attr = new ShapeAttributes();
        // The copy constructor duplicates only the key/value pairs. Reference-type values, such as
        // the BorderDescriptor objects, are the same references as in the source until they are
        // replaced below.
        attr.m_propertiesHash = new Dictionary<int, object>(PropertiesHash);

        // Each border entry that is present is overwritten with what adfu returns for the source
        // descriptor, in place of the copied reference. The value under these keys must be a
        // BorderDescriptor; otherwise the 'as' cast yields null and the adfu call throws
        // NullReferenceException.
        if (PropertiesHash.ContainsKey(4106))
            attr.PropertiesHash[4106] = (PropertiesHash[4106] as BorderDescriptor).adfu();
        if (PropertiesHash.ContainsKey(4107))
            attr.PropertiesHash[4107] = (PropertiesHash[4107] as BorderDescriptor).adfu();
        if (PropertiesHash.ContainsKey(4108))
            attr.PropertiesHash[4108] = (PropertiesHash[4108] as BorderDescriptor).adfu();
        if (PropertiesHash.ContainsKey(4109))
            attr.PropertiesHash[4109] = (PropertiesHash[4109] as BorderDescriptor).adfu();

        // Keys other than 4106 to 4109 keep the values copied by the dictionary constructor.
        return attr;
    }
    #endregion

    /// <summary>
    /// Supplies the default composite for key 5500 as a Borders object bound to this collection and
    /// the same key, and passes it to the base two-argument overload. Every other key is left to
    /// the base class.
    /// </summary>
    protected override FormatBase GetDefComposite(int key)
    {
        switch (key)
        {
            case 5500:
                return GetDefComposite(5500, new Borders(this, 5500));
        }

        return base.GetDefComposite(key);
    }

    /// <summary>
    /// Maps each border key onto a side index of the Borders composite and lets that composite
    /// compute the full key; for example, 4107 becomes Borders().GetFullKey(1). The pairing 4106→2,
    /// 4107→1, 4108→3, 4109→4 doesn't follow numeric order, so keep it as written. All other keys
    /// fall through to the base mapping.
    /// </summary>
    internal override int GetFullKey(int key)
    {
        switch (key)
        {
            case 4106: return Borders().GetFullKey(2);
            case 4108: return Borders().GetFullKey(3);
            case 4107: return Borders().GetFullKey(1);
            case 4109: return Borders().GetFullKey(4);
        }
        return base.GetFullKey(key);
    }

    /// <summary>
    /// Fallback table giving the value a key has when nothing is stored for it. Most entries are
    /// literals boxed as int, bool, string, enum or null. Some are computed on each call
    /// (UnitConverter results, Borders sides, new objects), so two lookups of those keys need not
    /// return the same instance.
    /// </summary>
    protected override object GetDefValue(int key)
    {
        switch (key)
        {
            // A boxed literal keeps the exact type it is written with: this 0 is an int, so it
            // must be unboxed as int and not as long or double.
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
            case 129: return UnitConverter.efw(7.2);
            case 130: return UnitConverter.efw(3.6);
            case 131: return UnitConverter.efw(7.2);
            case 132: return UnitConverter.efw(3.6);
            case 133: return TextBoxWrapMode.Square;
            case 134: return 0;
            case 135: return Shape.TextBoxAnchor.Top;
            case 136: return Shape.LayoutFlow.Horizontal;
            case 137: return Shape.TextRotation.Right;
            case 138: return 0;

            case 187: return true;
            case 188: return false;
            case 189: return false;
            case 190: return false;
            case 191: return false;
            case 192: return string.Empty;
            case 193: return string.Empty;
            case 194: return Shape.TextPathAlignment.Center;
            case 195: return UnitConverter.efd(36d);
            case 196: return UnitConverter.efd(1d);
            case 197: return ColumnCollection.b("", 15);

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
            case 263: return Color.Empty;
            case 264: return UnitConverter.efd(1d);
            case 265: return 0;
            case 266: return 0;

            case 316: return false;
            case 317: return false;
            case 318: return false;
            case 319: return false;
            // A null default can only be read back as a reference type or a nullable. An unboxing
            // cast such as (int) on it throws NullReferenceException.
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
            case 344: return Shape.ConnectionSiteType.None;
            case 378: return true;
            case 379: return true;
            case 380: return true;
            case 381: return false;
            case 382: return false;
            case 383: return true;
            case 384: return Shape.FillType.Solid;
            case 385: return Color.White;
            case 386: return UnitConverter.efd(1d);
            case 387: return Color.White;
            case 388: return UnitConverter.efd(1d);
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
            case 405: return Shape.FillDimensionType.Default;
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
            case 448: return Color.Black;
            case 449: return UnitConverter.efd(1d);
            case 450: return Color.White;
            case 452: return Shape.LineFillType.Solid;
            case 458: return Shape.FillDimensionType.Default;
            case 459: return 9525;
            case 461: return ShapeLineStyle.Single;
            case 462: return LineDashing.Solid;
            case 463: return null;
            case 464: return Shape.ArrowType.None;
            case 465: return Shape.ArrowType.None;
            case 466: return StrokeArrowWidth.Medium;
            case 467: return StrokeArrowLength.Medium;
            case 468: return StrokeArrowWidth.Medium;
            case 469: return StrokeArrowLength.Medium;
            case 470: return StrokeJoinStyle.Round;
            case 471: return StrokeEndCap.Flat;
            case 507: return false;
            case 508: return true;
            case 509: return true;
            case 510: return true;
            case 511: return false;
            case 512: return Shape.ShadowType.Offset;
            case 513: return Color.FromArgb(128, 128, 128);
            case 514: return Color.FromArgb(203, 203, 203);
            case 516: return UnitConverter.efd(1d);
            case 517: return 25400;
            case 518: return 25400;
            case 519: return 0;
            case 520: return 0;
            case 521: return UnitConverter.efd(1d);
            case 522: return 0;
            case 523: return 0;
            case 524: return UnitConverter.efd(1d);
            case 525: return 0;
            case 526: return 0;
            case 527: return 256;
            case 528: return 0;
            case 529: return 0;

            case 574: return false;
            case 575: return false;
            case 576: return Shape.PerspectiveType.Shape;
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
            case 646: return Shape.PlaneType.XY;
            case 647: return Color.Empty;
            case 648: return Color.Empty;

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
            case 713: return Shape.ThreeDRenderMode.FullRender;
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
            case 771: return Shape.ConnectorType.None;
            case 772: return Shape.BWMode.Automatic;
            case 773: return Shape.BWMode.Automatic;
            case 774: return Shape.BWMode.Automatic;
            case 777: return Shape.DiagramNodeLayout.Standard;
            case 778: return Shape.DiagramNodeKind.Node;

            case 824: return false;
            case 825: return false;
            case 826: return false;
            case 827: return false;
            case 828: return false;
            case 830: return false;
            case 832: return Shape.CalloutType.TwoSegment;
            case 833: return UnitConverter.efw(6d);
            case 834: return Shape.CalloutAngle.Any;
            case 835: return Shape.CalloutDropType.Specified;
            case 836: return UnitConverter.efw(9d);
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
            case 900: return UnitConverter.efw(9d);
            case 901: return 0;
            case 902: return UnitConverter.efw(9d);
            case 903: return 0;
            case 909: return string.Empty;
            case 910: return string.Empty;
            case 911: return ShapeHorizontalAlignment.None;
            case 912: return RelativeHorizontalPosition.Column;
            case 913: return ShapeVerticalAlignment.None;
            case 914: return RelativeVerticalPosition.Paragraph;
            case 915: return 1000;
            case 916: return ShapeHorizontalAlignment.Left;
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

            case 1280: return EditAs.Group;
            case 1281: return 0;
            case 1284: return null;
            case 1285: return UnitConverter.efd(1d);
            case 1286: return UnitConverter.efd(1d);
            case 1287: return 12;
            case 1288: return null;
            case 1289: return UnitConverter.efd(1d);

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
            // Keys 1984 to 1987 are boxed as float through the f suffix, so readers must unbox
            // them as float.
            case 1984: return 0f;
            case 1985: return 0f;
            case 1986: return 0f;
            case 1987: return 0f;
            case 1988: return RelativeWidth.Page;
            case 1989: return RelativeHeight.Page;

            case 4096: return WelriTec.Core.DataStreamParser.Escher.FlipOrientation.None;
            case 4097: return TextWrappingStyle.InFrontOfText;
            case 4098: return TextWrappingType.Both;
            case 4099: return false;
            case 4102: return null;
            case 4103: return string.Empty;
            case 4104: return string.Empty;
            // The border-side defaults are taken from the composite returned by Borders()
            // (ebh(5500)) rather than from literals. This ties these four keys to the same
            // composite that GetFullKey and Clone rely on.
            case 4106: return Borders().Top;
            case 4107: return Borders().Left;
            case 4108: return Borders().Bottom;
            case 4109: return Borders().Right;
            case 4110: return null;
            case 4111: return null;
            case 4112: return null;
            case 4113: return string.Empty;
            case 4114: return string.Empty;
            case 4115: return string.Empty;
            case 4116: return false;
            case 4117: return false;
            case 4118: return ShapeOleLinkType.Picture;
            case 4119: return 0;
            case 4120: return string.Empty;
            case 4121: return Shape.PresetTexture.Custom;
            case 4122: return Shape.PresetTexture.Custom;
            case 4123: return false;
            case 4124: return 0;
            case 4125: return 0;
            case 4126: return 0;
            case 4127: return 21600;
            case 4128: return 21600;
            // Written as 0d so the boxed value is a double. Thickness and Spacing unbox keys 4129
            // and 4130 with (double), which throws InvalidCastException on a boxed int 0.
            case 4129: return 0d;
            case 4130: return 0d;
            case 4131: return 0d;
            case 4132: return 0d;
            // Written as 0L because Size unboxes key 4154 as long; a plain 0 would box an int and
            // the cast would throw.
            case 4154: return 0L;
            case 4155: return ShapeType.NonPrimitive;
            // default(FillStretchRect) gives a zero-initialised value built afresh on each call.
            case 4156: return default(FillStretchRect);
            case 4157: return false;
            // A new PercentSize with 100 for both arguments is built on every call, so callers
            // never receive a shared instance from this table.
            case 4158: return new PercentSize(100f, 100f);
            default:
                break;
        }
        // Any key without a case above, including gaps such as 262 or 4100, reaches this line. It
        // throws NotImplementedException with a message formatted around the key, so a new
        // attribute key needs its own case in the switch.
        throw new NotImplementedException(string.Format(ColumnCollection.b("ÐÐÑØØÈÒÔÐÖÜØÐÒÖÜÑÜÎÚÛÑÏÈÔÈÔÊÙØÕØÈÛÕÑØÊÚÏÌÑÑÕÈÊÏÔÕØÜÈÖ", 15), key));
    }

    /// <summary>
    /// Each accessor reads its key through ebh and unboxes it with an explicit cast. The value for
    /// 944 must therefore be exactly a bool, or the cast throws InvalidCastException; the default
    /// is true.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool AllowOverlap()
    {
        return (bool)ebh(944);
    }

    /// <summary>
    /// Reads key 954, whose default is false.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool UseLayoutInCell()
    {
        return (bool)ebh(954);
    }

    /// <summary>
    /// Unboxes key 4154 as long, which is why its default is written 0L.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal long Size()
    {
        return (long)ebh(4154);
    }

    /// <summary>
    /// Key 4097 defaults to InFrontOfText, so a shape reports that style until another is stored.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal TextWrappingStyle WrappingStyle()
    {
        return (TextWrappingStyle)ebh(4097);
    }

    /// <summary>
    /// Reads key 4098, which defaults to TextWrappingType.Both.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal TextWrappingType WrappingType()
    {
        return (TextWrappingType)ebh(4098);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal HorizontalAlignment HorizontalAlign()
    {
        return (HorizontalAlignment)ebh(911);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal VerticalAlignment VerticalAlign()
    {
        return (VerticalAlignment)ebh(913);
    }

    /// <summary>
    /// HorizontalAnchor and VerticalAnchor read keys 912 and 914, which default to Column and
    /// Paragraph respectively.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal RelativeHorizontalPosition HorizontalAnchor()
    {
        return (RelativeHorizontalPosition)ebh(912);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal RelativeVerticalPosition VerticalAnchor()
    {
        return (RelativeVerticalPosition)ebh(914);
    }

    /// <summary>
    /// Thickness reads key 4129 and Spacing reads key 4130, and both default to 0.0.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal double Thickness()
    {
        return (double)ebh(4129);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal double Spacing()
    {
        return (double)ebh(4130);
    }

    /// <summary>
    /// True only when key 4097 holds Inline. With the default InFrontOfText this returns false.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsInline()
    {
        return this.WrappingStyle() == TextWrappingStyle.Inline;
    }

    /// <summary>
    /// Fetches the composite under key 5500 with an 'as' cast, so a value of another type yields
    /// null instead of throwing. GetFullKey and GetDefValue call members on the result directly, so
    /// they rely on it being a Borders.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal Borders Borders()
    {
        return ebh(5500) as Borders;
    }

    /// <summary>
    /// Reads key on the shared defaultAttributes instance, letting code that holds no
    /// ShapeAttributes get a value through the same ebh path that an instance accessor uses.
    /// </summary>
    internal static object GetDefault(int key)
    {
        return defaultAttributes.ebh(key);
    }
}
