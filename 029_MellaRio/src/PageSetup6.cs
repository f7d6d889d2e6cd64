/*
 * Holds print settings for a sheet and pushes some of them onto a picture. The PaperSize setter
 * accepts only names found in a shared lookup table that is built on first use, and throws
 * RecordException otherwise. ApplyTo parses the range string into width and height on the style,
 * then sets each border margin that is positive. ParseRanges reads semicolon-separated key:value
 * pairs and converts each value to points at the given resolution.
 */
using System;
using System.Collections.Generic;

class PageSetup6 {
	internal bool   printGridlines = true;
	internal bool   printHeadings = true;
	string          paperSize;
    internal string header;
    internal string range;
    internal string footer;
	/// <summary>
	/// A value of -1.0 marks a margin as unset. ApplyTo only passes values above zero, so a margin
	/// of zero is ignored too.
	/// </summary>
	internal double leftMargin = -1.0;
	internal double topMargin = -1.0;
	internal double rightMargin = -1.0;
	internal double bottomMargin = -1.0;
	internal double headerMargin = -1.0;
	internal double footerMargin = -1.0;
	internal bool   isLandscape;
	internal bool   isCentered;
	internal string PaperSize {
		get {
			return paperSize;
		}
		set {
			// Null is rejected here because Dictionary.TryGetValue throws ArgumentNullException on
			// a null key.
			if (value == null) {
				throw new RecordException(ErrorCode.InvalidValue, "");
			}
			// The table is stored in a static field, so it is built by the first set and reused by
			// every later instance.
			if (FunctionTable.azff == null) {
				var dictionary = new Dictionary<string, int>(18);
				dictionary.Add("", 0);
				dictionary.Add("", 1);
				dictionary.Add("", 2);
				dictionary.Add("", 3);
				dictionary.Add("", 4);
				dictionary.Add("", 5);
				dictionary.Add("", 6);
				dictionary.Add("", 7);
				dictionary.Add("", 8);
				dictionary.Add("", 9);
				dictionary.Add("", 10);
				dictionary.Add("", 11);
				dictionary.Add("", 12);
				dictionary.Add("", 13);
				dictionary.Add("", 14);
				dictionary.Add("", 15);
				dictionary.Add("", 16);
				dictionary.Add("", 17);
				FunctionTable.azff = dictionary;
			}
			if (!FunctionTable.azff.TryGetValue(value, out int result)) {
				throw new RecordException(ErrorCode.InvalidValue, "");
			}
			// Any result from 0 to 17 stores the name. Any other result falls through to the throw
			// below.
			switch (result) {
				case 0:
				case 1:
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:
				case 8:
				case 9:
				case 10:
				case 11:
				case 12:
				case 13:
				case 14:
				case 15:
				case 16:
				case 17:
					paperSize = value;
					return;
			}
			throw new RecordException(ErrorCode.InvalidValue, "");
		}
	}
        internal void ApplyTo(Picture2 picture, int resolution) {
            // The range string is applied before the margins. The cast throws InvalidCastException
            // if the picture is not a CellStyle9.
            if (range != null) {
                ParseRanges(range, (CellStyle9)picture, resolution);
            }
            if (topMargin > 0.0) {
                picture.Border.eed(topMargin);
            }
            if (rightMargin > 0.0) {
                picture.Border.eec(rightMargin);
            }
            if (bottomMargin > 0.0) {
                picture.Border.eef(bottomMargin);
            }
            if (leftMargin > 0.0) {
                picture.Border.eeb(leftMargin);
            }
        }
        internal static void ParseRanges(string text, CellStyle9 style, int resolution) {
			string[] parts = text.Split(';');
			foreach (string part in parts)
			{
				string[] pair = part.Split(':');
				string key;
				double height;
				// Pieces without exactly one colon are skipped. Trim never returns null, so this
				// check only serves to assign key.
				if (pair.Length == 2 && (key = pair[0].Trim()) != null)
				{
					if (key == "")
					{
						style.SetWidthPoints(WorksheetXmlReader2.ConvertToPoints(pair[1], "", resolution));
					}
					else if (key == "")
					{
						height = WorksheetXmlReader2.ConvertToPoints(pair[1], "", resolution);
						// The aspect correction runs only when the raw value text is longer than
						// five characters.
						if (pair[1].Length > 5)
						{
							// An oversized height paired with a narrow width is recomputed from
							// the current width using the twips ratio. For example, width 100
							// points with a twips size of 200 by 100 gives 100 / 200 * 100 = 50.
							if (height * 72.0 > (double)style.GetHeightTwips() * 10.0 && style.GetWidthPoints() * 72.0 < (double)style.GetWidthTwips() * 2.0)
							{
								height = style.GetWidthPoints() / (double)style.GetWidthTwips() * (double)style.GetHeightTwips();
							}
							else if (style.GetWidthPoints() * 72.0 > (double)style.GetWidthTwips() * 10.0 && style.GetHeightPoints() * 72.0 < (double)style.GetHeightTwips() * 5.0)
							{
								// This branch scales the width from the height already on the
								// style, not the newly parsed one, which is set only afterwards.
								style.SetWidthPoints(style.GetHeightPoints() / (double)style.GetHeightTwips() * (double)style.GetWidthTwips());
							}
						}
						style.SetHeightPoints(height);
					}
				}
			}
		}
}
