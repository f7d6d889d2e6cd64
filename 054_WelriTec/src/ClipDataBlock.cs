/*
 * Holds a CLIPDATA structure together with a managed copy of the bytes it points to, and moves it
 * between native memory and a text form. LoadFromMedium and Parse fill the fields, and
 * SaveToMedium and ToText write them out. Both paths go through the shared data array and
 * clipData.Size. The text form is two Base64 parts separated by one space: the four bytes of the
 * Format integer, then the payload.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing;
using WelriTec.Utilities;

/// <summary>
/// Represents a native memory block that contains a CLIPDATA structure.
/// </summary>
internal class ClipDataBlock
{
    private byte[] data;
    private CLIPDATA clipData = default(CLIPDATA);

    public void LoadFromMedium(NativeMedium medium)
    {
        object structure = Marshal.PtrToStructure(medium.Handle, typeof(CLIPDATA));
        clipData = (CLIPDATA)structure;
        // Size bytes are copied out of the unmanaged pointer, so the managed array no longer
        // depends on that memory.
        data = new byte[(long)clipData.Size];
        Marshal.Copy(clipData.Data, data, 0, data.Length);
    }

    public void Parse(string text)
    {
        string[] parts;
        byte[] formatBytes;

        if (text == null)
        {
            throw new ArgumentException("TYMED_HGLOBAL content cannot be null or empty.");
        }
        else if (text.Length == 0)
        {
            throw new ArgumentException("TYMED_HGLOBAL content cannot be null or empty.");
        }
        else
        {
            // Parts after the second one are ignored. A string with no space gives one part and is
            // rejected below.
            parts = text.Split(' ');
        }

        if (parts.Length < 2)
        {
            throw new ArgumentException("TYMED_HGLOBAL content cannot be null or empty.");
        }
        formatBytes = Convert.FromBase64String(parts[0]);
        // BitConverter uses machine byte order, matching GetBytes in ToText. For example, Format 1
        // on a little-endian machine gives bytes 01 00 00 00 and "AQAAAA==".
        clipData.Format = BitConverter.ToInt32(formatBytes, 0);
        data = Convert.FromBase64String(parts[1]);
        clipData.Size = (uint)data.Length;
    }

    public void SaveToMedium(NativeMedium medium)
    {
        // A new HGLOBAL is allocated on every save. Size is reset from data so the structure
        // matches what was copied.
        clipData.Data = Marshal.AllocHGlobal(data.Length);
        Marshal.Copy(data, 0, clipData.Data, data.Length);
        clipData.Size = (uint)data.Length;
        Marshal.StructureToPtr(clipData, medium.Handle, true);
    }

    public string ToText()
    {
        StringBuilder builder = new StringBuilder();
        byte[] formatBytes = BitConverter.GetBytes(clipData.Format);
        builder.Append(System.Convert.ToBase64String(formatBytes));
        builder.Append(' ');
        builder.Append(System.Convert.ToBase64String(data));
        return builder.ToString();
    }

    public override string ToString()
    {
        return ToText();
    }
}
