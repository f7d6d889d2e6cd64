internal class KeyMap
{
  internal int startOffset;

  internal int endOffset;

  internal int sourceIndex;

  internal int targetIndex;

  internal WelriTec.Documents.Converters.MapType mapType;

  internal int commandIndex;

  internal WelriTec.Documents.Converters.FixedCommandType commandType;

  internal int commandOffset;

  internal string commandText;

  internal int commandLength;

  public KeyMap() {
  }
}
