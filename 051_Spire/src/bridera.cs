/*
 * Holds a formula function call with its argument count, filled either from a function name and
 * count or from bytes, and written back as bytes in the same layout; the function itself is
 * resolved through sprbj.a().
 */
using Spire.DataExport.XLS.Formula;
using System;
class bridera : sprds
{
    private sprfc function;
    private byte argumentCount;
    public sprfc d() { return function; }
    public byte c() { return argumentCount; }
    public bridera(FormulaTokenCode code) : base(code, 4, FormulaTokenType.Function) { }
    public override void a(object[] values)
    {
        function = sprbj.a().a(values[0] as string);
        argumentCount = (byte)values[1];
    }
    /// <summary>
    /// Reads the count byte at offset, then a 16-bit function index just after it.
    /// </summary>
    public override void a(byte[] data, int offset)
    {
        argumentCount = data[offset];
        ushort functionIndex = BitConverter.ToUInt16(data, offset + 1);
        function = sprbj.a().a(functionIndex);
    }
    public override byte[] b()
    {
        byte[] bytes = base.b();
        // Writes the count at byte 1 and the index at bytes 2 and 3, the layout the byte reader
        // expects.
        bytes[1] = argumentCount;
        BitConverter.GetBytes(function.b()).CopyTo(bytes, 2);
        return bytes;
    }
    public override String a()
    {
        return function.e().ToUpper();
    }
}
