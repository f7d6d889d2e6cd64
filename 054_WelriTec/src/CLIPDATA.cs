/*
 * Converts a clipboard-data record between a native struct and a text form made of two base64
 * parts. Create reads the struct from a pointer and copies its buffer into the managed content
 * array. WriteToNative allocates a new unmanaged buffer from content and writes the struct back.
 * ReadFromString and WriteToString parse and produce the text form of the flags and content. All
 * four methods share the data and content fields, and each path that sets content also sets
 * data.size to its length.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

internal class CLIPDATA
{
    private byte[] content;
    private WelriTec.Utilities.CLIPDATA data = default(WelriTec.Utilities.CLIPDATA);

    public void Create(NativeValue source)
    {
        object obj = Marshal.PtrToStructure(source.Pointer, typeof(WelriTec.Utilities.CLIPDATA));
        this.data = (WelriTec.Utilities.CLIPDATA)obj;
        // The array length comes from the native size field, cast from uint to int.
        this.content = new byte[(int)this.data.size];
        // Only the bytes are copied into managed memory; the native buffer is left as it was.
        Marshal.Copy(this.data.buffer, this.content, 0, this.content.Length);
    }

    public void ReadFromString(string value)
    {
        int num = 2;
        if (value == null || value.Length == 0)
        {
            throw new ArgumentException(WelriTec.BookmarkStart.b("Mhhbhm~", num));
        }
        // Splits on single spaces, so any parts after the second are ignored.
        string[] array = value.Split(new char[] { ' ' });
        if (array.Length < 2)
        {
            throw new ArgumentException(WelriTec.BookmarkStart.b("Mhhbhm~", num));
        }
        byte[] array2 = Convert.FromBase64String(array[0]);
        // The flags come from the first four decoded bytes; if fewer than four decode,
        // BitConverter throws.
        this.data.flags = BitConverter.ToInt32(array2, 0);
        this.content = Convert.FromBase64String(array[1]);
        this.data.size = (uint)this.content.Length;
    }

    public void WriteToNative(NativeValue destination)
    {
        // Each call allocates a new unmanaged block, which the caller must release with
        // FreeHGlobal.
        this.data.buffer = Marshal.AllocHGlobal(this.content.Length);
        Marshal.Copy(this.content, 0, this.data.buffer, this.content.Length);
        this.data.size = (uint)this.content.Length;
        // Passing true makes StructureToPtr free any sub-structures already held at the
        // destination before it overwrites them.
        Marshal.StructureToPtr(this.data, destination.Pointer, true);
    }

    public string WriteToString()
    {
        StringBuilder stringBuilder;
        byte[] bytes;
        int num = 7;
        stringBuilder = new StringBuilder();
        // The four flag bytes are in machine byte order, which gives eight base64 characters.
        bytes = BitConverter.GetBytes(this.data.flags);
        stringBuilder.Append(Convert.ToBase64String(bytes));
        stringBuilder.Append(WelriTec.BookmarkStart.b("Y", num));
        stringBuilder.Append(Convert.ToBase64String(this.content));
        return stringBuilder.ToString();
    }

    public override string ToString()
    {
        return this.WriteToString();
    }
}
