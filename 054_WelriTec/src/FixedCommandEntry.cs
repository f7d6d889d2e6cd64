using WelriTec.Documents.Converters;

internal class FixedCommandEntry
{
	internal int Index;

	internal int Length;

	internal int Offset;

	internal int Position;

	internal MapType Mapping;

	internal int Count;

	internal FixedCommandType CommandKind;

	internal int Flags;

	internal string Text;

	internal int Level;
}
