/// <summary>
/// Packs a 16-bit mode word with a device number and a position. The top four bits hold the type,
/// the low nine bits hold the permissions, and bits 0x400 and 0x200 are two flags read by IsSetGid
/// and IsSticky. Assign stores the mode as given, while the other two setters OR the flags into it.
/// </summary>
internal struct FileStat
{
    private ushort mode;
    private ushort device;
    private int position;

    internal ushort FileType
    {
        get { return (ushort)(mode & 0xF000); }
    }

    internal short Permissions
    {
        get { return (short)(mode & 0x1FF); }
    }

    internal bool IsSetGid
    {
        get { return (mode & 0x400) != 0; }
    }

    internal bool IsSticky
    {
        get { return (mode & 0x200) != 0; }
    }

    internal ushort Device
    {
        get { return device; }
    }

    internal int Position
    {
        get { return position; }
    }

    internal void Reset()
    {
        mode = 0;
        device = 0;
        position = 0;
    }

    internal void Assign(ushort fileMode, int deviceNumber, int filePosition)
    {
        mode = fileMode;
        // The device number is narrowed to 16 bits, so 65537 is stored as 1.
        device = (ushort)deviceNumber;
        position = filePosition;
    }

    internal void AssignWithFlags(ushort fileMode, int deviceNumber, int filePosition, bool setGid, bool sticky)
    {
        ushort value = fileMode;
        if (setGid)
        {
            value |= 0x400;
        }
        if (sticky)
        {
            value |= 0x200;
        }
        mode = value;
        device = (ushort)deviceNumber;
        position = filePosition;
    }

    /// <summary>
    /// Position comes before device here, the reverse of Assign. The permissions are ORed into type
    /// 0x5000 unmasked, so they should fit in the low nine bits.
    /// </summary>
    internal void AssignSymlink(short permissions, int filePosition, int deviceNumber, bool setGid, bool sticky)
    {
        ushort value = (ushort)(0x5000 | (ushort)permissions);
        if (setGid)
        {
            value |= 0x400;
        }
        if (sticky)
        {
            value |= 0x200;
        }
        mode = value;
        device = (ushort)deviceNumber;
        position = filePosition;
    }

    internal bool IsValid
    {
        get
        {
            // An entry with type zero counts as valid; any other type also needs the 0x400 flag.
            if (FileType != 0)
            {
                return IsSetGid;
            }
            return true;
        }
    }

    internal bool IsSpecialFile
    {
        get
        {
            ushort type = FileType;
            if (type == 0x8000 || type == 0xA000)
            {
                return true;
            }
            // Type 0x7000 qualifies only when the device number is 1.
            if (type != 0x7000)
            {
                return false;
            }
            return device == 1;
        }
    }

    internal bool IsFifo
    {
        get { return FileType == 0x9000; }
    }
}
