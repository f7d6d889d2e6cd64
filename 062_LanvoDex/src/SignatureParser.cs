/*
 * Chooses a signer for a signature dictionary by its subfilter name. One subfilter builds a
 * DigitalSignatureHandler from signature and certificate strings, and two others build SignedData,
 * differing only in a boolean flag. Every lookup key and message is decoded with key 7.
 */
using System;

using LanvoDex.Actions;

internal class SignatureParser
{
	public static IPayloadCodec ParseSigner(PdfDictionary dictionary)
	{
		int key = 7;
		try
		{
			string subFilter = (dictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfName).Value;
			if (subFilter == PdfNamedAction.DecryptString("", key))
			{
				// The certificate entry may be an array, whose first string is used, or a single
				// string. If it is absent, the certificate stays null.
				string certificate = null;
				if (dictionary.Get(PdfNamedAction.DecryptString("", key)) != null)
				{
					if (dictionary.Get(PdfNamedAction.DecryptString("", key)) is PdfArray)
					{
						certificate = ((dictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfArray).GetAt(0) as PdfString).Decode();
					}
					else
					{
						certificate = (dictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfString).Decode();
					}
				}
				return new DigitalSignatureHandler((dictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfString).Decode(), certificate);
			}
			if (subFilter == PdfNamedAction.DecryptString("", key))
			{
				return new SignatureUtilities.SignedData((dictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfString).Text, false);
			}
			if (subFilter == PdfNamedAction.DecryptString("", key))
			{
				dictionary.Get(PdfNamedAction.DecryptString("", key));
				return new SignatureUtilities.SignedData((dictionary.Get(PdfNamedAction.DecryptString("", key)) as PdfString).Text, true);
			}
			// This exception is caught below and replaced, so the subfilter value never reaches
			// the caller.
			throw new ApplicationException(string.Format(PdfNamedAction.DecryptString("", key), subFilter));
		}
		catch (Exception)
		{
			// Every failure, including missing entries that make a cast return null, surfaces as
			// one generic ApplicationException.
			throw new ApplicationException(PdfNamedAction.DecryptString("", key));
		}
	}
}
