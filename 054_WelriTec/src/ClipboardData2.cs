/*
 * Converts one CLIPDATA structure between native memory reached through a NativeDataHandle,
 * managed state, and text made of two Base64 tokens separated by a space. ReadFromPointer and
 * Parse fill the object, and WriteToPointer and Serialize emit it. The struct's cmh field and the
 * rawImage bytes are the shared state. On each path that sets rawImage, clipData.cma is set to its
 * byte count, and cmb holds the unmanaged address of those bytes.
 */
using System;
using System.Runtime.InteropServices;
using WelriTec;
using WelriTec.Utilities;

internal class ClipboardData2
{
    private byte[] rawImage;

    public void ReadFromPointer(NativeDataHandle clip)
    {
        object obj = Marshal.PtrToStructure(clip.Ptr, typeof(CLIPDATA));
        this.clipData = (CLIPDATA)obj;

        this.rawImage = new byte[this.clipData.cma];

        // Copies exactly cma bytes from the native address cmb into the managed array.
        Marshal.Copy(this.clipData.cmb, this.rawImage, 0, this.rawImage.Length);
    }

    public void Parse(string rawData)
    {
        if (rawData == null)
            throw new ArgumentException(BookmarkStart.HasPropertyValue("", 7));
        if (rawData.Length == 0)
            throw new ArgumentException(BookmarkStart.HasPropertyValue("", 7));

        string[] strTmp = rawData.Split(' ');

        if (strTmp.Length < 2)
            throw new ArgumentException(BookmarkStart.HasPropertyValue("", 7));

        // The first token must decode to at least four bytes, which BitConverter reads as an Int32
        // in machine byte order; tokens after the second are ignored.
        byte[] firstData = Convert.FromBase64String(strTmp[0]);
        this.clipData.cmh = BitConverter.ToInt32(firstData, 0);

        this.rawImage = Convert.FromBase64String(strTmp[1]);
        this.clipData.cma = (UInt32)(this.rawImage.Length);
    }

    public void WriteToPointer(NativeDataHandle imagePtr)
    {
        // A new unmanaged block is allocated on every call and its address replaces cmb in the
        // struct written out.
        this.clipData.cmb = Marshal.AllocHGlobal(this.rawImage.Length);
        Marshal.Copy(this.rawImage, 0, this.clipData.cmb, this.rawImage.Length);

        this.clipData.cma = (UInt32)(this.rawImage.Length);
        // Passing true asks the marshaler to release content already held at the destination
        // before overwriting it.
        Marshal.StructureToPtr(this.clipData, imagePtr.Ptr, true);
    }

    public string Serialize()
    {
        System.Text.StringBuilder result = new System.Text.StringBuilder();

        // The output mirrors Parse: four bytes of cmh as Base64, a space, then the image bytes as
        // Base64.
        byte[] formatBytes = BitConverter.GetBytes(this.clipData.cmh);
        result.Append(Convert.ToBase64String(formatBytes));
        result.Append(" ");

        result.Append(Convert.ToBase64String(this.rawImage));

        return result.ToString();
    }

    public override string ToString()
    {
        return Serialize();
    }

    private CLIPDATA clipData = default(CLIPDATA);
}
