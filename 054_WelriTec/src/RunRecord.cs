internal class RunRecord
{
	internal int Start;

	internal int End;

	internal int Offset;

	internal int Length;

#if WELRITEC_RUNRECORD_FONT_UNUSED // named by nothing built; FontInfo3 is declared nowhere and settled by no twin
	internal FontInfo3 Font;
#endif

	internal int Index;

	internal CompatibilityLevel Compatibility;

	internal int Level;

	internal string Label;

	internal int Count;
}
