using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Fields.Shape;

/// <summary>
/// Represents a custom attribute collection for managing shape properties.
/// </summary>
internal class ShapeAttributes : FormatBase
{
    /// <summary>
    /// Built once by the static constructor and used only by GetDefault, so default lookups never
    /// touch a live shape's stored values.
    /// </summary>
    private static readonly ShapeAttributes defaultInstance;

    internal const bool HasShadow = false;
    internal const bool IsFlipped = false;
    internal const bool IsVisible = true;
    internal const bool IsLocked = false;
    internal const bool IsRelative = true;
    internal const int RotationAngle = 0;
    internal const int ZIndex = 0;
    internal const int LeftIndent = 0;
    internal const int TopIndent = 0;
    internal const double DefaultWrapDistance = 36.0;
    internal const int Layer = 0;

    internal const string EmptyText = "";

    internal const ShapeHorizontalAlignment DefaultHorizontalAlignment = ShapeHorizontalAlignment.None;
    internal const ShapeVerticalAlignment DefaultVerticalAlignment = ShapeVerticalAlignment.None;

    internal const RelativeHorizontalPosition DefaultHorizontalRelative = RelativeHorizontalPosition.Column;
    internal const RelativeVerticalPosition DefaultVerticalRelative = RelativeVerticalPosition.Paragraph;

    internal const TextWrappingStyle DefaultWrappingStyle = TextWrappingStyle.InFrontOfText;

    internal const double OffsetX = 0.0;
    internal const double OffsetY = 0.0;
    internal const double ScaleX = 0.0;
    internal const double ScaleY = 0.0;
    internal const double SkewX = 0.0;
    internal const double SkewY = 0.0;

    internal const float Opacity = 0.0f;
    internal const float Thickness = 0.0f;
    internal const float Spacing = 0.0f;
    internal const float Tolerance = 0.0f;

    internal const string EmptyGuid = "00000000-0000-0000-0000-000000000000";

    /// <summary>
    /// Removes the specified property from the collection.
    /// </summary>
    /// <param name="propKey">The key of the property to remove.</param>
    internal override void Remove(int propKey)
    {
        // Checking first means removing a key that is not present does nothing rather than
        // failing.
        if (PropertiesHash.ContainsKey(propKey))
        {
            PropertiesHash.Remove(propKey);
        }
    }

    /// <summary>
    /// Creates a copy of the current attribute collection.
    /// </summary>
    internal override FormatBase Clone()
    {
        // The new collection starts with a shallow copy of the dictionary, so every stored value
        // is shared with the source until replaced below.
        ShapeAttributes clonedCollection = new ShapeAttributes();
        clonedCollection.m_propertiesHash = new Dictionary<int, object>(PropertiesHash);

        // Copy of the border sides
        if (PropertiesHash.ContainsKey(4107))
            clonedCollection.PropertiesHash[4107] = (PropertiesHash[4107] as Border).Clone();
        if (PropertiesHash.ContainsKey(4109))
            clonedCollection.PropertiesHash[4109] = (PropertiesHash[4109] as Border).Clone();
        if (PropertiesHash.ContainsKey(4106))
            clonedCollection.PropertiesHash[4106] = (PropertiesHash[4106] as Border).Clone();
        if (PropertiesHash.ContainsKey(4108))
            clonedCollection.PropertiesHash[4108] = (PropertiesHash[4108] as Border).Clone();

        return clonedCollection;
    }

    internal bool GetFlag944()
    {
        // The cast assumes the stored or default value is a bool; the default for 944 is true.
        return (bool)GetPropertyValue(944);
    }

    internal bool GetFlag954()
    {
        // The default for 954 is false.
        return (bool)GetPropertyValue(954);
    }

    internal long GetLongValue()
    {
        // The default for 4154 is the long 0L, so the unboxing cast to long succeeds; an int
        // stored under this key would throw InvalidCastException.
        return (long)GetPropertyValue(4154);
    }

    internal TextWrappingStyle GetTextWrappingStyle()
    {
        // With nothing stored, this returns InFrontOfText, the same as DefaultWrappingStyle.
        return (TextWrappingStyle)GetPropertyValue(4097);
    }

