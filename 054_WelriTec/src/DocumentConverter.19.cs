/*
 * Copies page settings gathered in the current import state onto the current section, and turns
 * shape option name/value pairs into properties of the pending shape held in paragraphTarget.
 * ApplyPageSetup reads CurrentImportState and writes to CurrentSection().PageSetup. It guards
 * margins and page size against missing or out-of-range values. ApplyShapeOption acts only while
 * hasDeferredAnchor is true, maps the option name through a lazily built table to a case number,
 * and then parses the value string as each case needs. The verticalOriginChanged and
 * horizontalOriginChanged flags carry state between calls, so the order in which options arrive
 * decides whether a default origin applies.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentConverter : IDisposable
{
	private void ApplyPageSetup()
	{
		// Each margin is copied only when the state has a value that is not negative. Zero is
		// accepted, and a missing or negative margin leaves the section's existing value in place.
		float? bottom = CurrentImportState.GetBottomMargin();
		if (bottom != null && bottom.Value >= 0)
		{
			CurrentSection().PageSetup.Margins.Bottom = (float)CurrentImportState.GetBottomMargin();
		}

		float? left = CurrentImportState.GetLeftMargin();
		if (left != null && left.Value >= 0)
		{
			CurrentSection().PageSetup.Margins.Left = (float)CurrentImportState.GetLeftMargin();
		}

		float? right = CurrentImportState.GetRightMargin();
		if (right != null && right.Value >= 0)
		{
			CurrentSection().PageSetup.Margins.Right = (float)CurrentImportState.GetRightMargin();
		}

		float? top = CurrentImportState.GetTopMargin();
		if (top != null && top.Value >= 0)
		{
			CurrentSection().PageSetup.Margins.Top = (float)CurrentImportState.GetTopMargin();
		}

		float? gutter = CurrentImportState.GetGutter();
		if (gutter != null && gutter.Value >= 0)
		{
			CurrentSection().PageSetup.Margins.Gutter = (float)CurrentImportState.GetGutter();
		}

		// GutterAtTop is copied without any check, unlike the margins above.
		CurrentSection().PageSetup.GutterAtTop = CurrentImportState.GutterAtTop;

		// Page size is replaced only when both sides are positive. For example, a 0 by 792 size is
		// ignored and the section keeps its current size.
		if (CurrentImportState.PageSize.Width > 0 && CurrentImportState.PageSize.Height > 0)
		{
			CurrentSection().PageSetup.PageSize = CurrentImportState.PageSize;
		}

		// These four settings are copied unconditionally, so whatever the import state holds,
		// including zero, overwrites the section.
		CurrentSection().PageSetup.HeaderDistance = CurrentImportState.HeaderDistance;
		CurrentSection().PageSetup.FooterDistance = CurrentImportState.FooterDistance;
		CurrentSection().PageSetup.DefaultTabWidth = CurrentImportState.DefaultTabWidth;
		CurrentSection().PageSetup.VerticalAlignment = CurrentImportState.VerticalAlignment;

		// Landscape is applied only when the stored size is already wider than tall, e.g. 792 by
		// 612. A landscape flag with a 612 by 792 size, or any other orientation, leaves the
		// section's orientation unchanged here.
		if (CurrentImportState.Orientation == PageOrientation.Landscape)
		{
			if (CurrentImportState.PageSize.Width > CurrentImportState.PageSize.Height)
			{
				CurrentSection().PageSetup.Orientation = CurrentImportState.Orientation;
			}
		}
	}

	/// <summary>
	/// Returns without effect unless hasDeferredAnchor is set, and also for a null name or a name
	/// absent from the table. The destination argument is not read.
	/// </summary>
	private void ApplyShapeOption(string destination, string name, string value)
	{
		if (!hasDeferredAnchor)
		{
			return;
		}
		string key = name;
		if (key == null)
		{
			return;
		}
		// The name-to-case table is built once, on the first call that gets past the guards, and
		// kept in LookupTables.ShapeOptionIndex for later calls. Lookups use the default ordinal,
		// case-sensitive string comparison.
		if (LookupTables.ShapeOptionIndex == null)
		{
			Dictionary<string, int> table = new Dictionary<string, int>(36);
			table.Add("{83208FC7-F285-8C9C-F0E9-EE7E24298C85}", 0);
			table.Add("{DAD3F0D3-14B3-B5D3-8D86-238BD9A4BCED}", 1);
			table.Add("{1F1F2C33-9E9A-F762-D817-36E4BB0590B2}", 2);
			table.Add("{6DC8511F-843C-C214-9BB3-E3E14D4752DC}", 3);
			table.Add("{EF4A24BA-B89B-6952-4A24-9998A4A7758E}", 4);
			table.Add("{060ADEED-C1FA-F394-39A9-22B8C23E7526}", 5);
			table.Add("{66BE81F9-BB99-270D-601E-928C38D3FB0E}", 6);
			table.Add("{FA0DE185-E9C6-D3C9-6F96-A3E09E9A56C6}", 7);
			table.Add("{FF94B0B7-AEEA-85B6-E5FD-E9B496EA4B40}", 8);
			table.Add("{A4042761-B5D5-61DE-B50A-FC2F3F022F39}", 9);
			table.Add("{AC55060C-6325-B0BD-0874-308A8C3F806F}", 10);
			table.Add("{44B1D2A0-A98F-AE8B-A945-969F6277617A}", 11);
			table.Add("{9E9342CE-4E73-6DAE-71FE-11A611E303C3}", 12);
			table.Add("{EBF7BFE6-1CAF-9FA9-C535-49840EF5E8D7}", 13);
			table.Add("{546AC251-B6B9-AD36-9266-8C6AF056B4AB}", 14);
			table.Add("{3FAF0175-68F5-E01F-39A6-F4E9FA5E5406}", 15);
			table.Add("{00000000-0000-0000-0000-000000000016}", 16);
			table.Add("{7138345F-09C3-7765-D6D6-DBF4431C7F09}", 17);
			table.Add("{5B4D3A46-19B3-6C03-B564-568ADDB761DB}", 18);
			table.Add("{D8A7B5B9-116B-5F7E-5D9C-1A2D0FE1F36E}", 19);
			table.Add("{D90A4800-2768-CC21-FB07-339F56C83187}", 20);
			table.Add("{F433DD45-A79F-3A82-9FF6-A755E1BD791F}", 21);
			table.Add("{112F2ADB-1167-B00E-7123-7F0FFCE775B3}", 22);
			table.Add("{C2661C56-767C-3F86-BFAC-4F719D860C7B}", 23);
			table.Add("{00000000-0000-0000-0000-000000000024}", 24);
			table.Add("{8B796229-4F00-1E5C-41D4-262D81E99028}", 25);
			table.Add("{616D7B7A-E586-8E26-F485-4BF7552BEAAF}", 26);
			table.Add("{74EA2BD0-EF29-34C1-923B-9B019241D3BA}", 27);
			table.Add("{3DAA42A3-6B75-3EVNELIN-ACDD-BAEA9E65E50E}", 28);
			table.Add("{A841EB46-AF1E-0852-E46A-5CA81B06D3F2}", 29);
			table.Add("{CD6CCB13-1B24-A394-1CF9-67DD955276B5}", 30);
			table.Add("{0219326D-3652-118B-311C-DF4229A15DFB}", 31);
			table.Add("{934B3EFE-6B81-0708-0C52-3F04FB515622}", 32);
			table.Add("{00000000-0000-0000-0000-000000000033}", 33);
			table.Add("{00000000-0000-0000-0000-000000000034}", 34);
			table.Add("{19F1738C-A07B-3855-32A1-20D9F8211052}", 35);
			LookupTables.ShapeOptionIndex = table;
		}
		int index;
		if (!LookupTables.ShapeOptionIndex.TryGetValue(key, out index))
		{
			return;
		}
		switch (index)
		{
			// Cases 0 and 1 clear hasDeferredAnchor, so every later option is dropped at the top
			// guard until the flag is set again.
			case 0:
				hasDeferredAnchor = false;
				break;
			case 1:
				hasDeferredAnchor = false;
				break;
			case 2:
				hasDeferredAnchor = true;
				break;
			case 3:
				// A null value gives 0 from Convert.ToSingle and Convert.ToInt32 but makes
				// long.Parse throw. Text that is not a number throws FormatException in all of
				// them.
				paragraphTarget.SetRelativeWidth(Convert.ToSingle(value));
				break;
			case 4:
				paragraphTarget.SetRelativeHeight(Convert.ToSingle(value));
				break;
			case 5:
				paragraphTarget.SetWidth(ParseTwips(value));
				break;
			case 6:
				paragraphTarget.SetHeight(ParseTwips(value));
				break;
			case 7:
				paragraphTarget.DistanceTop = ParseTwips(value);
				break;
			case 8:
				paragraphTarget.DistanceBottom = ParseTwips(value);
				break;
			case 9:
				paragraphTarget.DistanceLeft = ParseTwips(value);
				break;
			case 10:
				paragraphTarget.DistanceRight = ParseTwips(value);
				break;
			case 11:
				paragraphTarget.ZOrder = Convert.ToInt32(value);
				break;
			case 12:
				paragraphTarget.ShapeKind = Convert.ToInt32(value);
				break;
			case 13:
				paragraphTarget.ShapeId = long.Parse(value);
				break;
			case 14:
				// Only codes 1 to 5 set a style; any other code, such as 0, leaves WrappingStyle
				// as it was.
				switch (Convert.ToInt32(value))
				{
					case 1:
						paragraphTarget.WrappingStyle = TextWrappingStyle.TopAndBottom;
						break;
					case 2:
						paragraphTarget.WrappingStyle = TextWrappingStyle.Square;
						break;
					case 3:
						paragraphTarget.WrappingStyle = TextWrappingStyle.InFrontOfText;
						break;
					case 4:
						paragraphTarget.WrappingStyle = TextWrappingStyle.Tight;
						break;
					case 5:
						paragraphTarget.WrappingStyle = TextWrappingStyle.Through;
						break;
				}
				break;
			case 15:
				// Only codes 0 to 3 set a wrapping type; other codes leave it unchanged.
				switch (Convert.ToInt32(value))
				{
					case 0:
						paragraphTarget.WrappingType = TextWrappingType.Both;
						break;
					case 1:
						paragraphTarget.WrappingType = TextWrappingType.Left;
						break;
					case 2:
						paragraphTarget.WrappingType = TextWrappingType.Right;
						break;
					case 3:
						paragraphTarget.WrappingType = TextWrappingType.Largest;
						break;
				}
				break;
			// Resets both origin flags, so a following default-origin option (case 20 or 24) can
			// again apply Page.
			case 16:
				verticalOriginChanged = false;
				horizontalOriginChanged = false;
				break;
			case 17:
				paragraphTarget.VerticalOrigin = VerticalOrigin.Paragraph;
				verticalOriginChanged = true;
				break;
			case 18:
				paragraphTarget.VerticalOrigin = VerticalOrigin.Margin;
				verticalOriginChanged = true;
				break;
			case 19:
				paragraphTarget.VerticalOrigin = VerticalOrigin.Page;
				verticalOriginChanged = true;
				break;
			case 20:
				// Falls back to a Page origin only if no explicit vertical origin arrived since
				// the last reset. For example, if case 18 came first, the Margin origin stays.
				if (!verticalOriginChanged)
				{
					paragraphTarget.VerticalOrigin = VerticalOrigin.Page;
				}
				break;
			case 21:
				paragraphTarget.HorizontalOrigin = HorizontalOrigin.Page;
				horizontalOriginChanged = true;
				break;
			case 22:
				paragraphTarget.HorizontalOrigin = HorizontalOrigin.Margin;
				horizontalOriginChanged = true;
				break;
			case 23:
				paragraphTarget.HorizontalOrigin = HorizontalOrigin.Column;
				horizontalOriginChanged = true;
				break;
			case 24:
				// Same rule as case 20, for the horizontal origin.
				if (!horizontalOriginChanged)
				{
					paragraphTarget.HorizontalOrigin = HorizontalOrigin.Page;
				}
				break;
			case 25:
				paragraphTarget.HorizontalPosition = ParseTwips(value);
				break;
			case 26:
				paragraphTarget.VerticalPosition = ParseTwips(value);
				break;
			case 27:
				// Runs only while the horizontal position is still 0, so an earlier explicit
				// position wins. When a section with page setup exists, the page width is
				// subtracted: a parsed value of 700 with a width of 612 gives 88.
				if (paragraphTarget.HorizontalPosition != 0f)
				{
					break;
				}
				if (CurrentSection() == null || CurrentSection().PageSetup == null)
				{
					paragraphTarget.HorizontalPosition = ParseTwips(value);
				}
				else
				{
					paragraphTarget.HorizontalPosition = ParseTwips(value) - CurrentSection().PageSetup.PageSize.Width;
				}
				break;
			case 28:
				// Same rule as case 27, applied vertically and subtracting the page height
				// instead.
				if (paragraphTarget.VerticalPosition != 0f)
				{
					break;
				}
				if (CurrentSection() == null || CurrentSection().PageSetup == null)
				{
					paragraphTarget.VerticalPosition = ParseTwips(value);
				}
				else
				{
					paragraphTarget.VerticalPosition = ParseTwips(value) - CurrentSection().PageSetup.PageSize.Height;
				}
				break;
			case 29:
				// Only the exact value 1 marks the shape as below text; any other number clears
				// the setting.
				paragraphTarget.IsBelowText = Convert.ToInt32(value) == 1;
				break;
			case 30:
				paragraphTarget.VerticalAlignment = ShapeVerticalAlignment.Top;
				break;
			case 31:
				paragraphTarget.VerticalAlignment = ShapeVerticalAlignment.Center;
				break;
			case 32:
				paragraphTarget.VerticalAlignment = ShapeVerticalAlignment.Bottom;
				break;
			case 33:
				paragraphTarget.AnchorIndex = Convert.ToInt32(value);
				break;
			case 34:
				// The value string is not read; the flag is set to 1 whenever this option appears.
				paragraphTarget.ShapeFlag = 1;
				break;
			case 35:
				paragraphTarget.GroupLevel = Convert.ToInt32(value);
				break;
		}
	}
}
