/// <summary>
/// Holds a marker and a flags value, and reads and writes each as a single byte, marker first, so
/// both sides must keep that order. The flags value serves two purposes. A direct cast turns it
/// into a field type, and its bits 128, 64, 32, 16, 8 and 4 act as separate boolean flags. Each
/// flag is read with a mask and set through BitHelper.SetBits.
/// </summary>
internal class FieldDescriptor2 : IBinarySerializable {

    internal const int FormatVersion = 2;

    private int marker;

    private int rawFlags;

    internal FieldDescriptor2(int marker, int rawFlags) {

        this.marker = marker;

        this.rawFlags = rawFlags;
    }

    /// <summary>
    /// Each ReadByte widens to 0..255, so a descriptor read back never holds a negative or larger
    /// value.
    /// </summary>
    internal FieldDescriptor2(System.IO.BinaryReader reader) {

        this.marker = reader.ReadByte();

        this.rawFlags = reader.ReadByte();
    }

    void IBinarySerializable.WriteTo(
        System.IO.BinaryWriter writer) {

        // Casting to byte keeps only the low 8 bits. For example, a marker of 300 is written as
        // 44.
        writer.Write((byte)this.marker);

        writer.Write((byte)this.rawFlags);
    }

    internal int RawFlags {

        get {

            int return_value = this.rawFlags;

            return return_value;
        }

        set {

            this.rawFlags = value;
        }
    }

    internal WelriTec.FieldType FieldType {

        get {

            // The cast includes any flag bits that are set. Flags 0x83 (dirty plus 3) yield a
            // FieldType value of 131, not 3.
            return (WelriTec.FieldType)this.rawFlags;
        }
    }

    internal bool IsDirty {

        get {

            bool return_value = (this.rawFlags & 128) != 0;

            return return_value;
        }

        set {

            // The result is narrowed to byte, so this setter drops any bits above 255 that
            // rawFlags held.
            this.rawFlags = (byte)BitHelper.SetBits(
                this.rawFlags, 128, value);
        }
    }

    internal bool IsNested {

        get {

            bool return_value = (this.rawFlags & 64) != 0;

            return return_value;
        }

        set {

            this.rawFlags = (byte)BitHelper.SetBits(
                this.rawFlags, 64, value);
        }
    }

    internal bool IsHidden {

        get {

            bool return_value = (this.rawFlags & 32) != 0;

            return return_value;
        }

        set {

            this.rawFlags = (byte)BitHelper.SetBits(
                this.rawFlags, 32, value);
        }
    }

    internal bool IsLocked {

        get {

            bool return_value = (this.rawFlags & 16) != 0;

            return return_value;
        }

        set {

            this.rawFlags = (byte)BitHelper.SetBits(
                this.rawFlags, 16, value);
        }
    }

    internal bool IsReadOnly {

        get {

            bool return_value = (this.rawFlags & 8) != 0;

            return return_value;
        }

        set {

            this.rawFlags = (byte)BitHelper.SetBits(
                this.rawFlags, 8, value);
        }
    }

    internal bool IsLinked {

        get {

            bool return_value = (this.rawFlags & 4) != 0;

            return return_value;
        }

        set {

            this.rawFlags = (byte)BitHelper.SetBits(
                this.rawFlags, 4, value);
        }
    }
}
