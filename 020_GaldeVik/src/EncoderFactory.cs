/*
 * Turns an EncodingMode and text into the matching CheckDigitBase. CreateEncoder returns null for
 * null or blank text or for a mode that IsUnsupported rejects. Otherwise it delegates to Create,
 * which tests the mode against each case in order and throws sprᤩ when none matches.
 */
using System;
class EncoderFactory
{
public CheckDigitBase CreateEncoder(EncodingMode mode, string text)
{
if(text == null)
return null;
if(text.Trim() == "")
{
return null;
}
// This check runs before Create, so these modes yield null instead of reaching Create's throw.
if(IsUnsupported(mode))
return null;
return Create(mode, text);
}
private static CheckDigitBase Create(EncodingMode mode, string text)
{
// The repeated checks keep Create returning null for null or blank text on its own.
if(text == null)
return null;
if(text.Trim() == "")
return null;
EncodingMode a = mode;
// Modes are compared by exact equality, some as raw numeric values, and the first match decides.
if(a == (EncodingMode)67108864L)
return new TextEncoder(text);
if(a == EncodingMode.ᜈ)
return new UpcCheckDigit2(text);
if(a == EncodingMode.ᜆ)
return new Mod103CheckCharacter(text);
if(a == EncodingMode.ᜅ)
return new Code93Encoder(text);
if(a == (EncodingMode)2L)
return new Mod11DoubleCheckDigit(text);
if(a == (EncodingMode)33554432L)
return new CheckDigitCalculator2(text);
if(a == EncodingMode.ᜫ)
return new DerivedCheckDigitCalculator(text);
if(a == EncodingMode.Default2)
return new Gs1CheckDigit(text);
if(a == EncodingMode.ᜬ)
return new SimpleEncoder(text);
if(a == EncodingMode.ᜇ)
return new TextLabel2(text);
if(a == EncodingMode.ᜏ)
return new EanCheckDigit3(text);
if(a == EncodingMode.ᜑ)
return new EncodingException(text);
// This mode and the next one both yield a Code11Encoder.
if(a == EncodingMode.ᜩ)
return new Code11Encoder(text);
if(a == EncodingMode.ᜪ)
return new Code11Encoder(text);
if(a == EncodingMode.ᜄ)
return new Code93Checksum(text);
if(a == EncodingMode.ᜰ)
return new Mod11CheckDigit(text);
if(a == EncodingMode.ᜮ)
return new Code11CheckDigit(text);
if(a == EncodingMode.ᜌ)
return new ExtendedStringInput(text);
if(a == EncodingMode.ᜉ)
return new Mod103CheckCharacterAlias(text);
if(a == EncodingMode.ᜊ)
return new StringInputBase(text);
if(a == EncodingMode.ᜋ)
return new IsbnCheckDigit(text);
if(a == EncodingMode.ᜐ)
return new Mod10Checksum(text);
if(a == (EncodingMode)4L)
return new Code39Encoder(text);
if(a == (EncodingMode)262144L)
return new WrappedStringInput(text);
if(a == (EncodingMode)1048576L)
return new Ean13Checksum(text);
if(a == (EncodingMode)2097152L)
return new TextLabel(text);
if(a == (EncodingMode)8388608L)
return new CheckDigitCalculator4(text);
if(a == (EncodingMode)16777216L)
return new VinCheckDigit(text);
if(a == (EncodingMode)134217728L)
return new LuhnChecksum(text);
if(a == (EncodingMode)268435456L)
return new Mod11CheckDigit3(text);
int key = 15;
// Any mode without a case here, including values outside the listed ones, throws sprᤩ.
throw new sprᤩ(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", key));
}
private static bool IsUnsupported(EncodingMode mode)
{
EncodingMode a;
a = mode;
// Three modes are treated as unsupported: ᜀ and the raw values 4194304 and 536870912.
if(a == EncodingMode.ᜀ)
return true;
if(a == (EncodingMode)4194304L)
return true;
if(a == (EncodingMode)536870912L)
return true;
return false;
}
}
