/*
 * Subclass of SymbolEncoder2 that overrides only the leading and trailing strings wrapped around
 * the digit patterns Decode produces.
 */
using System;

internal class ChecksumEncoder:SymbolEncoder2
{
	internal ChecksumEncoder(BarcodeControl txt) : base(txt)
	{
	}
	internal override String LeadingCode()
	{
		int len=1;
		return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len);
	}
	internal override String TrailingCode()
	{
		int len=3;
		return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("",len);
	}
}
