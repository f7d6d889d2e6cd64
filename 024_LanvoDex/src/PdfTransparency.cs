/*
 * Stores stroke alpha, fill alpha and blend mode in a PdfDictionary that brush code reads through
 * IBrushProvider.Dictionary2. The properties read those values back for comparison. The
 * constructor checks the values and, for PDF/A-1b, adjusts them before writing them.
 */
using System;

using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;

internal class PdfTransparency : IBrushProvider
{
	public float FillAlpha
	{
		get { return GetNumber(PdfNamedAction.b("", 15)); }
	}

	public float StrokeAlpha
	{
		get { return GetNumber(PdfNamedAction.b("", 10)); }
	}

	public PdfBlendMode BlendMode
	{
		get
		{
			string name = GetName(PdfNamedAction.b("", 16));
			// Parsing ignores case; if the entry is absent, GetName returns null and Enum.Parse
			// throws.
			return (PdfBlendMode)Enum.Parse(typeof(PdfBlendMode), name, true);
		}
	}

	PdfDictionary _dictionary = new PdfDictionary();

	public PdfTransparency(float stroke, float fill, PdfBlendMode mode)
	{
		// Only negative values are rejected; values above 1 pass unchanged.
		if (stroke < 0f)
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 11), PdfNamedAction.b("", 11));

		if (fill < 0f)
			throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 11), PdfNamedAction.b("", 11));

		// Under PDF/A-1b a zero alpha becomes 1 and any blend mode becomes Normal.
		if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
		{
			stroke = stroke == 0f ? 1f : stroke;
			fill = fill == 0f ? 1f : fill;
			if (mode != PdfBlendMode.Normal)
				mode = PdfBlendMode.Normal;
		}

		_dictionary.SetReal(PdfNamedAction.b("", 11), stroke);
		_dictionary.SetReal(PdfNamedAction.b("", 11), fill);
		_dictionary.SetName(PdfNamedAction.b("", 11), mode.ToString());
	}

	public override bool Equals(object obj)
	{
		bool result = false;
		if (obj != null)
		{
			PdfTransparency other = obj as PdfTransparency;
			if (other != null)
			{
				result = true;
				// Compares the three values read back from the dictionary, not object identity.
				result &= other.FillAlpha == FillAlpha;
				result &= other.StrokeAlpha == StrokeAlpha;
				result &= other.BlendMode == BlendMode;
			}
		}
		return result;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	float GetNumber(string key)
	{
		// A missing entry, or one that is not a PdfNumber, reads as 0.
		float result = 0f;
		PdfNumber number = _dictionary[key] as PdfNumber;
		if (number != null)
			result = number.FloatValue;
		return result;
	}

	string GetName(string key)
	{
		string result = null;
		PdfName name = _dictionary[key] as PdfName;
		if (name != null)
			result = name.Value;
		return result;
	}

	PdfObject IBrushProvider.Dictionary2
	{
		get { return _dictionary; }
	}
}
