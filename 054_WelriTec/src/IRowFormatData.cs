using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// Row formatting contract with both settable values and computed, read-only ones.
/// </summary>
internal interface IRowFormatData
{
	float Height { get; set; }

	float HeightValue { get; set; }

	float[] Dashes { get; set; }

	int Index { get; }

	bool[] Flags { get; }

	double Left { get; }

	double Top { get; }

	bool IsHeader { get; set; }

	bool AllowBreak { get; set; }

	/// <summary>
	/// Read-only, unlike AllowBreak, so it cannot be set through this contract.
	/// </summary>
	bool IsCantSplit { get; }

	bool IsRepeated { get; set; }

	bool IsAutoFit { get; }

	RowFormat.TablePositioning Positioning { get; }

#if WELRITEC_IROWFORMATDATA_BORDERS_UNUSED // implemented by nothing and read by nothing built (named only by ICellCollectionOwner, itself named by nothing); sprㅃ is declared nowhere and settled by no twin
	sprㅃ Borders { get; set; }
#endif

	bool IsVisible { get; set; }

	bool IsHidden { get; set; }

	bool IsLocked { get; set; }

	bool IsKeptTogether { get; set; }

	float Padding { get; set; }

	RowAlignment Alignment { get; set; }
}