    internal void SetTextWrappingStyle(TextWrappingStyle style)
    {
        SetAttr(4097, style);
    }

    internal TextWrappingType GetTextWrappingType()
    {
        return (TextWrappingType)GetPropertyValue(4098);
    }

    internal ShapeHorizontalAlignment GetHorizontalAlignment()
    {
        return (ShapeHorizontalAlignment)GetPropertyValue(911);
    }

    internal ShapeVerticalAlignment GetVerticalAlignment()
    {
        return (ShapeVerticalAlignment)GetPropertyValue(913);
    }

    internal RelativeHorizontalPosition GetHorizontalRelative()
    {
        return (RelativeHorizontalPosition)GetPropertyValue(912);
    }

    internal RelativeVerticalPosition GetVerticalRelative()
    {
        return (RelativeVerticalPosition)GetPropertyValue(914);
    }

    internal ShapeType GetShapeType()
    {
        return (ShapeType)GetPropertyValue(4155);
    }

    internal double GetWidthValue()
    {
        return (double)GetPropertyValue(4129);
    }

    internal double GetHeightValue()
    {
        return (double)GetPropertyValue(4130);
    }

    /// <summary>
    /// Only the Inline style counts as inline; with nothing stored the default InFrontOfText makes
    /// this false.
    /// </summary>
    internal bool IsInline()
    {
        return GetTextWrappingStyle() == TextWrappingStyle.Inline;
    }

    internal Borders GetBorders()
    {
        // The as cast yields null if key 5500 holds something other than Borders.
        return GetPropertyValue(5500) as Borders;
    }

    /// <summary>
    /// The default for 4102 is null, so callers must handle a shape with no image data.
    /// </summary>
    internal byte[] GetImageData()
    {
        return GetPropertyValue(4102) as byte[];
    }

    internal sprぎ GetFillFormat()
    {
        return GetPropertyValue(6015) as sprぎ;
    }

    internal sprぎ GetLineFormat()
    {
        return GetPropertyValue(6053) as sprぎ;
    }

    internal sprぎ GetGlowFormat()
    {
        return GetPropertyValue(4200) as sprぎ;
    }

    internal sprぎ GetExtrusionFormat()
    {
        return GetPropertyValue(6010) as sprぎ;
    }

    internal sprぎ GetShadowFormat()
    {
        return GetPropertyValue(6050) as sprぎ;
    }

    /// <summary>
    /// Composite keys get a format object owned by this collection and tagged with its own key; any
    /// other key falls through to the base class.
    /// </summary>
    protected override FormatBase GetDefComposite(int int_10)
    {
        switch (int_10)
        {
            case 4170:
                return GetDefComposite(4170, new sprぎ(this, 4170));
            case 4178:
                return GetDefComposite(4178, new sprぎ(this, 4178));
            case 6010:
                return GetDefComposite(6010, new sprぎ(this, 6010));
            case 5500:
                return GetDefComposite(5500, new Borders(this, 5500));
            case 4200:
                return GetDefComposite(4200, new sprぎ(this, 4200));
            case 6015:
                return GetDefComposite(6015, new sprぎ(this, 6015));
            case 6040:
                return GetDefComposite(6040, new sprぎ(this, 6040));
            case 6053:
                return GetDefComposite(6053, new sprぎ(this, 6053));
            case 6050:
                return GetDefComposite(6050, new sprぎ(this, 6050));
            case 6042:
                return GetDefComposite(6042, new sprぎ(this, 6042));
        }

        return base.GetDefComposite(int_10);
    }

