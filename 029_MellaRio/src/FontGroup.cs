/*
 * Holds one font family's measured faces keyed by FontStyle, one face per style, with a later face
 * replacing an earlier one of the same style. For a requested style it returns the exact face,
 * then that style with one flag cleared at a time, then plain bold, italic or regular, or null if
 * none of these exists.
 */
using System;
using System.Collections;
using System.Drawing;
using MellaRio.Core.Spreadsheet.Collections;

internal class FontGroup
{
	private readonly string familyName;
	private readonly Hashtable faces;

	internal FontGroup(string familyName)
	{
		this.familyName = familyName;
		faces = new Hashtable();
	}

	internal string FamilyName
	{
		get
		{
			return familyName;
		}
	}

	internal int FaceCount
	{
		get
		{
			return faces.Count;
		}
	}

	internal void AddFace(TextMeasurer face)
	{
		int keyIndex = 18;
		if (face == null)
		{
			throw new NullReferenceException(RecordTableEnumerator.b("", keyIndex));
		}
		faces[face.Style] = face;
	}

	internal TextMeasurer FindFace(FontStyle style, bool exactOnly)
	{
		TextMeasurer face = (TextMeasurer)faces[style];
		if (face != null)
		{
			return face;
		}
		if (exactOnly)
		{
			return null;
		}
		// Each step clears one flag from the original style, so Bold|Italic|Underline tries
		// Bold|Italic, then itself again, then Bold|Underline, then Italic|Underline.
		face = (TextMeasurer)faces[style & ~FontStyle.Underline];
		if (face != null)
		{
			return face;
		}
		face = (TextMeasurer)faces[style & ~FontStyle.Strikeout];
		if (face != null)
		{
			return face;
		}
		face = (TextMeasurer)faces[style & ~FontStyle.Italic];
		if (face != null)
		{
			return face;
		}
		face = (TextMeasurer)faces[style & ~FontStyle.Bold];
		if (face != null)
		{
			return face;
		}
		face = (TextMeasurer)faces[FontStyle.Bold];
		if (face != null)
		{
			return face;
		}
		face = (TextMeasurer)faces[FontStyle.Italic];
		if (face != null)
		{
			return face;
		}
		return (TextMeasurer)faces[FontStyle.Regular];
	}
}
