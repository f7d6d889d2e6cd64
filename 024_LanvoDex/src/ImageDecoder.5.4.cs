/*
 * Reads a color space given as a name, a bracketed string, an array or a reference, and records
 * what it finds in decoder fields: aofr, componentCount, alternateColorSpace, tintFunction,
 * iccProfile, channelScales and decodedData. For Indexed (or the decoded alternative name),
 * ReadColorSpaceName calls itself once on the base color space with readIndexedData false, so the
 * recursion stops there. The componentCount left by the base then decides whether ReadLookupData
 * loads the lookup table. The other helpers read the "C" and "D" resource entries and a number
 * from resources, and create color spaces by name.
 */
using System;
using System.Collections.Generic;

using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.General.Render.Function;

internal partial class ImageDecoder
{
	/// <summary>
	/// Returns the color space name, or an empty string when no name is found, and sets fields as
	/// side effects. componentCount is a code, not a channel count: gray is 0, CMYK 1, RGB 2,
	/// indexed with a loaded lookup 3, and Separation 4.
	/// </summary>
	private string ReadColorSpaceName(PdfObject colorSpaceObject, bool readIndexedData)
	{
		string text = string.Empty;
		if (colorSpaceObject is PdfString)
		{
			string value = ((PdfString)colorSpaceObject).GetText();
			// A string such as "[/Indexed /DeviceRGB 255 x]" loses its outer brackets and is
			// parsed as an array, so it takes the array path below.
			if (value.Length > 0 && value[0] == '[' && value[value.Length - 1] == ']')
			{
				value = value.Substring(1, value.Length - 2);
				colorSpaceObject = this.ParseArray(value);
			}
		}

		if (colorSpaceObject is PdfName || colorSpaceObject is PdfString)
		{
			if (colorSpaceObject is PdfName)
			{
				text = ((PdfName)colorSpaceObject).GetValue();
			}
			else
			{
				text = ((PdfString)colorSpaceObject).GetText();
			}

			if (text == "DeviceGray" || text == "CalGray")
			{
				// This rounds bits up to whole bytes. For example, Resolution 3 and 1 bit per
				// component give (3 + 7) / 8 = 1.
				aofr = ((int)this.Resolution() * this.BitsPerComponent() + 7) / 8;
				componentCount = 0;
			}
			else if (text == "DeviceCMYK")
			{
				// CMYK sets only componentCount and leaves aofr as it was.
				componentCount = 1;
			}
			else if (text == "DeviceRGB")
			{
				// Three components per sample. For example, Resolution 10 and 8 bits give (240 +
				// 7) / 8 = 30.
				aofr = ((int)this.Resolution() * this.BitsPerComponent() * 3 + 7) / 8;
				componentCount = 2;
			}
			// Names other than those handled above are returned without changing any state.
			return text;
		}

		PdfArray array;
		if (colorSpaceObject is PdfArray)
		{
			array = colorSpaceObject as PdfArray;
		}
		else
		{
			array = (colorSpaceObject as PdfReference).Resolve() as PdfArray;
		}
		if (array == null)
		{
			return text;
		}

		string name = string.Empty;
		if (array.GetElement(0) is PdfName)
		{
			name = (array.GetElement(0) as PdfName).GetValue();
		}
		text = name;

		if (name == "Separation")
		{
			// Separation arrays store the alternate space at index 2 and the tint transform at
			// index 3.
			alternateColorSpace = PDFColorSpace.Create(array.GetElement(2), (PdfDictionary)null);
			tintFunction = PDFFunction.Create(array.GetElement(3));
			componentCount = 4;
		}
		else if (name == "ICCBased")
		{
			PdfStream profile;
			if (array.GetElement(1) is PdfStream)
			{
				profile = array.GetElement(1) as PdfStream;
			}
			else
			{
				profile = (array.GetElement(1) as PdfReference).Resolve() as PdfStream;
			}
			// The profile stream's dictionary value under this key selects 1, 3 or 4 components.
			// Any other count leaves every field unchanged.
			int count = (MatrixHelper.GetDictionaryValue((PdfObject)profile, PdfNamedAction.DecodeString("", 11)) as PdfNumber).IntValue();
			if (count == 1)
			{
				aofr = (int)(this.Resolution() * this.BitsPerComponent() + 7f) / 8;
				profile.Decompress();
				componentCount = 0;
				iccProfile = profile.GetData();
			}
			else if (count == 3)
			{
				aofr = (int)(this.Resolution() * this.BitsPerComponent() * 3f + 7f) / 8;
				componentCount = 2;
				profile.Decompress();
				iccProfile = profile.GetData();
			}
			else if (count == 4)
			{
				aofr = (int)(this.Resolution() * this.BitsPerComponent() * 4f + 7f) / 8;
				componentCount = 1;
				profile.Decompress();
				iccProfile = profile.GetData();
			}
			// This returns the array's first name directly, skipping the common return at the end.
			return (array.GetElement(0) as PdfName).GetValue();
		}
		else if (name == "CalGray")
		{
			aofr = (int)(this.Resolution() * this.BitsPerComponent() + 7f) / 8;
			componentCount = 0;
			if (array.Count() == 2)
			{
				PdfDictionary dictionary = new PdfDictionary();
				if (array.GetElement(1) is PdfDictionary)
				{
					dictionary = array.GetElement(1) as PdfDictionary;
				}
				else if (array.GetElement(1) is PdfReference)
				{
					dictionary = (array.GetElement(1) as PdfReference).Resolve() as PdfDictionary;
				}
				if (dictionary != null && dictionary.ContainsName("1 0 0 -1 0 1") && dictionary.GetEntry("1 0 0 -1 0 1") is PdfArray)
				{
					PdfArray values = dictionary.GetEntry("1 0 0 -1 0 1") as PdfArray;
					if (values.Count() >= 3)
					{
						// The array is sized to the entry's length, but only the first three
						// values are filled. Any further slots stay 0.
						channelScales = new float[values.Count()];
						channelScales[0] = (values.GetElement(0) as PdfNumber).FloatValue();
						channelScales[1] = (values.GetElement(1) as PdfNumber).FloatValue();
						channelScales[2] = (values.GetElement(2) as PdfNumber).FloatValue();
					}
				}
			}
		}
		else if (name == "CalRGB")
		{
			// Bit depths other than 1, 8 and 16 leave aofr and componentCount untouched.
			if (this.BitsPerComponent() == 1 || this.BitsPerComponent() == 8 || this.BitsPerComponent() == 16)
			{
				aofr = (int)(this.Resolution() * this.BitsPerComponent() * 3f + 7f) / 8;
				componentCount = 2;
			}
		}
		else if (name == "Indexed" || name == PdfNamedAction.DecodeString("", 11))
		{
			if (readIndexedData)
			{
				string baseName = string.Empty;
				if (array.GetElement(1) is PdfReference)
				{
					// With readIndexedData false, an Indexed base only returns its name and sets
					// no lookup data.
					baseName = this.ReadColorSpaceName((array.GetElement(1) as PdfReference).Resolve(), false);
				}
				else
				{
					baseName = this.ReadColorSpaceName(array.GetElement(1), false);
				}
				if (baseName == "Lab")
				{
					// A Lab base is treated like RGB, so its lookup is read and componentCount
					// becomes 3.
					componentCount = 2;
				}

				// These branches follow one another rather than forming an else chain. Only the 2
				// case changes componentCount, and it moves it to 3, so that later check cannot
				// match again.
				if (componentCount == 0 || componentCount == 4)
				{
					this.ReadLookupData(array.GetElement(3));
				}
				if (componentCount == 1)
				{
					this.ReadLookupData(array.GetElement(3));
				}
				if (componentCount == 2)
				{
					this.ReadLookupData(array.GetElement(3));
					componentCount = 3;
				}
			}
		}
		return text;
	}