    /// <summary>
    /// The base relations are cloned first, then each composite that is actually stored here;
    /// HasKey keeps absent composites from being created through their defaults just to be cloned.
    /// </summary>
    internal override void CloneRelationsTo(Document document_0, OwnerHolder nextOwner)
    {
        base.CloneRelationsTo(document_0, nextOwner);

        if (HasKey(5500))
        {
            GetBorders().CloneRelationsTo(document_0, nextOwner);
        }
        if (HasKey(6015))
        {
            (GetPropertyValue(6015) as sprぎ).CloneRelationsTo(document_0, nextOwner);
        }
        if (HasKey(6053))
        {
            (GetPropertyValue(6053) as sprぎ).CloneRelationsTo(document_0, nextOwner);
        }
        if (HasKey(4200))
        {
            (GetPropertyValue(4200) as sprぎ).CloneRelationsTo(document_0, nextOwner);
        }
        if (HasKey(6010))
        {
            (GetPropertyValue(6010) as sprぎ).CloneRelationsTo(document_0, nextOwner);
        }
        if (HasKey(6050))
        {
            (GetPropertyValue(6050) as sprぎ).CloneRelationsTo(document_0, nextOwner);
        }
        if (HasKey(4178))
        {
            (GetPropertyValue(4178) as sprぎ).CloneRelationsTo(document_0, nextOwner);
        }
        if (HasKey(4170))
        {
            (GetPropertyValue(4170) as sprぎ).CloneRelationsTo(document_0, nextOwner);
        }
        if (HasKey(6042))
        {
            (GetPropertyValue(6042) as sprぎ).CloneRelationsTo(document_0, nextOwner);
        }
        if (HasKey(6040))
        {
            (GetPropertyValue(6040) as sprぎ).CloneRelationsTo(document_0, nextOwner);
        }
    }

    /// <summary>
    /// Border colour keys 923 to 926 map to sub-key 1 of the matching side, keys 4106 to 4109 map
    /// to sides 2, 1, 3 and 4 of the borders, and the five colour keys 385, 387, 448, 647 and 513
    /// map to sub-key 0 of their format, so a change to one of these is recorded under the nested
    /// object's key.
    /// </summary>
    internal override int GetFullKey(int int_10)
    {
        switch (int_10)
        {
            case 923:
                // Calls GetBorders, which goes through method_36 with key 5500 and so may build
                // the default Borders if none is stored yet.
                return GetBorders().Top.GetFullKey(1);
            case 924:
                return GetBorders().Left.GetFullKey(1);
            case 925:
                return GetBorders().Bottom.GetFullKey(1);
            case 926:
                return GetBorders().Right.GetFullKey(1);
            case 4106:
                return GetBorders().GetFullKey(2);
            case 4107:
                return GetBorders().GetFullKey(1);
            case 4108:
                return GetBorders().GetFullKey(3);
            case 4109:
                return GetBorders().GetFullKey(4);
            case 385:
                return GetFillFormat().GetFullKey(0);
            case 387:
                return GetLineFormat().GetFullKey(0);
            case 448:
                return GetShadowFormat().GetFullKey(0);
            case 647:
                return GetGlowFormat().GetFullKey(0);
            case 513:
                return GetExtrusionFormat().GetFullKey(0);
            default:
                return base.GetFullKey(int_10);
        }
    }

    /// <summary>
    /// The base change handling runs first; after that, a change to one of the five colour keys
    /// marks its owning format as no longer default, which keeps an edited fill, line, shadow, glow
    /// or extrusion from being treated as untouched.
    /// </summary>
    protected override void OnChange(FormatBase format, int propKey)
    {
        base.OnChange(format, propKey);

        switch (propKey)
        {
            // Key 387 belongs to the line format, matching the mapping in GetFullKey.
            case 387:
                GetLineFormat().IsDefault = false;
                break;
            case 385:
                GetFillFormat().IsDefault = false;
                break;
            case 647:
                GetGlowFormat().IsDefault = false;
                break;
            case 513:
                GetExtrusionFormat().IsDefault = false;
                break;
            case 448:
                GetShadowFormat().IsDefault = false;
                break;
        }
    }

