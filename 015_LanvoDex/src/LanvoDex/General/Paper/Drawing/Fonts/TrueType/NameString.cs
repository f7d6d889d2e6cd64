/*
 * Implicit values 0–10 follow the declared order, which matches the TrueType name-record IDs, so
 * reordering changes them.
 */
using System;

namespace LanvoDex.General.Paper.Drawing.Fonts.TrueType
{
	internal enum NameString
	{
		CopyrightNotice,
		FamilyName,
		SubFamilyName,
		FontId,
		FullFontName,
		Version,
		PostSciptName,
		Trademark,
		Manufacturer,
		Designed,
		Description,
	}
}
