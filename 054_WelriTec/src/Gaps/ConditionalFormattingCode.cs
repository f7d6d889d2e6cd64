namespace WelriTec.Documents
{
	/// <summary>
	/// Parts of a table a conditional table style format applies to (bits in the order of the conditional format string).
	/// </summary>
	[System.Flags]
	public enum ConditionalFormattingCode
	{
		None = 0,
		LastRowLastCell = 1,
		LastRowFirstCell = 2,
		FirstRowLastCell = 4,
		FirstRowFirstCell = 8,
		EvenRowBanding = 16,
		OddRowBanding = 32,
		EvenColumnBanding = 64,
		OddColumnBanding = 128,
		LastColumn = 256,
		FirstColumn = 512,
		LastRow = 1024,
		FirstRow = 2048,
		WholeTable = 4096
	}
}
