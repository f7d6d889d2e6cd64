/// <summary>
/// Callback taking font file state, a 64-bit size and a char array name, and returning an int.
/// </summary>
internal delegate int TextReadHandler(FontFileState state, ulong size, char[] name);
