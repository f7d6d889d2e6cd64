/// <summary>
/// Create builds a FlagParameter directly when IsValidMode accepts A_1; otherwise A_1 is a position
/// to seek to before parsing a StreamData.
/// </summary>
internal abstract class DataValue
{
	public abstract int Length();

	public abstract int ReadAt(int A_0);

	public abstract void WriteTo(DataWriter A_0);

	public static DataValue Create(TableReader A_0, int A_1)
	{
		if (FlagParameter.IsValidMode(A_1))
		{
			return new FlagParameter(A_1);
		}
		A_0.Seek(A_1);
		return StreamData.Read(A_0);
	}
}
