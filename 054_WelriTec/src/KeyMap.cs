internal class KeyMap
{
  internal int startOffset;

  internal int endOffset;

  internal int sourceIndex;

  internal int targetIndex;

#if WELRITEC_KEYMAP_KINDS_UNUSED // read by nothing built; MapType and FixedCommandType are declared nowhere (their users KeyMapping, KeyBinding.2, KeyMapEntry are out)
  internal WelriTec.Documents.Converters.MapType mapType;
#endif

  internal int commandIndex;

#if WELRITEC_KEYMAP_KINDS_UNUSED
  internal WelriTec.Documents.Converters.FixedCommandType commandType;
#endif

  internal int commandOffset;

  internal string commandText;

  internal int commandLength;

  public KeyMap() {
  }
}
