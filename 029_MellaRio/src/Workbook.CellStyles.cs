/*
 * Compares, hashes, copies, clones and releases extended cell formats. CompareTo and
 * CompareRecords order two formats by the raw data of their records, after CompleteRecord has
 * filled in each record. CompareFormat, together with the ᜣ and ᜃ overrides, tests equality from
 * the gradient, the two fill colors and the records. CopyFormat runs six group helpers from source
 * to dest. Clone builds a detached copy whose record and color objects belong to it alone.
 */
using System.Linq;
using MellaRio;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class XlsExtendedFormat : MellaRio.Core.Spreadsheet.XlsObject, MellaRio.Core.Interfaces.IInternalAddtionalFormat, System.IComparable, MellaRio.Core.ICloneParent, System.IDisposable
{
	/// <summary>
	/// Only another XlsExtendedFormat can be compared; null or any other type throws
	/// ArgumentException. The ordering comes from CompareRecords.
	/// </summary>
	public int CompareTo(object obj)
	{
		var xfNew = obj as XlsExtendedFormat;

		if (xfNew == null)
		{
			throw new System.ArgumentException(RecordTableEnumerator.b("敉汋摍ㄏ텑윓", 12), RecordTableEnumerator.b("敉汋摍ㄏ텑윓", 12));
		}

		return CompareRecords((XlsExtendedFormat)xfNew);
	}

	/// <summary>
	/// Orders two formats element by element over their record data, as a lexicographic comparison.
	/// Both records are first passed through CompleteRecord, so comparing can change both operands.
	/// </summary>
	public int CompareRecords(XlsExtendedFormat xfNew)
	{
		CompleteRecord(formatRecord);
		xfNew.CompleteRecord(xfNew.formatRecord);

		var array = formatRecord.Data;
		var array2 = xfNew.formatRecord.Data;
		int i = 0;
		var num = System.Math.Min(array.Length, array2.Length);

		while (i < num)
		{
			int num2;
			// The first differing element decides the result, and its sign is that of the
			// element's CompareTo.
			if ((num2 = array[i].CompareTo(array2[i])) != 0)
			{
				return num2;
			}
			i++;
		}

		// When one array is a prefix of the other, the shorter sorts first. For lengths 3 and 2
		// with equal first two elements the result is 3 - 2 = 1; equal arrays give 0.
		return array.Length - array2.Length;
	}

	/// <summary>
	/// Returns only 0 or 1, so it tests equality and gives no ordering. The gradient is compared
	/// first, then the pattern and fill color objects with ==, and then the records through ᜀ.
	/// </summary>
	public int CompareFormat(XlsExtendedFormat other)
	{
		int result;

		if (gradientFill != null)
		{
			result = gradientFill.CompareTo(other.Gradient);
		}
		else
		{
			// With no gradient here, the formats match only if the other has none either. One
			// gradient against none counts as a difference.
			result = other.Gradient == null ? 0 : 1;
		}

		if (result == 0)
		{
			result = patternColor == other.patternColor && fillColor == other.fillColor ? 0 : 1;
		}

		if (result != 0)
		{
			return 1;
		}

		if (formatRecord.ᜀ(other.formatRecord) != 0)
		{
			return 1;
		}

		return 0;
	}

	/// <summary>
	/// Hash from the record alone, XORed with the gradient's hash when a gradient exists. It uses
	/// the same parts that CompareFormat checks.
	/// </summary>
	public override int ᜣ()
	{
		if (gradientFill == null)
		{
			return formatRecord.GetHashCode();
		}

		return formatRecord.GetHashCode() ^ gradientFill.GetHashCode();
	}

	public override bool ᜃ(object obj)
	{
		// A null or a non-format argument is reported as unequal and does not throw.
		var vDataXF = obj as XlsExtendedFormat;

		if (vDataXF == null)
		{
			return false;
		}

		return CompareFormat(vDataXF) == 0;
	}

	/// <summary>
	/// Copies the alignment, border, font, number format, pattern and protection settings from source XF to dest XF
	/// </summary>
	public static void CopyFormat(XlsExtendedFormat source, XlsExtendedFormat dest, bool keepEqual)
	{
		// The six helpers run in this fixed order. With keepEqual, each one calls a flag method on
		// source with false after its values are copied, so source is changed and dest is not.
		CopyAlignment(source, dest, keepEqual);
		CopyBorders(source, dest, keepEqual);
		CopyFont(source, dest, keepEqual);
		CopyNumberFormat(source, dest, keepEqual);
		CopyPatterns(source, dest, keepEqual);
		CopyProtection(source, dest, keepEqual);
	}

	static void CopyAlignment(XlsExtendedFormat source, XlsExtendedFormat dest, bool keepEqual)
	{
		dest.ᜀ(source.__n956e6de7a9f35b6174829277());
		dest.ᜀ(source.ᜋ());
		dest.ᜅ(source.__nf1d07b80994e46a0992108fb());
		dest.ᜁ(source.__nf49f21b85715087a7275ff65());
		dest.ᜅ(source.__n31947bfb9e0da96472aaac41());
		dest.ᜀ(source.__n844e20388dd97f9e974f1348());

		// Runs only after every alignment value has reached dest, and it touches source only.
		if (keepEqual)
		{
			source.ᜈ(false);
		}
	}

	static void CopyBorders(XlsExtendedFormat source, XlsExtendedFormat dest, bool keepEqual)
	{
		// The seven values read from source.Record are written straight into dest.Record. The five
		// members below are then updated with ᜀ(..., true).
		dest.Record.ᜀ(source.Record.ᜋ());
		dest.Record.ᜃ(source.Record.ᜈ());
		dest.Record.ᜂ(source.Record.ᜭ());
		dest.Record.ᜁ(source.Record.ᜐ());
		dest.Record.ᜉ(source.Record.ess());
		dest.Record.ᜊ(source.Record.esr());
		dest.Record.ᜆ(source.Record.ᜤ());
		dest.__n69c78427b02d2df401a01d7b().ᜀ(source.__n69c78427b02d2df401a01d7b(), true);
		dest.ᜡ().ᜀ(source.ᜡ(), true);
		dest.ᝅ().ᜀ(source.ᝅ(), true);
		dest.__nf3641ade59f69797afa199e8().ᜀ(source.__nf3641ade59f69797afa199e8(), true);
		dest.ᜟ().ᜀ(source.ᜟ(), true);

		if (keepEqual)
		{
			source.ᜊ(false);
		}
	}

	static void CopyFont(XlsExtendedFormat source, XlsExtendedFormat dest, bool keepEqual)
	{
		// Goes through the FontIndex setter. That setter does nothing when dest already reports
		// this index, even an inherited one; otherwise it flags dest's font and marks the workbook
		// unsaved.
		dest.FontIndex = source.FontIndex;
		if (keepEqual)
		{
			source.ᜉ(false);
		}
	}

	static void CopyNumberFormat(XlsExtendedFormat source, XlsExtendedFormat dest, bool keepEqual)
	{
		dest.ᜁ(source.__n6235e2d6b703075f237d6e78());

		if (keepEqual)
		{
			source.ᜃ(false);
		}
	}

	static void CopyPatterns(XlsExtendedFormat source, XlsExtendedFormat dest, bool keepEqual)
	{
		// The two color objects are taken through ColorObject and PatternColorObject. These can
		// resolve to the parent format's objects, so the parent's colors may be the ones written.
		dest.ColorObject.ᜀ(source.ColorObject, true);
		dest.PatternColorObject.ᜀ(source.PatternColorObject, true);
		dest.ᜀ(source.ᜤ());

		if (keepEqual)
		{
			source.ᜍ(false);
		}
	}

	static void CopyProtection(XlsExtendedFormat source, XlsExtendedFormat dest, bool keepEqual)
	{
		dest.ᜆ(source.__n7e7bb5f7aae529af381c3197());
		dest.ᜁ(source.ᝎ());

		if (keepEqual)
		{
			source.ᜋ(false);
		}
	}


	/// <summary>
	/// Both formats must have had CreateColors run, because each of the seven color fields is
	/// dereferenced here. Parse can leave them null while a workbook is loading.
	/// </summary>
	protected void CopyColors(XlsExtendedFormat format)
	{
		patternColor.ᜀ(format.patternColor, false);
		fillColor.ᜀ(format.fillColor, false);
		topBorderColor.ᜀ(format.topBorderColor, false);
		bottomBorderColor.ᜀ(format.bottomBorderColor, false);
		leftBorderColor.ᜀ(format.leftBorderColor, false);
		rightBorderColor.ᜀ(format.rightBorderColor, false);
		diagonalBorderColor.ᜀ(format.diagonalBorderColor, false);
	}

	public object Clone()
	{
		return Clone(this);
	}

	/// <summary>
	/// MemberwiseClone copies fields shallowly. The record, gradient and color objects are
	/// therefore replaced with new ones so that changes to the clone do not reach the original.
	/// </summary>
	public XlsExtendedFormat Clone(object parent)
	{
		var record = (XlsExtendedFormat) MemberwiseClone();

		record.formatRecord = (ExtendedFormatRecord) formatRecord.Clone();

		// The clone does not keep the original's index.
		record.Index = 65535;

		// A new parent requires a workbook to be found again; FindWorkbook throws if the new
		// parent chain has none.
		if (parent != record.Parent)
		{
			record.SetParent(parent);
			record.FindWorkbook();
		}

		if (record.gradientFill != null)
		{
			// The gradient copy is given the clone as its owner.
			record.gradientFill = gradientFill.Clone(record);
		}

		// HasParent treats a ParentIndex equal to the workbook's MaxXFCount as "no parent".
		// Checking against the original's workbook and writing the clone's workbook value keeps a
		// parentless format parentless when it moves to another workbook.
		if (workbook.MaxXFCount == this.ParentIndex)
		{
			record.ParentIndex = record.workbook.MaxXFCount;
		}

		// New color objects are built from the cloned record, so their change handlers write to
		// the clone's record. Each is then given the original's color value.
		record.CreateColors();
		record.patternColor.ᜀ(patternColor, false);
		record.fillColor.ᜀ(fillColor, false);
		record.topBorderColor.ᜀ(topBorderColor, false);
		record.bottomBorderColor.ᜀ(bottomBorderColor, false);
		record.leftBorderColor.ᜀ(leftBorderColor, false);
		record.rightBorderColor.ᜀ(rightBorderColor, false);
		record.diagonalBorderColor.ᜀ(diagonalBorderColor, false);

		return record;
	}

	object MellaRio.Core.ICloneParent.Clone(object parent)
	{
		return Clone(parent);
	}


	/// <summary>
	/// Drops the record and all seven color references before Dispose; the format cannot be used
	/// afterwards.
	/// </summary>
	public void Release()
	{
		formatRecord = null;
		patternColor = null;
		fillColor = null;
		topBorderColor = null;
		bottomBorderColor = null;
		leftBorderColor = null;
		rightBorderColor = null;
		diagonalBorderColor = null;
		Dispose();
	}

	void System.IDisposable.Dispose()
	{
		// Only suppresses finalization; no other resources are freed here.
		System.GC.SuppressFinalize(this);
	}

}
