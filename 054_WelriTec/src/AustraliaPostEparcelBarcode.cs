/*
 * Checks a 29-character eParcel code text against a fixed field layout, then hands it to the base
 * barcode preparation. Prepare calls ValidateCodeText first, so any malformed input throws a
 * ValidationException before vmethod_9 or base.Prepare run. After validation, Prepare passes
 * vmethod_9 a label built from characters 8 through 23. Those characters span the merchant
 * location ID, consignment suffix, article suffix, service code, last article indicator and check
 * digit (3+7+2+2+1+1 = 16 characters). The result is whatever base.Prepare produces from the
 * unchanged code text.
 */
using System;
using System.ComponentModel.DataAnnotations;

internal class AustraliaPostEparcelBarcode : BarcodeBase
{
	internal AustraliaPostEparcelBarcode(BarcodeOptions e) : base(e)
	{
	}

	internal override string Prepare(string codeText)
	{
		this.ValidateCodeText(codeText);
		// Substring(8, 16) cannot run past the end because validation has already required exactly
		// 29 characters; starting at index 8 and taking 16 ends at index 23, before the available
		// character and postcode.
		this.vmethod_9("AP Article ID: " + codeText.Substring(8, 16));
		return base.Prepare(codeText);
	}

	/// <summary>
	/// Slices the code text at fixed offsets and checks the fields in order, throwing on the first
	/// failure. Each message is the header, then the separator twice, then the field-specific text.
	/// </summary>
	private void ValidateCodeText(string codeText)
	{
		string header = string.Format("Invalid code text for australian post eparcel barcode.", Array.Empty<object>());
		string separator = RtfConstants.string_4;
		// A null codeText throws NullReferenceException here rather than ValidationException. This
		// length check must come first, since every Substring below assumes exactly 29 characters.
		if (codeText.Length != 29)
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Code text length should be 29.", header, separator));
		}
		// The offsets tile the whole string: 3+3+2+3+7+2+2+1+1+1+4 = 29, so the postcode slice
		// starting at index 25 with length 4 ends on the last character.
		string trigger = codeText.Substring(0, 3);
		string applicationId = codeText.Substring(3, 3);
		string productCode = codeText.Substring(6, 2);
		string merchantLocationId = codeText.Substring(8, 3);
		string consignmentSuffix = codeText.Substring(11, 7);
		string articleSuffix = codeText.Substring(18, 2);
		string serviceCode = codeText.Substring(20, 2);
		string lastArticleIndicator = codeText.Substring(22, 1);
		string checkDigit = codeText.Substring(23, 1);
		string availableCharacter = codeText.Substring(24, 1);
		string postcode = codeText.Substring(25, 4);
		if (trigger != "997")
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Australia Post ID/RSD Trigger must be 997.", header, separator));
		}
		if (!Validator.smethod_6(applicationId))
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Invalid  RSD Application ID.", header, separator));
		}
		if (applicationId.Length != 3)
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Invalid  RSD Application ID.", header, separator));
		}
		if (!Validator.smethod_6(productCode))
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Invalid Product Code.", header, separator));
		}
		if (productCode.Length != 2)
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Invalid Product Code.", header, separator));
		}
		// Unlike the other fields, the merchant location ID is checked with smethod_9 and a true
		// flag instead of smethod_6.
		if (!Validator.smethod_9(merchantLocationId, true))
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Invalid Merchant Location ID.", header, separator));
		}
		if (merchantLocationId.Length != 3)
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Invalid Merchant Location ID.", header, separator));
		}
		if (!Validator.smethod_6(consignmentSuffix))
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Invalid Consignment Suffix.", header, separator));
		}
		if (consignmentSuffix.Length != 7)
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Invalid Consignment Suffix.", header, separator));
		}
		if (!Validator.smethod_6(articleSuffix))
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Invalid Article Suffix.", header, separator));
		}
		if (articleSuffix.Length != 2)
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Invalid Article Suffix.", header, separator));
		}
		if (!Validator.smethod_6(serviceCode))
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Invalid Service Code.", header, separator));
		}
		if (serviceCode.Length != 2)
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Invalid Service Code.", header, separator));
		}
		if (!Validator.smethod_6(lastArticleIndicator))
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Invalid Last Article Indicator.", header, separator));
		}
		if (lastArticleIndicator.Length != 1)
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Invalid Last Article Indicator.", header, separator));
		}
		if (!Validator.smethod_6(checkDigit))
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Invalid Human readable check digit.", header, separator));
		}
		if (checkDigit.Length != 1)
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Invalid Human readable check digit.", header, separator));
		}
		// Only the single character 0 is accepted here, and no Validator call is made for this
		// field.
		if (availableCharacter != "0")
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Available character should be 0.", header, separator));
		}
		// Both conditions are combined in one test, so either failure produces the same postcode
		// message.
		if (!Validator.smethod_6(postcode) || postcode.Length != 4)
		{
			throw new ValidationException(string.Format("{1}{2}{2}{0}", "Invalid Destination postcode.", header, separator));
		}
	}
}