	/// <summary>
	/// Stores the indexed lookup table in decodedData and then resets aofr for one component per
	/// sample, overriding the row size set by the base color space.
	/// </summary>
	private void ReadLookupData(PdfObject entry)
	{
		PdfObject lookup;
		if (entry is PdfReference)
		{
			lookup = (entry as PdfReference).Resolve();
		}
		else
		{
			lookup = entry;
		}

		if (lookup is PdfString)
		{
			byte[] raw = ((PdfString)lookup).GetRawBytes();
			// For a string of at least 10 bytes whose text starts with "ICC", the first 10 bytes
			// are dropped. An object that is neither a string nor a stream leaves decodedData
			// unchanged.
			if (raw.Length >= 10 && (lookup as PdfString).GetText().StartsWith("ICC"))
			{
				decodedData = new byte[raw.Length - 10];
				Array.Copy(raw, 10, decodedData, 0, raw.Length - 10);
			}
			else
			{
				decodedData = ((PdfString)lookup).GetBytes();
			}
		}
		else if (lookup is PdfStream)
		{
			(lookup as PdfStream).Decompress();
			decodedData = (lookup as PdfStream).GetData();
		}
		aofr = (int)(this.Resolution() * this.BitsPerComponent() + 7f) / 8;
	}

	/// <summary>
	/// Returns the "C" entry as a name, or the first element of an array entry. Otherwise it
	/// returns an empty string. A reference is resolved once.
	/// </summary>
	private string ReadFirstName()
	{
		string result = string.Empty;
		if (this.resources != null && this.resources.ContainsName("C"))
		{
			PdfObject entry = this.resources.GetEntry("C");
			if (entry is PdfReference)
			{
				entry = (this.resources.GetEntry("C") as PdfReference).Resolve();
			}
			if (entry is PdfName)
			{
				return (entry as PdfName).GetValue();
			}
			if (entry is PdfArray)
			{
				result = ((entry as PdfArray).GetElement(0) as PdfName).GetValue();
			}
		}
		return result;
	}