    /// <summary>
    /// Each key maps to the value a shape uses when none is stored; reference-type defaults are
    /// built fresh on each call, so lists and format objects are never shared between reads.
    /// </summary>
    protected override object GetDefValue(int int_10)
    {
        switch (int_10)
        {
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
                // Keys 129 and 131 share one smethod_46 input, 7.2, and keys 130 and 132 share
                // another, 3.6.
                return UnitConverter.PointsToEmu(7.2);
            case 130:
                return UnitConverter.PointsToEmu(3.6);
            case 131:
                return UnitConverter.PointsToEmu(7.2);
            case 132:
                return UnitConverter.PointsToEmu(3.6);
            case 133:
                return Choice42.Value0;
            case 134:
                return 0;
            case 135:
                return TextBoxAnchor.Top;
            case 136:
                return WelriTec.Fields.Shape.LayoutFlow.Horizontal;
            case 137:
                return Choice378.Value0;
            case 138:
                return 0;
            case 140:
                return 1;
            case 142:
                return string.Empty;
            case 187:
                return true;
            case 188:
                return false;
            case 189:
                return false;
            case 190:
                return false;
            case 191:
                return false;
            case 192:
                return string.Empty;
            case 193:
                return string.Empty;
            case 194:
                return Choice423.Value1;
            case 195:
                // smethod_79 is called with 1.0 here and for several other keys; the same helper
                // gives the default for key 195 from DefaultWrapDistance, which is 36.0.
                return UnitConverter.DoubleToFixed(DefaultWrapDistance);
            case 196:
                return UnitConverter.DoubleToFixed(1.0);
            case 197:
                return "Arial";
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
                return Color.Empty;
            case 264:
                return UnitConverter.DoubleToFixed(1.0);
            case 265:
                return 0;
            case 266:
                return 0;
            case 267:
                return -1;
            case 316:
                return false;
            case 317:
                return false;
            case 318:
                return false;
            case 319:
                return false;
            case 325:
                return null;
            case 326:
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
                return null;
            case 338:
                return null;
            case 339:
                return 0;
            case 340:
                return 0;
            case 341:
                return null;
            case 342:
                return null;
            case 343:
                return null;
            case 344:
                return Choice398.Value0;
            case 378:
                return true;
            case 379:
                return true;
            case 380:
                return true;
            case 381:
                return false;
            case 382:
                return false;
            case 383:
                return true;
            case 384:
                return GradientFillType.Solid;
            case 385:
                return Color.White;
            case 386:
                return UnitConverter.DoubleToFixed(1.0);
            case 387:
                return Color.White;
            case 388:
                return UnitConverter.DoubleToFixed(1.0);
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
                return ArrowType.const_0;
            case 406:
                return 0;
            case 407:
                return null;
            case 408:
                return 0;
            case 409:
                return 0;
            case 410:
                return 0;
            case 411:
                return 0;
            case 441:
                return false;
            case 442:
                return false;
            case 443:
                return true;
            case 444:
                return true;
            case 445:
                return true;
            case 446:
                return false;
            case 447:
                return false;
            case 448:
                return Color.Black;
            case 449:
                return UnitConverter.DoubleToFixed(1.0);
            case 450:
                return Color.White;
            case 452:
                return Choice409.Value0;
            case 458:
                return ArrowType.const_0;
            case 459:
                return 9525;
            case 460:
                return 0;
            case 461:
                return ShapeLineStyle.Single;
            case 462:
                return LineDashing.Solid;
            case 463:
                return null;
            case 464:
                return Choice388.Value0;
            case 465:
                return Choice388.Value0;
            case 466:
                return AnchorKind.Value1;
            case 467:
                return WrapMode.Value1;
            case 468:
                return AnchorKind.Value1;
            case 469:
                return WrapMode.Value1;
            case 470:
                return StrokeJoinStyle.Round;
            case 471:
                return ColorMode2.Value0;
            case 507:
                return false;
            case 508:
                return true;
            case 509:
                return true;
            case 510:
                return true;
            case 511:
                return false;
            case 512:
                return Choice417.Value0;
            case 513:
                return Color.FromArgb(128, 128, 128);
            case 514:
                return Color.FromArgb(203, 203, 203);
            case 516:
                return UnitConverter.DoubleToFixed(1.0);
            case 517:
                return 25400;
            case 518:
                return 25400;
            case 519:
                return 0;
            case 520:
                return 0;
            case 521:
                return UnitConverter.DoubleToFixed(1.0);
            case 522:
                return 0;
            case 523:
                return 0;
            case 524:
                return UnitConverter.DoubleToFixed(1.0);
            case 525:
                return 0;
            case 526:
                return 0;
            case 527:
                return 256;
            case 528:
                return 0;
            case 529:
                return 0;
            case 574:
                return false;
            case 575:
                return false;
            case 576:
                return Choice385.Value1;
            case 577:
                return 0;
            case 578:
                return 0;
            case 579:
                return 65536;
            case 580:
                return 0;
            case 581:
                return 0;
            case 582:
                return 65536;
            case 583:
                return 0;
            case 584:
                return 0;
            case 585:
                return 256;
            case 586:
                return 32768;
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
                return Choice413.Value0;
            case 647:
                return Color.Empty;
            case 648:
                return Color.Empty;
            case 700:
                return false;
            case 701:
                return false;
            case 702:
                return false;
            case 703:
                return true;
            case 704:
                return 0;
            case 705:
                return 0;
            case 706:
                return 100;
            case 707:
                return 0;
            case 708:
                return 0;
            case 709:
                return 0;
            case 710:
                return 0;
            case 711:
                return 0;
            case 712:
                return 0;
            case 713:
                return Choice424.Value0;
            case 714:
                return 30000;
            case 715:
                return 1250000;
            case 716:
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
                return true;
            case 766:
                return true;
            case 767:
                return false;
            case 771:
                return Choice394.Value3;
            case 772:
                return BWMode.Automatic;
            case 773:
                return BWMode.Automatic;
            case 774:
                return BWMode.Automatic;
            case 777:
                return Choice400.Value0;
            case 778:
                return ResultCode.Code0;
            case 824:
                return false;
            case 825:
                return false;
            case 826:
                return false;
            case 827:
                return false;
            case 828:
                return false;
            case 830:
                return false;
            case 832:
                return Choice393.Value3;
            case 833:
                return UnitConverter.PointsToEmu(6.0);
            case 834:
                return Choice391.Value0;
            case 835:
                return Choice392.Value3;
            case 836:
                return UnitConverter.PointsToEmu(9.0);
            case 837:
                return 0;
            case 889:
                return false;
            case 890:
                return false;
            case 891:
                return true;
            case 892:
                return false;
            case 893:
                return false;
            case 894:
                return false;
            case 895:
                return false;
            case 896:
                return "";
            case 897:
                return string.Empty;
            case 898:
                return string.Empty;
            case 899:
                // Each read builds a new polygon array, so changing one result leaves later
                // defaults unchanged.
                return CreateDefaultWrapPolygon();
            case 900:
                return UnitConverter.PointsToEmu(9.0);
            case 901:
                return 0;
            case 902:
                return UnitConverter.PointsToEmu(9.0);
            case 903:
                return 0;
            case 909:
                return string.Empty;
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
                return 1000f;
            case 916:
                return ShapeHorizontalAlignment.Left;
            case 919:
                return string.Empty;
            case 923:
                // The border colour defaults read the current side colour, so they follow whatever
                // the Borders object holds instead of a fixed value.
                return GetBorders().Top.Color;
            case 924:
                return GetBorders().Left.Color;
            case 925:
                return GetBorders().Bottom.Color;
            case 926:
                return GetBorders().Right.Color;
            case 944:
                return true;
            case 945:
                return false;
            case 946:
                return false;
            case 947:
                return false;
            case 948:
                return false;
            case 950:
                return true;
            case 951:
                return false;
            case 952:
                return false;
            case 953:
                return false;
            case 954:
                return false;
            case 955:
                return false;
            case 956:
                return false;
            case 957:
                return false;
            case 958:
                return false;
            case 959:
                return true;
            case 1280:
                return EditAs.Group;
            case 1281:
                return 0;
            case 1284:
                return null;
            case 1285:
                return UnitConverter.DoubleToFixed(1.0);
            case 1286:
                return UnitConverter.DoubleToFixed(1.0);
            case 1287:
                return 12;
            case 1288:
                return null;
            case 1289:
                return UnitConverter.DoubleToFixed(1.0);
            case 1340:
                return false;
            case 1341:
                return false;
            case 1342:
                return false;
            case 1343:
                return false;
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
                return false;
            case 1982:
                return false;
            case 1983:
                return false;
            case 1984:
                return 0.0f;
            case 1985:
                return 0.0f;
            case 1986:
                return 0.0f;
            case 1987:
                return 0.0f;
            case 1988:
                return Choice40.Value1;
            case 1989:
                return Choice41.Value1;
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
                return string.Empty;
            case 4104:
                return string.Empty;
            case 4106:
                // Border sides as defaults come from the Borders composite, and Clone later copies
                // stored sides through method_46.
                return GetBorders().Top;
            case 4107:
                return GetBorders().Left;
            case 4108:
                return GetBorders().Bottom;
            case 4109:
                return GetBorders().Right;
            case 4110:
                return null;
            case 4111:
                return null;
            case 4112:
                return null;
            case 4113:
                return string.Empty;
            case 4114:
                return string.Empty;
            case 4115:
                return string.Empty;
            case 4116:
                return false;
            case 4117:
                return false;
            case 4118:
                return ShapeOleLinkType.Picture;
            case 4119:
                return 0;
            case 4120:
                return string.Empty;
            case 4121:
                return Choice386.Value255;
            case 4122:
                return Choice386.Value255;
            case 4123:
                return false;
            case 4124:
                return 0;
            case 4125:
                return 0;
            case 4126:
                return 0;
            case 4127:
                return 21600;
            case 4128:
                return 21600;
            case 4129:
                return 0.0;
            case 4130:
                return 0.0;
            case 4131:
                return 0.0;
            case 4132:
                return 0.0;
            case 4143:
                return 0;
            case 4144:
                return 0;
            case 4145:
                return 0;
            case 4146:
                return 0;
            case 4154:
                return 0L;
            case 4155:
                return ShapeType.NonPrimitive;
            case 4156:
                return null;
            case 4160:
                return 0.0;
            case 4161:
                return 0.0;
            case 4162:
                return 0;
            case 4163:
                return 0;
#if WELRITEC_SHAPEATTRIBUTES_DRAWINGML3D_UNUSED // DrawingML 3-D/text/effect defaults whose value types (sprガ, sprキ, sprギ, sprく, sprグ, sprゲ, sprこ, sprぐ, sprけ, sprげ, sprケ) are declared nowhere; no built file reads these keys, only files out of the build set them (DrawingShapeReader)
            case 4164:
                return sprガ.const_0;
#endif
            case 4165:
                return 0;
            case 4166:
                return 0;
            case 4167:
                return 0;
            case 4168:
                return 0;
            case 4169:
                return 0;
            case 4170:
                // Each composite default is a new sprぎ bound to this collection and to its own
                // key, like the objects made in GetDefComposite.
                return new sprぎ(this, 4170);
            case 4171:
                return 0;
#if WELRITEC_SHAPEATTRIBUTES_DRAWINGML3D_UNUSED // value type declared nowhere; no built file reads the key (DrawingShapeReader, out, sets it)
            case 4172:
                return sprキ.const_0;
            case 4173:
                return sprギ.const_0;
#endif
            case 4174:
                return 0;
            case 4175:
                return 0;
            case 4176:
                return 0;
            case 4177:
                return 0;
            case 4178:
                return new sprぎ(this, 4178);
#if WELRITEC_SHAPEATTRIBUTES_DRAWINGML3D_UNUSED // value type declared nowhere; no built file reads the key (DrawingShapeReader, out, sets it)
            case 4179:
                return new sprく();
#endif
            case 4180:
                return 6500;
            case 4181:
                return 1000000;
#if WELRITEC_SHAPEATTRIBUTES_DRAWINGML3D_UNUSED // value type declared nowhere; no built file reads the key (DrawingShapeReader, out, sets it)
            case 4182:
                return sprグ.const_0;
            case 4183:
                return sprグ.const_0;
            case 4184:
                return sprゲ.const_0;
#endif
            case 4185:
            case 4186:
            case 4187:
            case 4188:
            case 4189:
            case 4190:
            case 4191:
            case 4192:
            case 4193:
            case 4194:
            case 4195:
            case 4196:
            case 4197:
            case 4198:
                return 0;
            case 4199:
                return string.Empty;
            case 4200:
                return new sprぎ(this, 4200);
            case 4201:
                return 0.0;
            case 4202:
                return 0;
            case 4203:
                return 0;
            case 4204:
                return UnitConverter.DoubleToFixed(1.0);
            case 5000:
                // The identifier default is the all-zero GUID string held in EmptyGuid.
                return EmptyGuid;
            case 5010:
                return string.Empty;
            case 5510:
                return false;
            case 5520:
                return false;
            case 5530:
                return WelriTec.Core.DataStreamParser.Escher.FlipOrientation.None;
            case 5531:
                return WelriTec.Core.DataStreamParser.Escher.RectAlignment.TopLeft;
            case 5532:
                return 1000;
            case 5533:
                return 1000;
            case 5534:
                return 0;
            case 5535:
                return 0;
            case 6000:
                return false;
            case 6001:
                return 0;
            case 6002:
                return 0;
            case 6003:
                return 0;
            case 6004:
                return 0;
            case 6005:
                return 0;
            case 6006:
                return string.Empty;
            case 6007:
                return 0;
            case 6008:
                return 0;
            case 6009:
                return 0;
            case 6010:
                return new sprぎ(this, 6010);
            case 6011:
                return ShapeType.NonPrimitive;
#if WELRITEC_SHAPEATTRIBUTES_DRAWINGML3D_UNUSED // value type declared nowhere; no built file reads the key (DrawingShapeReader, out, sets it)
            case 6012:
                return new List<sprこ>();
#endif
            case 6013:
                return 0;
            case 6014:
                return 0;
            case 6015:
                return new sprぎ(this, 6015);
            case 6016:
                return false;
            case 6018:
                return string.Empty;
#if WELRITEC_SHAPEATTRIBUTES_DRAWINGML3D_UNUSED // value type declared nowhere; no built file reads the key (DrawingShapeReader, out, sets it)
            case 6020:
                return new sprぐ();
            case 6021:
                return new sprぐ();
            case 6022:
                return new sprぐ();
            case 6023:
                return new sprぐ();
            case 6024:
                return new sprぐ();
            case 6025:
                return new sprぐ();
            case 6026:
                return new sprぐ();
            case 6027:
                return new sprぐ();
            case 6028:
                return new sprぐ();
            case 6029:
                return new sprけ();
            case 6030:
                return new List<sprげ>();
#endif
            case 6040:
                return new sprぎ(this, 6040);
            case 6041:
                return 0;
            case 6042:
                return new sprぎ(this, 6042);
            case 6043:
                return 0;
            case 6044:
                return 0;
            case 6045:
                return 0;
            case 6046:
                return ShapeHorizontalAlignment.Left;
            case 6047:
                return string.Empty;
            case 6050:
                return new sprぎ(this, 6050);
            case 6051:
                return new sprぎ(this, 6051);
            case 6052:
                return new sprぎ(this, 6052);
            case 6053:
                return new sprぎ(this, 6053);
#if WELRITEC_SHAPEATTRIBUTES_DRAWINGML3D_UNUSED // value type declared nowhere; no built file reads the key (DrawingShapeReader, out, sets it)
            case 6054:
                return sprケ.const_19;
#endif
            case 6060:
                return 100f;
            case 6061:
                return 100f;
            default:
                throw new NotImplementedException(string.Format("ShapePr {0} keys no implementation. ", int_10));
        }
    }

    /// <summary>
    /// The wrap polygon is a closed square: five points where the last repeats the first, with
    /// corners at 0 and 21535 on each axis.
    /// </summary>
    private AttributePair[] CreateDefaultWrapPolygon()
    {
        AttributePair[] points = new AttributePair[5];
        points[0] = new AttributePair(0, 0);
        points[1] = new AttributePair(0, 21535);
        points[2] = new AttributePair(21535, 21535);
        points[3] = new AttributePair(21535, 0);
        points[4] = new AttributePair(0, 0);
        return points;
    }

    /// <summary>
    /// Reads a key's value from the shared default instance; since that instance never has values
    /// set here, the result comes from GetDefValue, and an unknown key throws
    /// NotImplementedException.
    /// </summary>
    internal static object GetDefault(int int_10)
    {
        return defaultInstance.GetPropertyValue(int_10);
    }

    /// <summary>
    /// Runs before the first use of the type, so defaultInstance is never null when GetDefault
    /// reads it.
    /// </summary>
    static ShapeAttributes()
    {
        defaultInstance = new ShapeAttributes();
    }
}
