/// <summary>
/// Turns a CodeValue into a new encoder bound to the given BarcodeControl, picking the EncoderBase
/// subclass from a fixed switch of thirty-four cases. The class holds no state and cannot be
/// instantiated, so callers reach it only through the static Create method. Any value outside the
/// switch ends in a BarcodeEncodingException rather than a null result.
/// </summary>
internal class ControlFactory
{
    /// <summary>
    /// Private, so the factory is used only through its static member and never as an instance.
    /// </summary>
    private ControlFactory()
    {
    }

    /// <summary>
    /// Each call constructs a fresh encoder, so two calls with the same value never share an
    /// instance; the control is handed straight to the encoder's constructor, and Create itself
    /// does not check it for null.
    /// </summary>
    internal static EncoderBase Create(CodeValue codeValue, BarcodeControl control)
    {
        // The switch has no default branch: a matching case returns at once, and only an unmatched
        // value reaches the throw after the switch.
        switch (codeValue)
        {
            // The case, not the class name, decides the encoder: for example CodeValue.Code39
            // yields a CodabarEncoder and CodeValue.Codabar yields a BarcodeTextRenderer.
            case CodeValue.Code39:
                return new CodabarEncoder(control);
            case CodeValue.Vin:
                return new VinCodeEncoder(control);
            case CodeValue.Code39Extended:
                return new Code93Encoder3(control);
            case CodeValue.Code93Extended:
                return new Code39Encoder2(control);
            case CodeValue.Code11:
                return new BarcodeTextEncoder(control);
            case CodeValue.Aztec:
                return new EncodedTextDecoder(control);
            case CodeValue.Ean8:
                return new Code128Encoder(control);
            case CodeValue.Msi:
                return new Ean8Barcode(control);
            case CodeValue.Codabar:
                return new BarcodeTextRenderer(control);
            case CodeValue.Pharmacode:
                return new BarcodeEncoder6(control);
            case CodeValue.Code32:
                return new EncodedBarcode(control);
            case CodeValue.IndustrialTwoOfFive:
                return new PrefixedTextEncoder(control);
            case CodeValue.RoyalMail:
                return new BarcodeWriter(control);
            case CodeValue.Ean13:
                return new BarcodeEncoder2(control);
            case CodeValue.Code93:
                return new PrefixedEncoder(control);
            case CodeValue.Gs1:
                return new SymbolEncoder2(control);
            case CodeValue.Postnet:
                return new PatternEncoder(control);
            case CodeValue.Code128:
                return new CodeJoiner(control);
            case CodeValue.Ean128:
                return new ChecksumEncoder(control);
            case CodeValue.Ean14:
                return new BarcodeDrawer(control);
            case CodeValue.Itf14:
                return new TextFilter(control);
            case CodeValue.Itf6:
                return new BarcodeEncoder3(control);
            case CodeValue.Upce:
                return new Code93ChecksumEncoder(control);
            case CodeValue.Planet:
                return new DigitPairEncoder(control);
            case CodeValue.DataMatrix:
                return new FormattedEncoder(control);
            case CodeValue.Pdf417:
                return new CheckDigitEncoder(control);
            case CodeValue.Rss14:
                return new Code93Barcode(control);
            case CodeValue.Leitcode:
                return new BarCodeEncoder(control);
            case CodeValue.SingaporePost:
                return new CheckDigitBarcode(control);
            case CodeValue.Ean5:
                return new SymbolEncoder(control);
            case CodeValue.UpcaSupplement:
                return new BarcodeStepper(control);
            case CodeValue.Gs1Databar:
                return new Gs1Encoder(control);
            case CodeValue.Isbn:
                return new BarCodeHtmlRenderer(control);
            case CodeValue.SwissPost:
                return new Code128Encoder3(control);
        }
        // The encoders of the other symbologies stand in no folder: they fall through to this error.
        throw new BarcodeEncodingException(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 8));
    }
}
