/*
 * Turns a symbology value and input text into the matching EncodedSegment object. CreateBarcode
 * returns null for null text, whitespace-only text or CodeValue.None2, and otherwise hands off to
 * Create. Create's switch picks one concrete segment class per type and throws
 * BarcodeEncodingException for any type it has no case for. The instance and static aliases at the
 * top only forward to CreateBarcode or IsSupported, so callers can use any of them
 * interchangeably. IsSupported answers from its own fixed list of fourteen types and does not
 * consult Create.
 */
using System;
using GaldeVik.WebUI;

internal class CheckDigitCalculator
{
    // The same members in the call forms the encoders use.
    internal EncodedSegment Calculate(CodeValue type, string text) { return CreateBarcode(type, text); }
    internal EncodedSegment CreateSegment(CodeValue type, string text) { return CreateBarcode(type, text); }
    internal EncodedSegment ᜁ(CodeValue type, string text) { return CreateBarcode(type, text); }
    /// <summary>
    /// Every static alias returns IsSupported unchanged, so all six give the same answer for any
    /// type whatever their names suggest.
    /// </summary>
    internal static bool IsMandatory(CodeValue type) { return IsSupported(type); }
    internal static bool IsChecksumRequired(CodeValue type) { return IsSupported(type); }
    internal static bool HasInvalidLength(CodeValue type) { return IsSupported(type); }
    internal static bool IsRestricted(CodeValue type) { return IsSupported(type); }
    internal static bool RequiresCheckDigit(CodeValue type) { return IsSupported(type); }
    internal static bool ᜀ(CodeValue type) { return IsSupported(type); }

    public EncodedSegment CreateBarcode(CodeValue type, string text)
    {
        // Null and blank text yield null instead of a segment, so callers must check the result
        // before using it.
        if (text == null)
        {
            return null;
        }
        // Trim makes whitespace-only input count as blank: "   " returns null, while " 12 " is
        // passed on with its spaces still in place.
        if (text.Trim() == "")
        {
            return null;
        }
        // None2 has no case in Create, so without this check it would fall through to the
        // exception instead of returning null.
        if (IsNone(type))
        {
            return null;
        }
        return Create(type, text);
    }

    /// <summary>
    /// Repeats the null and blank guards, so it returns null for them even when it is reached
    /// without going through CreateBarcode.
    /// </summary>
    private static EncodedSegment Create(CodeValue type, string text)
    {
        if (text == null)
        {
            return null;
        }
        if (text.Trim() == "")
        {
            return null;
        }
        // Some types share a class: Ean8 and Gs1 both build EanCheckDigit, Postnet and Mod10 both
        // build Mod10CheckDigit, and Upca and UpcaSupplement both build UpcaBarcode.
        switch (type)
        {
            case CodeValue.Checksum:
                return new ChecksumBarcode(text);
            case CodeValue.Mod43:
                return new Mod43CheckDigit(text);
            case CodeValue.Code93Extended:
                return new CheckDigitGenerator(text);
            case CodeValue.Code11:
                return new Code93CheckDigit(text);
            case CodeValue.Aztec:
                return new Encoder2(text);
            case CodeValue.Ean8:
                return new EanCheckDigit(text);
            case CodeValue.Msi:
                return new BarcodeTextException(text);
            case CodeValue.Codabar:
                return new Ean13CheckDigit(text);
            case CodeValue.Pharmacode:
                return new Mod103ChecksumLevelOne(text);
            case CodeValue.QrCode:
                return new Mod103ChecksumLevelTwo(text);
            case CodeValue.Code32:
                return new InvalidBarcodeException(text);
            case CodeValue.IndustrialTwoOfFive:
                return new Mod103ChecksumLevelThree(text);
            case CodeValue.RoyalMail:
                return new TextSource(text);
            case CodeValue.Ean13:
                return new Ean13Barcode(text);
            case CodeValue.Code93:
                return new UpcACheckDigit(text);
            case CodeValue.Gs1:
                return new EanCheckDigit(text);
            case CodeValue.Postnet:
                return new Mod10CheckDigit(text);
            case CodeValue.ShortEan:
                return new ShortEanCheckDigit(text);
            case CodeValue.Parsed:
                return new ParseError(text);
            case CodeValue.Config:
                return new ConfigError(text);
            case CodeValue.Named:
                return new NamedSource(text);
            case CodeValue.Luhn:
                return new LuhnCheckDigit(text);
            case CodeValue.Vin:
                return new VinValidator(text);
            case CodeValue.WeightedMod10:
                return new WeightedMod10CheckDigit(text);
            case CodeValue.Extended:
                return new ExtendedBarcode(text);
            case CodeValue.Mod10:
                return new Mod10CheckDigit(text);
            case CodeValue.Mod11:
                return new Mod11Checksum(text);
            case CodeValue.Upca:
                return new UpcaBarcode(text);
            case CodeValue.UpcaSupplement:
                return new UpcaBarcode(text);
            case CodeValue.Code1282:
                return new Code128Barcode(text);
            case CodeValue.MaxiCode:
                return new Mod103ChecksumAlternate(text);
            case CodeValue.SwissPost:
                return new Mod11CheckDigit2(text);
        }
        // Reached only when no case matched the type; the message text comes from
        // BarCodeHtmlHelper.DecodeString.
        throw new BarcodeEncodingException(BarCodeHtmlHelper.DecodeString("", 0));
    }

    private static bool IsNone(CodeValue type)
    {
        if (type == CodeValue.None2)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Membership is fixed here and does not depend on Create: Checksum and Luhn, for instance,
    /// have segment classes but report false, while the fourteen listed types return true.
    /// </summary>
    internal static bool IsSupported(CodeValue type)
    {
        switch (type)
        {
            case CodeValue.Code11:
            case CodeValue.Aztec:
            case CodeValue.Ean8:
            case CodeValue.Msi:
            case CodeValue.Codabar:
            case CodeValue.Pharmacode:
            case CodeValue.QrCode:
            case CodeValue.Code32:
            case CodeValue.IndustrialTwoOfFive:
            case CodeValue.RoyalMail:
            case CodeValue.Ean13:
            case CodeValue.Code93:
            case CodeValue.MaxiCode:
            case CodeValue.SwissPost:
                return true;
            default:
                return false;
        }
    }
}