	/// <summary>
	/// Collects names from the "D" entry, which may be a name, a string, an array, or a reference
	/// to an array. Only one branch matches, because the entry has a single type.
	/// </summary>
	private string[] ReadNameList()
	{
		List<string> list = new List<string>();
		if (this.resources == null || !this.resources.ContainsName("D"))
		{
			return list.ToArray();
		}

		if (this.resources.GetEntry("D") is PdfName)
		{
			list.Add((this.resources.GetEntry("D") as PdfName).GetValue());
		}
		if (this.resources.GetEntry("D") is PdfString)
		{
			string text = (this.resources.GetEntry("D") as PdfString).GetText();
			text = text.Replace(PdfNamedAction.DecodeString("", 14), "");
			text = text.Replace(PdfNamedAction.DecodeString("", 14), "");
			text = text.Replace(PdfNamedAction.DecodeString("", 14), "");
			// Consecutive spaces produce empty strings, and these are kept in the list.
			string[] array = text.Split(new char[] { ' ' });
			foreach (string value in array)
			{
				list.Add(value);
			}
		}
		if (this.resources.GetEntry("D") is PdfArray)
		{
			PdfArray names = this.resources.GetEntry("D") as PdfArray;
			for (int i = 0; i < names.Count(); i++)
			{
				list.Add((names.GetElement(i) as PdfName).GetValue());
			}
		}
		if (this.resources.GetEntry("D") is PdfReference)
		{
			PdfObject obj = (this.resources.GetEntry("D") as PdfReference).Resolve();
			if (obj is PdfArray)
			{
				PdfArray names = obj as PdfArray;
				for (int i = 0; i < names.Count(); i++)
				{
					list.Add((names.GetElement(i) as PdfName).GetValue());
				}
			}
		}
		return list.ToArray();
	}

	/// <summary>
	/// Returns 0 when resources is null or lacks the key. Otherwise it reads a number stored
	/// directly or behind a reference.
	/// </summary>
	private float ReadNumber()
	{
		float num = 0f;
		if (this.resources != null && this.resources.ContainsName(PdfNamedAction.DecodeString("BNl@Gl2I:lk;t=Q", 4)))
		{
			PdfObject entry = this.resources.GetEntry(PdfNamedAction.DecodeString("BNl@Gl2I:lk;t=T", 4));
			PdfReference reference = entry as PdfReference;
			if (reference != null)
			{
				PdfObject value = reference.Resolve();
				num = (value as PdfNumber).FloatValue();
			}
			else
			{
				num = (this.resources.GetEntry(PdfNamedAction.DecodeString("BNl@Gl2I:lk;t=R", 4)) as PdfNumber).FloatValue();
			}
		}
		return num;
	}

	/// <summary>
	/// Any exception from PDFColorSpace.Create is swallowed, so callers get null instead of an
	/// error.
	/// </summary>
	internal PDFColorSpace GetColorSpace(string name)
	{
		PDFColorSpace pDFColorSpace = null;
		try
		{
			pDFColorSpace = PDFColorSpace.Create(new PdfName(name), this.resources);
		}
		catch (Exception)
		{
		}
		return pDFColorSpace;
	}
}
