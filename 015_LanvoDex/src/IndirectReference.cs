/*
 * Identifies an indirect PDF object by object and generation number and writes itself out as a
 * formatted reference string. Equals and == both treat two references as equal exactly when both
 * numbers match. The status, set flag and load count are plain fields kept alongside the numbers.
 */
using System;
using System.Globalization;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.IO;

internal class IndirectReference : IFlagHolder
{
	public readonly long ObjectNumber;

	public readonly int GenerationNumber;

	private PrimitiveStatus status;

	private bool isSet;

	private int loadCount;

	[System.Runtime.CompilerServices.SpecialName]
	public PrimitiveStatus GetStatus()
	{
		return status;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetStatus(PrimitiveStatus value)
	{
		status = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public bool IsSet()
	{
		return isSet;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetIsSet(bool value)
	{
		isSet = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public int GetLoadCount()
	{
		return loadCount;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetLoadCount(int value)
	{
		loadCount = value;
	}

	public override string ToString4()
	{
		return string.Format(PdfNamedAction.b("\u3c3b", 9), ObjectNumber, GenerationNumber);
	}

	public override bool Equals(object obj)
	{
		IndirectReference other = obj as IndirectReference;
		if (other == null)
		{
			return false;
		}
		if (other.ObjectNumber != ObjectNumber)
		{
			return false;
		}
		return other.GenerationNumber == GenerationNumber;
	}

	public override int GetHashCode()
	{
		// Because + binds tighter than <<, the sum is shifted 24 bits as a long and then cut to
		// int, which keeps only the sum's low 8 bits: 1 and 0 give 16777216, and so do 257 and 0.
		return (int)(ObjectNumber + GenerationNumber << 24);
	}

	public static bool operator ==(IndirectReference left, IndirectReference right)
	{
		if (object.ReferenceEquals(left, null) || object.ReferenceEquals(right, null))
		{
			return object.ReferenceEquals(left, right);
		}
		if (left.ObjectNumber != right.ObjectNumber)
		{
			return false;
		}
		return left.GenerationNumber == right.GenerationNumber;
	}

	public static bool operator !=(IndirectReference left, IndirectReference right)
	{
		return !(left == right);
	}

	public void Save(PdfWriter2 writer)
	{
		writer.Write(ToString4());
	}

	public IndirectReference(long objectNumber, int generationNumber)
	{
		ObjectNumber = objectNumber;
		GenerationNumber = generationNumber;
	}

	public IndirectReference(string objectNumber, string generationNumber)
	{
		// Integer-style parsing in the invariant culture accepts an optional sign and surrounding
		// white space. Text such as "12.0" or "1,000" fails and throws ArgumentException.
		if (!double.TryParse(objectNumber, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result))
		{
			throw new ArgumentException(PdfNamedAction.b("\u3c70", 9), PdfNamedAction.b("\u3c70", 9));
		}
		if (!double.TryParse(generationNumber, NumberStyles.Integer, CultureInfo.InvariantCulture, out var result2))
		{
			throw new ArgumentException(PdfNamedAction.b("\u3c70", 9), PdfNamedAction.b("\u3c70", 9));
		}
		// Both values are parsed as double and then narrowed to int before they are stored.
		ObjectNumber = (int)result;
		GenerationNumber = (int)result2;
	}
}
