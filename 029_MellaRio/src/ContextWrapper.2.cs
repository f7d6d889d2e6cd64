/// <summary>
/// Adds no state; every constructor argument goes straight to CellFormat.
/// </summary>
internal partial class ContextWrapper:CellFormat
{
	/// <summary>
	/// Represents the constructor of ContextWrapper class
	/// </summary>
	internal ContextWrapper(ContextSource workbook, object parent)
		:base(workbook,parent)
	{
	}
}
