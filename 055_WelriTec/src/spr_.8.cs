/*
 * Walks a binary command-bar customization record to find its length and where flagged 32-bit
 * offsets sit, then copies the record and rebases those offsets. ParseCommandBars parses a live
 * stream, rewinds, and copies exactly the consumed bytes. ParseBuffer parses a byte array and
 * copies it. The Read methods only advance the reader, except ReadToolbarDelta, which stores
 * positions in fixupPositions. RelocateOffsets then rewrites each stored position in the copy.
 */
using System.IO;
using System.Text;
using System.Collections;
using WelriTec.Documents.Converters.BinaryDoc.User;

internal class sprẮ
{
/// <summary>
/// Stream positions of Int32 offsets in toolbar deltas whose flag bit 0 is set, measured in the
/// stream being parsed.
/// </summary>
private readonly ArrayList fixupPositions = new ArrayList();
private BinaryReader reader;

internal byte[] ParseCommandBars(BinaryReader source)
{
    this.reader = source;
    // Kept so the consumed span can be copied and stored positions made relative to the copy.
    int start = (int) this.reader.BaseStream.Position;
    this.ReadCustomizations();
    int count = (int) this.reader.BaseStream.Position - start;
    this.reader.BaseStream.Position = (long) start;
    byte[] data = this.reader.ReadBytes(count);
    // Offsets become relative to the copy: with start 100, a value 140 stored at position 120 is
    // rewritten at index 20 as 40.
    this.RelocateOffsets(data, start, 0);
    return data;
}

internal byte[] ParseBuffer(byte[] data, int targetOffset)
{
    if ((data != null) && (data.Length > 0))
    {
        // Positions here are already array-relative, so sourceOffset is 0 and targetOffset is
        // simply added: 40 with targetOffset 100 becomes 140.
        this.reader = new BinaryReader(new MemoryStream(data));
        this.ReadCustomizations();
        // Relocation writes into the copy, leaving the caller's array unchanged.
        byte[] buffer = new byte[data.Length];
        for (int i = 0; i < data.Length; i++)
        {
            buffer[i] = data[i];
        }
        this.RelocateOffsets(buffer, 0, targetOffset);
        return buffer;
    }
    return null;
}

private void RelocateOffsets(byte[] buffer, int sourceOffset, int targetOffset)
{
    if (this.fixupPositions.Count == 0)
    {
        return;
    }
    // The MemoryStream wraps buffer directly, so the writer's changes land in the returned array.
    MemoryStream output = new MemoryStream(buffer);
    BinaryReader positionReader = new BinaryReader(output);
    BinaryWriter writer = new BinaryWriter(output);
    foreach (int absolutePosition in this.fixupPositions)
    {
        int position = absolutePosition - sourceOffset;
        positionReader.BaseStream.Position = position;
        int value = positionReader.ReadInt32();
        // Rebases the stored value from sourceOffset to targetOffset.
        int relocated = ((value - sourceOffset) + targetOffset);
        // ReadInt32 advanced four bytes; rewinding makes the write overwrite the same value.
        positionReader.BaseStream.Position = position;
        writer.Write(relocated);
    }
}

private void ReadCustomizations()
{
    // Header fields are read only to advance the stream; their values are unused.
    this.reader.ReadByte();
    this.reader.ReadInt16();
    this.reader.ReadByte();
    this.reader.ReadInt16();
    this.reader.ReadInt16();
    this.reader.ReadInt16();
    int customizationCount = this.reader.ReadInt16();
    int count = this.reader.ReadInt32();
    // A length-prefixed block is skipped whole; SkipBytes throws if the length runs past the
    // stream.
    this.SkipBytes(count);
    for (int i = 0; i < customizationCount; i++)
    {
        this.ReadCustomization();
    }
}

private void ReadCustomization()
{
    int toolbarId = this.reader.ReadInt32();
    this.reader.ReadInt16();
    int deltaCount = this.reader.ReadInt16();
    // Id 0 is followed by a full toolbar definition and deltaCount is ignored; any other id is
    // followed by deltaCount delta records.
    if (toolbarId == 0)
    {
        this.ReadCustomToolbar();
    }
    else
    {
        for (int i = 0; i < deltaCount; i++)
        {
            this.ReadToolbarDelta();
        }
    }
}

private void ReadToolbarDelta()
{
    this.reader.ReadByte();
    this.reader.ReadByte();
    this.reader.ReadInt32();
    this.reader.ReadInt32();
    // Remembers where the next Int32 starts, but it is recorded only if bit 0 of the following
    // flags is set.
    int item = (int) this.reader.BaseStream.Position;
    this.reader.ReadInt32();
    int flags = this.reader.ReadUInt16();
    this.reader.ReadUInt16();
    bool flag = (flags & 1) != 0;
    if (flag)
    {
        this.fixupPositions.Add(item);
    }
}

private void ReadCustomToolbar()
{
    BinaryDocHelper.ᜀ(this.reader, true, false);
    int count = this.reader.ReadInt32();
    // Skips count - 4 bytes after the Int32 length, so a length of 20 skips 16 more bytes.
    this.SkipBytes(count - 4);
    int controlCount = this.reader.ReadInt32();
    for (int i = 0; i < controlCount; i++)
    {
        this.ReadToolbarControl();
    }
}

private void ReadToolbarControl()
{
    sprἚ header = new sprἚ(this.reader);
    // An extra Int32 follows unless the header's ᜂ is 1 or 0x1051.
    if ((header.ᜂ != 1) && (header.ᜂ != 0x1051))
    {
        this.reader.ReadInt32();
    }
    // ActiveX controls end after the header, with no general info.
    if (header.ᜁ == ControlType.ActiveX)
    {
        return;
    }
    this.ReadGeneralInfo();
    switch (header.ᜁ)
    {
        case ControlType.Button:
        case ControlType.ExpandingGrid:
            this.ReadButtonSpecific();
            break;
        case ControlType.Edit:
        case ControlType.DropDown:
        case ControlType.ComboBox:
        case ControlType.SplitDropDown:
        case ControlType.GraphicDropDown:
        case ControlType.GraphicCombo:
            // Combo and drop-down data is present only when ᜂ is 1.
            if (header.ᜂ == 1)
            {
                this.ReadComboDropDownData();
            }
            break;
        case ControlType.Popup:
        case ControlType.ButtonPopup:
        case ControlType.SplitButtonPopup:
        case ControlType.SplitButtonMRUPopup:
            this.ReadMenuSpecific();
            break;
    }
}

private void ReadGeneralInfo()
{
    // Each set flag means its strings follow, in this fixed order.
    TBCGIFlags flags = (TBCGIFlags) this.reader.ReadByte();
    if ((flags & TBCGIFlags.SaveText) != 0)
    {
        this.ReadString();
    }
    if ((flags & TBCGIFlags.SaveMiscUIStrings) != 0)
    {
        this.ReadString();
        this.ReadString();
    }
    if ((flags & TBCGIFlags.SaveMiscCustom) != 0)
    {
        this.ReadExtraInfo();
    }
}

private void ReadExtraInfo()
{
    this.ReadString();
    this.reader.ReadInt32();
    this.ReadString();
    this.ReadString();
    this.ReadString();
    this.reader.ReadByte();
    this.reader.ReadByte();
}

private void ReadButtonSpecific()
{
    TBCBSFlags flags = (TBCBSFlags) this.reader.ReadByte();
    if ((flags & TBCBSFlags.CustomBitmap) != 0)
    {
        // Two bitmaps are stored back to back when a custom bitmap is flagged.
        this.SkipBitmap();
        this.SkipBitmap();
    }
    if ((flags & TBCBSFlags.CustomBtnFace) != 0)
    {
        this.reader.ReadUInt16();
    }
    if ((flags & TBCBSFlags.Accelerator) != 0)
    {
        this.ReadString();
    }
}

private void SkipBitmap()
{
    int count = this.reader.ReadInt32();
    // The skip is the length minus 10, so a length of 50 skips 40 bytes after the Int32.
    this.SkipBytes(count - 10);
}

private void SkipBytes(int count)
{
    Stream stream = this.reader.BaseStream;
    // Rejects bad lengths before moving, because setting Position past the end would not fail by
    // itself.
    if ((count < 0) || (count > (stream.Length - stream.Position)))
    {
        throw new spr᳝();
    }
    stream.Position += count;
}

private void ReadMenuSpecific()
{
    int toolbarId = this.reader.ReadInt32();
    // A string follows only when the id is 1.
    if (toolbarId == 1)
    {
        this.ReadString();
    }
}

private void ReadComboDropDownData()
{
    int itemCount = this.reader.ReadInt16();
    for (int i = 0; i < itemCount; i++)
    {
        this.ReadString();
    }
    this.reader.ReadInt16();
    this.reader.ReadInt16();
    this.reader.ReadInt16();
    this.reader.ReadInt16();
    this.ReadString();
}

private string ReadString()
{
    // The leading byte counts UTF-16 characters, so a count of 5 reads 10 bytes.
    int count = this.reader.ReadByte() * 2;
    byte[] bytes = this.reader.ReadBytes(count);
    return Encoding.Unicode.GetString(bytes);
}
}
