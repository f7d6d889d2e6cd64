/// <summary>
/// Plain holder for a character, an integer offset and a byte array, set through the constructor or
/// the setters; the array is stored by reference, not copied.
/// </summary>
internal class TokenEntry {
private char symbol;
private int offset;
private byte[] data;
public TokenEntry() {
}
public TokenEntry(char symbol, int offset, byte[] data) {
this.symbol = symbol;
this.offset = offset;
this.data = data;
}
public char GetSymbol() {
return symbol;
}
public void SetSymbol(char value) {
symbol = value;
}
public int GetOffset() {
return offset;
}
public void SetOffset(int value) {
offset = value;
}
public byte[] GetData() {
return data;
}
public void SetData(byte[] value) {
data = value;
}
}
