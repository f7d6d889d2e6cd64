/*
 * Carries one item's export data; row and column indexes start at -1, and Details exists only when
 * requested.
 */
using System;

internal class ExportState
{
	internal string Name;

	internal string Value;

	internal int RowIndex = -1;

	internal int Index;

	internal string Reference;

	internal string RawXml;

	internal int ColumnIndex = -1;

	internal string Text;

	internal bool IsHidden;

	internal bool IsLocked;

	internal FeatureState Details;

	internal ExportState()
	{
	}

	internal ExportState(bool A_0)
	{
		if (A_0)
		{
			Details = new FeatureState();
		}
	}
}
