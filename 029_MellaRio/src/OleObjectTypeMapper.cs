/*
 * Maps between strings and MellaRio.OleObjectType values, and hands out identifiers for embedded
 * objects. DetectOleObjectType sorts a string into a type by testing it against an ordered series
 * of prefixes. GetProgId goes the other way and returns the string chosen for a given type.
 * NewClassId, NextUniqueName and NextSequence produce Guids and numbered names, and the numbered
 * names draw on one static counter that the static constructor starts at 1. All mutable state is
 * static and shared by every caller: that counter and the name list that RegisterName fills.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Holds no instance state, so every caller, whatever object it holds, works on the same counter
/// and name list.
/// </summary>
internal class OleObjectTypeMapper
{
	/// <summary>
	/// Creating an instance gives access to nothing extra, since every member of the class is
	/// static.
	/// </summary>
	public OleObjectTypeMapper()
	{
	}

	/// <summary>
	/// Runs once before any static member is first used, so the first number NextSequence returns
	/// is 1 rather than the default 0, and the list exists before RegisterName adds to it.
	/// </summary>
	static OleObjectTypeMapper()
	{
		sequence = 1;
		registeredNames = new List<string>();
	}

	/// <summary>
	/// As a const, the value is copied into each use at compile time rather than read from this
	/// class at run time.
	/// </summary>
	internal const string PackageLabel = ("Package");

	/// <summary>
	/// Holds the number NextSequence will hand out next; after the static constructor, only
	/// NextSequence changes it.
	/// </summary>
	private static int sequence;

	/// <summary>
	/// Holds names in the order RegisterName received them; List&lt;string&gt;.Add does no
	/// checking, so duplicates and null entries are kept.
	/// </summary>
	internal static List<string> registeredNames;

	/// <summary>
	/// Returns the type for the first prefix that A_0 starts with, testing them strictly top to
	/// bottom. If one prefix begins another, the earlier branch wins, so reordering branches can
	/// change results. A null A_0 throws NullReferenceException at the first StartsWith call. A
	/// string that matches no prefix falls through to WordPadDocument.
	/// </summary>
	internal static MellaRio.OleObjectType DetectOleObjectType(string A_0)
	{
		// Each test compares against the string returned by RecordTableEnumerator.b with argument
		// 3. A branch with two tests joined by || accepts either prefix for the same type.
		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.AdobeAcrobatDocument;
		}

		// The single-test branches here and further down accept only one prefix for their type.
		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.Package;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.Bitmap;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.MediaClip;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.Equation;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.GraphChart;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.Excel97to2003Worksheet;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.ExcelBinaryWorksheet;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.ExcelChart;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.ExcelMacroWorksheet;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.ExcelWorksheet;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.PowerPoint97to2003Presentation;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.PowerPoint_97_2003_Slide;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.PowerPointMacroPresentation;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.PowerPointMacroSlide;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.PowerPointPresentation;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.PowerPointSlide;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.Word97to2003Document;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.WordDocument;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.WordMacroDocument;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.VisioDrawing;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.OpenDocumentPresentation;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.OpenDocumentSpreadsheet;
		}

		// Each of these four branches tests a single prefix, unlike most of the branches before
		// them.
		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.OpenOfficeSpreadsheet;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.OpenOfficeText;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.OpenOfficeSpreadsheet1_1;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.OpenOfficeText_1_1;
		}

		// These are the last prefix tests; if neither this branch nor the next matches, the method
		// returns the fallback below.
		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.VideoClip;
		}

		if (A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)) || A_0.StartsWith(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3)))
		{
			return MellaRio.OleObjectType.WaveSound;
		}

		// Reached when no prefix matched, so any unrecognised string, including an empty one that
		// fails every test, is classed as WordPadDocument rather than rejected.
		return MellaRio.OleObjectType.WordPadDocument;
	}

	/// <summary>
	/// Returns the string for A_0 taken from RecordTableEnumerator.b with argument 2. The switch
	/// has no default branch, so a value with no case, such as an integer cast to the enum, returns
	/// string.Empty and does not throw.
	/// </summary>
	internal static string GetProgId(MellaRio.OleObjectType A_0)
	{
		// Starting from string.Empty gives an unmatched value a non-null result to return.
		string a = string.Empty;
		switch (A_0)
		{
			case MellaRio.OleObjectType.AdobeAcrobatDocument:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.Bitmap:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.MediaClip:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.Equation:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.GraphChart:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.Excel97to2003Worksheet:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.ExcelBinaryWorksheet:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.ExcelChart:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.ExcelMacroWorksheet:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.ExcelWorksheet:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.PowerPoint97to2003Presentation:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.PowerPoint_97_2003_Slide:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.PowerPointMacroPresentation:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.PowerPointMacroSlide:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.PowerPointPresentation:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.PowerPointSlide:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.Word97to2003Document:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.WordDocument:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.WordMacroDocument:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.VisioDrawing:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.MIDISequence:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.OpenDocumentPresentation:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.OpenDocumentSpreadsheet:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.OpenDocumentText:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.OpenOfficeSpreadsheet1_1:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.OpenOfficeText_1_1:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			// Package has its own case here, and DetectOleObjectType returns Package from one
			// prefix test.
			case MellaRio.OleObjectType.Package:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.VideoClip:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.WaveSound:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.WordPadDocument:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.OpenOfficeSpreadsheet:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
			case MellaRio.OleObjectType.OpenOfficeText:
				a = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2);
				break;
		}

		// Every case ends in break and sets a exactly once, so the result is the value from the
		// matching case or the initial string.Empty.
		return a;
	}

	/// <summary>
	/// Returns either a fresh random Guid or one parsed from the string returned by
	/// RecordTableEnumerator.b with argument 8, depending on whether that string is null.
	/// </summary>
	internal static Guid NewClassId()
	{
		// Creating the random Guid first makes it the result whenever the looked-up string is
		// null.
		Guid a = Guid.NewGuid();
		string b = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8);
		// Only null is checked. A non-null string that is not in a Guid format makes the
		// Guid(string) constructor throw FormatException, and that exception passes to the caller.
		if (b != null)
		{
			// The parsed value replaces the random Guid, so the random one is discarded and each
			// call in this case returns the same Guid.
			a = new Guid(b);
		}

		return a;
	}

	/// <summary>
	/// Builds a name from a leading string, the next counter value and a trailing string, both
	/// strings taken from RecordTableEnumerator.b with argument 1. Each call advances the shared
	/// counter, so two calls never yield the same number until the counter wraps. For example, the
	/// first call in a process puts 1 between the two strings and the second puts 2.
	/// </summary>
	internal static string NextUniqueName()
	{
		string g = (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		int b = (NextSequence());
		// int.ToString writes the number in plain decimal digits, with a minus sign only if the
		// counter has gone negative.
		string a = g + b.ToString() + (MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1));
		return a;
	}

	/// <summary>
	/// Returns the current counter value and then adds one to it. The first call returns 1, the
	/// next returns 2, and so on. In the default unchecked context, the call after returning
	/// int.MaxValue returns int.MinValue.
	/// </summary>
	internal static int NextSequence()
	{
		// Post-increment returns the value as it was before the increment, so the static
		// constructor's 1 is the first number given out.
		return sequence++;
	}

	/// <summary>
	/// Appends A_0 to the shared registeredNames list without checking for duplicates or null, so
	/// registering the same name twice stores it twice.
	/// </summary>
	internal static void RegisterName(string A_0)
	{
		registeredNames.Add(A_0);
	}
}
