using WelriTec.Documents.Converters;

internal class FixedCommandEntry
{
	internal int Index;

	internal int Length;

	internal int Offset;

	internal int Position;

#if WELRITEC_FIXEDCOMMANDENTRY_KINDS_UNUSED // read by nothing built; MapType and FixedCommandType are declared nowhere (their users KeyMapping, KeyBinding.2, KeyMapEntry are out)
	internal MapType Mapping;
#endif

	internal int Count;

#if WELRITEC_FIXEDCOMMANDENTRY_KINDS_UNUSED
	internal FixedCommandType CommandKind;
#endif

	internal int Flags;

	internal string Text;

	internal int Level;
}
