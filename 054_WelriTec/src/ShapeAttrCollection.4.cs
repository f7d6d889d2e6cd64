/*
 * Stores shape attributes as integer keys in the inherited PropertiesHash, and GetDefValue
 * supplies a default for each key it lists. The typed getters each read one key through bpm and
 * unbox or cast the result, so every default's runtime type has to match the getter's cast
 * exactly. Keys 4106 to 4109 are tied to the Borders composite at key 5500: GetFullKey and
 * GetDefValue both route those four keys through GetBorders, and Clone handles the same four keys
 * separately. A single static instance, built in the type initializer, answers GetDefaultAttr.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// Any key without a case in GetDefValue makes that method throw NotImplementedException, so a new
/// attribute key needs its default added to that switch.
/// </summary>
internal class ShapeAttrCollection : FormatBase
{
    /// <summary>
    /// Several of these constants repeat values that GetDefValue returns from its switch, so a
    /// change to one should be made in the other.
    /// </summary>
    internal const bool DefaultFlag1 = false;

    internal const bool DefaultFlag2 = false;

    internal const bool DefaultFlag3 = true;

    internal const bool DefaultFlag4 = false;

    internal const bool DefaultFlag5 = true;

    internal const int DefaultInt1 = 0;

    internal const int DefaultInt2 = 0;

    internal const int DefaultInt3 = 0;

    internal const int DefaultInt4 = 0;

    /// <summary>
    /// The same 36 appears as the argument for key 195 in GetDefValue, where it goes through sprᬮ.ᜄ
    /// instead of being stored as a plain double.
    /// </summary>
    internal const double DefaultDoubleValue = 36.0;

    internal const int DefaultInt5 = 0;

    internal const string DefaultText = "";

    /// <summary>
    /// Both None values match the defaults for keys 911 and 913 in GetDefValue.
    /// </summary>
    internal const ShapeHorizontalAlignment DefaultHorizontalAlignment = ShapeHorizontalAlignment.None;

    internal const ShapeVerticalAlignment DefaultVerticalAlignment = ShapeVerticalAlignment.None;

    /// <summary>
    /// Column and Paragraph match the defaults for keys 912 and 914.
    /// </summary>
    internal const RelativeHorizontalPosition DefaultRelativeHorizontalPosition = RelativeHorizontalPosition.Column;

    internal const RelativeVerticalPosition DefaultRelativeVerticalPosition = RelativeVerticalPosition.Paragraph;

    /// <summary>
    /// InFrontOfText is also the default for key 4097, which IsInline compares against Inline.
    /// </summary>
    internal const TextWrappingStyle DefaultTextWrappingStyle = TextWrappingStyle.InFrontOfText;

    internal const double DefaultDouble1 = 0.0;

    internal const double DefaultDouble2 = 0.0;

    internal const double DefaultDouble3 = 0.0;

    internal const double DefaultDouble4 = 0.0;

    internal const double DefaultDouble5 = 0.0;

    internal const double DefaultDouble6 = 0.0;

    internal const float DefaultFloat1 = 0f;

    internal const float DefaultFloat2 = 0f;

    internal const float DefaultFloat3 = 0f;

    internal const float DefaultFloat4 = 0f;

    /// <summary>
    /// Assigned once in the static constructor, so it exists before GetDefaultAttr can be called,
    /// and it is shared by every such call.
    /// </summary>
    private static readonly ShapeAttrCollection defaultInstance;

    /// <summary>
    /// Deletes the stored value for key if there is one; a key that is not present is ignored
    /// rather than reported.
    /// </summary>
    internal override void Remove(int key)
    {
        if (PropertiesHash.ContainsKey(key))
        {
            PropertiesHash.Remove(key);
        }
    }

    internal override FormatBase Clone()
    {
        ShapeAttrCollection clone = new ShapeAttrCollection();
        // The copy constructor copies the entries, so every value in the clone is at first the
        // same object reference held by the source.
        clone.m_propertiesHash = new Dictionary<int, object>(this.PropertiesHash);
        // Keys 4106 to 4109 are the four border sides. For each one present, the clone gets the
        // result of klq on the source's value in place of the shared reference. Without these
        // steps, the clone and the source would hold the very same objects for these keys.
        if (this.PropertiesHash.ContainsKey(4107))
        {
            clone.PropertiesHash[4107] = (this.PropertiesHash[4107] as aae).klq();
        }
        if (this.PropertiesHash.ContainsKey(4109))
        {
            clone.PropertiesHash[4109] = (this.PropertiesHash[4109] as aae).klq();
        }
        if (this.PropertiesHash.ContainsKey(4106))
        {
            clone.PropertiesHash[4106] = (this.PropertiesHash[4106] as aae).klq();
        }
        if (this.PropertiesHash.ContainsKey(4108))
        {
            clone.PropertiesHash[4108] = (this.PropertiesHash[4108] as aae).klq();
        }
        return clone;
    }

    /// <summary>
    /// This is an unboxing cast, so the value for 944 must be a boxed bool; GetDefValue gives true
    /// for 944.
    /// </summary>
    internal bool GetBoolAttr944()
    {
        return (bool)this.bpm(944);
    }

    /// <summary>
    /// GetDefValue gives false for 954, so with that default the result is false.
    /// </summary>
    internal bool GetBoolAttr954()
    {
        return (bool)this.bpm(954);
    }

    /// <summary>
    /// The cast unboxes to long, which is why GetDefValue returns 0L for 4154; a boxed int 0 would
    /// make this cast throw InvalidCastException.
    /// </summary>
    internal long GetLongAttr4154()
    {
        return (long)this.bpm(4154);
    }

    /// <summary>
    /// GetDefValue gives InFrontOfText for 4097, so a value taken from that default makes IsInline
    /// false.
    /// </summary>
    internal TextWrappingStyle GetTextWrappingStyle()
    {
        return (TextWrappingStyle)this.bpm(4097);
    }

    /// <summary>
    /// Key 4098 defaults to TextWrappingType.Both in GetDefValue.
    /// </summary>
    internal TextWrappingType GetTextWrappingType()
    {
        return (TextWrappingType)this.bpm(4098);
    }

    internal WelriTec.Documents.HorizontalAlignment GetHorizontalAlignment()
    {
        return (WelriTec.Documents.HorizontalAlignment)this.bpm(911);
    }

    internal WelriTec.Documents.VerticalAlignment GetVerticalAlignment()
    {
        return (WelriTec.Documents.VerticalAlignment)this.bpm(913);
    }

    /// <summary>
    /// Key 912 defaults to RelativeHorizontalPosition.Column.
    /// </summary>
    internal RelativeHorizontalPosition GetRelativeHorizontalPosition()
    {
        return (RelativeHorizontalPosition)this.bpm(912);
    }

    /// <summary>
    /// Key 914 defaults to RelativeVerticalPosition.Paragraph.
    /// </summary>
    internal RelativeVerticalPosition GetRelativeVerticalPosition()
    {
        return (RelativeVerticalPosition)this.bpm(914);
    }

    /// <summary>
    /// GetDefValue returns 0d for 4129 and 4130, so the value unboxes to double; a boxed int would
    /// throw instead.
    /// </summary>
    internal double GetDoubleAttr4129()
    {
        return (double)this.bpm(4129);
    }

    internal double GetDoubleAttr4130()
    {
        return (double)this.bpm(4130);
    }

    /// <summary>
    /// Only the Inline style counts; every other wrapping style, including the InFrontOfText
    /// default, gives false.
    /// </summary>
    internal bool IsInline()
    {
        return this.GetTextWrappingStyle() == TextWrappingStyle.Inline;
    }

    /// <summary>
    /// The as-cast yields null when the value for 5500 is not a Borders, rather than throwing.
    /// </summary>
    internal Borders GetBorders()
    {
        return this.bpm(5500) as Borders;
    }

    /// <summary>
    /// For key 5500, a new Borders is built with this collection and key 5500 and handed to the
    /// base overload; every other key goes to the base unchanged.
    /// </summary>
    protected override FormatBase GetDefComposite(int key)
    {
        if (key == 5500)
        {
            return this.GetDefComposite(5500, new Borders(this, 5500));
        }
        return base.GetDefComposite(key);
    }

    /// <summary>
    /// Maps each border-side key to the Borders composite's own full key. For example, 4107 becomes
    /// GetBorders().GetFullKey(1), and GetDefValue maps 4107 to Left, so side index 1 is left, 2 is
    /// top, 3 is bottom and 4 is right.
    /// </summary>
    internal override int GetFullKey(int key)
    {
        switch (key)
        {
            case 4106:
                return this.GetBorders().GetFullKey(2);
            case 4107:
                return this.GetBorders().GetFullKey(1);
            case 4108:
                return this.GetBorders().GetFullKey(3);
            case 4109:
                return this.GetBorders().GetFullKey(4);
        }
        return base.GetFullKey(key);
    }

    /// <summary>
    /// Returns a default per key. Its runtime type matters: the getters unbox with exact casts, so
    /// bool keys return bool, 4154 returns long, 4129 to 4132 return double, and 915 and 1984 to
    /// 1987 return float.
    /// </summary>
    protected override object GetDefValue(int key)
    {
        switch (key)
        {
            // A plain 0 here is a boxed int, so it can only be unboxed as int.
            case 4:
                return 0;
            case 119:
            case 120:
            case 121:
            case 122:
            case 123:
            case 124:
            case 125:
            case 126:
            case 127:
                return false;
            case 128:
                return 0;
            case 129:
                // Keys 129 to 132 pair up: 129 and 131 share one argument to sprᬮ.ᜈ, while 130 and
                // 132 share another.
                return sprᬮ.ᜈ(7.2);
            case 130:
                return sprᬮ.ᜈ(3.6);
            case 131:
                return sprᬮ.ᜈ(7.2);
            case 132:
                return sprᬮ.ᜈ(3.6);
            case 133:
                return WelriTec.TextBoxWrapMode.Square;
            case 134:
                return 0;
            case 135:
                return WelriTec.Fields.Shape.TextBoxAnchor.Top;
            case 136:
                return WelriTec.Fields.Shape.LayoutFlow.Horizontal;
            case 137:
                return WelriTec.Fields.Shape.TextRotation.Right;
            case 138:
                return 0;
            case 187:
                return true;
            case 188:
            case 189:
            case 190:
            case 191:
                return false;
            case 192:
            case 193:
                return string.Empty;
            case 194:
                return WelriTec.Fields.Shape.TextPathAlignment.Center;
            case 195:
                // Same 36 as DefaultDoubleValue, passed through sprᬮ.ᜄ.
                return sprᬮ.ᜄ(36d);
            case 196:
                return sprᬮ.ᜄ(1d);
            case 197:
                return WelriTec.BookmarkStart.b("", 1);
            case 240:
            case 241:
            case 242:
            case 243:
            case 244:
            case 245:
            case 246:
            case 247:
            case 248:
            case 249:
            case 250:
            case 251:
            case 252:
            case 253:
            case 254:
            case 255:
                return false;
            case 256:
            case 257:
            case 258:
            case 259:
            case 260:
            case 261:
                return 0;
            case 263:
                // Color.Empty has IsEmpty set and differs from the explicit White and Black
                // defaults used by other keys.
                return Color.Empty;
            case 264:
                return sprᬮ.ᜄ(1d);
            case 265:
            case 266:
                return 0;
            case 316:
            case 317:
            case 318:
            case 319:
                return false;
            case 325:
            case 326:
                // A null default stays null, so these keys suit reference-typed values; unboxing a
                // null into a value type would throw.
                return null;
            case 327:
            case 328:
            case 329:
            case 330:
            case 331:
            case 332:
            case 333:
            case 334:
            case 335:
            case 336:
                return 0;
            case 337:
            case 338:
                return null;
            case 339:
            case 340:
                return 0;
            case 341:
            case 342:
            case 343:
                return null;
            case 344:
                return WelriTec.Fields.Shape.ConnectionSiteType.None;
            case 378:
            case 379:
            case 380:
                return true;
            case 381:
            case 382:
                return false;
            case 383:
                return true;
            case 384:
                return WelriTec.Fields.Shape.FillType.Solid;
            case 385:
                return Color.White;
            case 386:
                return sprᬮ.ᜄ(1d);
            case 387:
                return Color.White;
            case 388:
                return sprᬮ.ᜄ(1d);
            case 391:
                return string.Empty;
            case 395:
            case 396:
            case 397:
            case 398:
            case 399:
            case 400:
            case 401:
            case 402:
            case 403:
            case 404:
                return 0;
            case 405:
                return WelriTec.Fields.Shape.FillDimensionType.Default;
            case 406:
                return 0;
            case 407:
                return null;
            case 408:
            case 409:
            case 410:
            case 411:
                return 0;
            case 441:
            case 442:
                return false;
            case 443:
            case 444:
            case 445:
                return true;
            case 446:
            case 447:
                return false;
            case 448:
                return Color.Black;
            case 449:
                return sprᬮ.ᜄ(1d);
            case 450:
                return Color.White;
            case 452:
                return WelriTec.Fields.Shape.LineFillType.Solid;
            case 458:
                return WelriTec.Fields.Shape.FillDimensionType.Default;
            case 459:
                // Returned as an int, so a reader has to cast to int, not long or double.
                return 9525;
            case 461:
                return WelriTec.Documents.ShapeLineStyle.Single;
            case 462:
                return WelriTec.LineDashing.Solid;
            case 463:
                return null;
            case 464:
            case 465:
                return WelriTec.Fields.Shape.ArrowType.None;
            case 466:
                return WelriTec.StrokeArrowWidth.Medium;
            case 467:
                return WelriTec.StrokeArrowLength.Medium;
            case 468:
                return WelriTec.StrokeArrowWidth.Medium;
            case 469:
                return WelriTec.StrokeArrowLength.Medium;
            case 470:
                return WelriTec.StrokeJoinStyle.Round;
            case 471:
                return WelriTec.StrokeEndCap.Flat;
            case 507:
                return false;
            case 508:
            case 509:
            case 510:
                return true;
            case 511:
                return false;
            case 512:
                return WelriTec.Fields.Shape.ShadowType.Offset;
            case 513:
                // The three-argument FromArgb sets alpha to 255, so both shadow colors are fully
                // opaque.
                return Color.FromArgb(128, 128, 128);
            case 514:
                return Color.FromArgb(203, 203, 203);
            case 516:
                return sprᬮ.ᜄ(1d);
            case 517:
            case 518:
                return 25400;
            case 519:
            case 520:
                return 0;
            case 521:
                return sprᬮ.ᜄ(1d);
            case 522:
            case 523:
                return 0;
            case 524:
                return sprᬮ.ᜄ(1d);
            case 525:
            case 526:
                return 0;
            case 527:
                // 256 and the other counts in this block are boxed ints like the plain zeros.
                return 256;
            case 528:
            case 529:
                return 0;
            case 574:
            case 575:
                return false;
            case 576:
                return WelriTec.Fields.Shape.PerspectiveType.Shape;
            case 577:
            case 578:
                return 0;
            case 579:
                return 65536;
            case 580:
            case 581:
                return 0;
            case 582:
                return 65536;
            case 583:
            case 584:
                return 0;
            case 585:
                return 256;
            case 586:
            case 587:
                return 32768;
            case 639:
                return false;
            case 640:
                return 0;
            case 641:
                return 65536;
            case 642:
                return 5;
            case 643:
                return 12700;
            case 644:
                return 0;
            case 645:
                return 457200;
            case 646:
                return WelriTec.Fields.Shape.PlaneType.XY;
            case 647:
            case 648:
                return Color.Empty;
            case 700:
            case 701:
            case 702:
                return false;
            case 703:
                return true;
            case 704:
            case 705:
                return 0;
            case 706:
                return 100;
            case 707:
            case 708:
            case 709:
            case 710:
            case 711:
            case 712:
                return 0;
            case 713:
                return WelriTec.Fields.Shape.ThreeDRenderMode.FullRender;
            case 714:
                return 30000;
            case 715:
                return 1250000;
            case 716:
                // Several 3D defaults in this block are negative, so readers must treat these keys
                // as signed ints.
                return -1250000;
            case 717:
                return 9000000;
            case 718:
                return 32768;
            case 719:
                return -32768;
            case 720:
                return -8847360;
            case 721:
                return 50;
            case 722:
                return 20000;
            case 723:
                return 50000;
            case 724:
                return 0;
            case 725:
                return 10000;
            case 726:
                return 38000;
            case 727:
                return -50000;
            case 728:
                return 0;
            case 729:
                return 10000;
            case 730:
                return 38000;
            case 763:
                return true;
            case 764:
                return false;
            case 765:
            case 766:
                return true;
            case 767:
                return false;
            case 771:
                return WelriTec.Fields.Shape.ConnectorType.None;
            case 772:
            case 773:
            case 774:
                return WelriTec.Fields.Shape.BWMode.Automatic;
            case 777:
                return WelriTec.Fields.Shape.DiagramNodeLayout.Standard;
            case 778:
                return WelriTec.Fields.Shape.DiagramNodeKind.Node;
            case 824:
            case 825:
            case 826:
            case 827:
            case 828:
            case 830:
                return false;
            case 832:
                return WelriTec.Fields.Shape.CalloutType.TwoSegment;
            case 833:
                return sprᬮ.ᜈ(6d);
            case 834:
                return WelriTec.Fields.Shape.CalloutAngle.Any;
            case 835:
                return WelriTec.Fields.Shape.CalloutDropType.Specified;
            case 836:
                return sprᬮ.ᜈ(9d);
            case 837:
                return 0;
            case 889:
            case 890:
                return false;
            case 891:
                return true;
            case 892:
            case 893:
            case 894:
            case 895:
                return false;
            case 896:
            case 897:
            case 898:
                return string.Empty;
            case 899:
                return null;
            case 900:
                return sprᬮ.ᜈ(9d);
            case 901:
                return 0;
            case 902:
                return sprᬮ.ᜈ(9d);
            case 903:
                return 0;
            case 909:
            case 910:
                return string.Empty;
            case 911:
                return ShapeHorizontalAlignment.None;
            case 912:
                return RelativeHorizontalPosition.Column;
            case 913:
                return ShapeVerticalAlignment.None;
            case 914:
                return RelativeVerticalPosition.Paragraph;
            case 915:
                // A float literal, so reading key 915 needs an unboxing cast to float; a cast to
                // double or int would throw.
                return 1000f;
            case 916:
                return ShapeHorizontalAlignment.Left;
            case 919:
                return string.Empty;
            case 944:
                // Read by GetBoolAttr944, which therefore returns true when this default is used.
                return true;
            case 945:
            case 946:
            case 947:
            case 948:
                return false;
            case 950:
                return true;
            case 951:
            case 952:
            case 953:
            // Key 954 falls into the shared false branch read by GetBoolAttr954.
            case 954:
            case 955:
            case 956:
            case 957:
            case 958:
                return false;
            case 959:
                return true;
            case 1280:
                return WelriTec.EditAs.Group;
            case 1281:
                return 0;
            case 1284:
                return null;
            case 1285:
            case 1286:
                return sprᬮ.ᜄ(1d);
            case 1287:
                return 12;
            case 1288:
                return null;
            case 1289:
                return sprᬮ.ᜄ(1d);
            case 1340:
            case 1341:
            case 1342:
            case 1343:
            case 1855:
                return false;
            case 1921:
            case 1922:
            case 1923:
            case 1924:
            case 1925:
            case 1926:
            case 1927:
            case 1928:
                return null;
            case 1980:
                return true;
            case 1981:
            case 1982:
            case 1983:
                return false;
            case 1984:
            case 1985:
            case 1986:
            case 1987:
                // Float zeros, unlike the int zeros elsewhere, so these four keys unbox only as
                // float.
                return 0f;
            case 1988:
                return WelriTec.RelativeWidth.Page;
            case 1989:
                return WelriTec.RelativeHeight.Page;
            case 4096:
                return WelriTec.Core.DataStreamParser.Escher.FlipOrientation.None;
            case 4097:
                return TextWrappingStyle.InFrontOfText;
            case 4098:
                return TextWrappingType.Both;
            case 4099:
                return false;
            case 4102:
                return null;
            case 4103:
            case 4104:
                return string.Empty;
            case 4106:
                // Each border-side default is read from the Borders composite, which
                // GetDefComposite builds for key 5500.
                return this.GetBorders().Top;
            case 4107:
                return this.GetBorders().Left;
            case 4108:
                return this.GetBorders().Bottom;
            case 4109:
                return this.GetBorders().Right;
            case 4110:
            case 4111:
            case 4112:
                return null;
            case 4113:
            case 4114:
            case 4115:
                return string.Empty;
            case 4116:
            case 4117:
                return false;
            case 4118:
                return WelriTec.Documents.ShapeOleLinkType.Picture;
            case 4119:
                return 0;
            case 4120:
                return string.Empty;
            case 4121:
            case 4122:
                return WelriTec.Fields.Shape.PresetTexture.Custom;
            case 4123:
                return false;
            case 4124:
            case 4125:
            case 4126:
                return 0;
            case 4127:
            case 4128:
                // Both keys share the same int value.
                return 21600;
            case 4129:
            case 4130:
            case 4131:
            case 4132:
                return 0d;
            case 4154:
                // A long literal to match the (long) unboxing in GetLongAttr4154.
                return 0L;
            case 4155:
                return WelriTec.Documents.ShapeType.NonPrimitive;
            case 4156:
                // Yields the language default for acx: null if it is a reference type, or a
                // zero-initialized value if it is a struct.
                return default(acx);
            case 4157:
                return false;
            case 4158:
                // A new sprἷ is created on each call, so two reads of this default never share one
                // object.
                return new sprἷ(100f, 100f);
            default:
                // Keys with no case, such as 5, 4100 or 4105, end here and raise
                // NotImplementedException.
                throw new System.NotImplementedException(string.Format(WelriTec.BookmarkStart.b("", 1), key));
        }
    }

    /// <summary>
    /// Reads key through the shared instance, which the static constructor creates with no values
    /// stored by this class.
    /// </summary>
    internal static object GetDefaultAttr(int key)
    {
        return ShapeAttrCollection.defaultInstance.bpm(key);
    }

    /// <summary>
    /// Runs once before the first use of the type, so defaultInstance is set before GetDefaultAttr
    /// can run.
    /// </summary>
    static ShapeAttrCollection()
    {
        ShapeAttrCollection.defaultInstance = new ShapeAttrCollection();
    }
}
