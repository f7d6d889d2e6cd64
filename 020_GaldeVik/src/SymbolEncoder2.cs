/*
 * Decode filters the input, may append a checksum from CheckDigitCalculator, then joins
 * LeadingCode, one EncodePattern result per character and TrailingCode. Both wrapping strings are
 * virtual, so subclasses can replace them.
 */
using System;

internal class SymbolEncoder2:EncoderBase
{
	internal static String[] DigitCodes;
	internal SymbolEncoder2(BarcodeControl txt) : base(txt)
	{
		
	}
	internal override String Decode(String data)
	{
		String text,result,checksum;
		bool charSet;
		EncodedSegment segment;
		int len=3;
		// StartPattern serves as the set of allowed characters, and SetCodeText receives the text
		// before any checksum is added.
		text=EncodingTables.KeepCharsIn(data,EncodingTables.StartPattern);
		this.SetCodeText(text);
		result=this.LeadingCode();
		charSet=base.Source.Symbology==CodeValue.Char8;
		// Disabling the checksum is an error only for Char8, and only when a checksum is required.
		if (base.Theme==TokenKind.ForceDisable && charSet && CheckDigitCalculator.IsChecksumRequired(base.Source.Symbology))
		{
			throw new BarcodeEncodingException(String.Format(GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),base.Source.Symbology));
		}
		// The checksum is added when forced on, or in Auto mode for Char8. A null segment or null
		// checksum leaves the text unchanged.
		if (base.Theme==TokenKind.ForceEnable || (charSet && base.Theme==TokenKind.Auto))
		{
			segment=new CheckDigitCalculator().CreateSegment(base.Source.Symbology,text);
			if (segment!=null)
			{
				checksum=segment.GetChecksum();
				if (checksum!=null)
				{
					this.SetChecksumText(checksum);
					text+=checksum;
				}
			}
		}
		
		for(int i=0; i<text.Length;i++)
		{
			// Every character, the checksum included, must be a digit, or the DigitCodes lookup
			// throws IndexOutOfRangeException.
			result+=EncodingTables.EncodePattern(DigitCodes[text[i]-48]);
		}
		result+=this.TrailingCode();
		return result;
	}
	internal virtual String LeadingCode()
	{
		int len=0;
		return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len);
	}
	internal virtual String TrailingCode()
	{
		int len=3;
		return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len);
	}
	static SymbolEncoder2()
	{
		int len=17;
		DigitCodes = new String[]{GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len),GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len)};
	}
}
