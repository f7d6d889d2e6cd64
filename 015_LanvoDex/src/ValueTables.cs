/// <summary>
/// Holds two ushort arrays behind plain properties; setters store the given reference without
/// copying or checking, so null is accepted.
/// </summary>
internal class ValueTables
{
	private ushort[] primaryTable;
	private ushort[] secondaryTable;

	public ushort[] PrimaryTable
	{
		get
		{
			return this.primaryTable;
		}
		set
		{
			this.primaryTable = value;
		}
	}

	public ushort[] SecondaryTable
	{
		get
		{
			return this.secondaryTable;
		}
		set
		{
			this.secondaryTable = value;
		}
	}
}
