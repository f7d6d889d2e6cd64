internal class RecordKinds
{
	internal const ushort Kind2 = 2;

	internal const ushort Kind4 = 4;

	internal const ushort Kind3 = 3;

	internal const ushort Kind1 = 1;

	internal const ushort Kind5 = 5;

	internal const ushort Kind0 = 0;

	/// <summary>
	/// Same value as Kind4, so the two cannot be told apart at run time.
	/// </summary>
	internal const ushort Kind4Alt = 4;

	internal const ushort Kind7 = 7;

}
