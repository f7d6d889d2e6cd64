internal class RunRecord
{
	internal int Start;

	internal int End;

	internal int Offset;

	internal int Length;

	internal FontInfo3 Font;

	internal int Index;

	internal CompatibilityLevel Compatibility;

	internal int Level;

	internal string Label;

	internal int Count;
}
