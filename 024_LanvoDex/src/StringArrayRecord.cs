internal partial class StringArrayRecord : SerializableRecord
{
    /// <summary>
    /// The constructor allocates 18 slots, and both ReadData and WriteData index 0 to 17, so a
    /// replacement array needs at least 18 entries.
    /// </summary>
    internal string[] Names
    {
        get
        {
            return names;
        }
        set
        {
            names = value;
        }
    }

    protected override void ReadData(System.IO.BinaryReader reader)
    {
        int messageKey = 15;

        // Three header values must equal 65535, 18 and 0 in that order; any mismatch throws with
        // the same message.
        if (BinaryHelper.fnz(reader) != 65535)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
        }

        if (BinaryHelper.fnz(reader) != 18)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
        }

        if (BinaryHelper.fnz(reader) != 0)
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", messageKey));
        }

        for (int index = 0; index < 18; index++)
        {
            // Each entry stores its length in UTF-16 characters, so a length of 3 reads 6 bytes; a
            // zero length leaves the slot as it was, which is null on a new record.
            int length = BinaryHelper.fnz(reader);
            if (length != 0)
            {
                byte[] bytes = reader.ReadBytes(length * 2);
                names[index] = System.Text.Encoding.Unicode.GetString(bytes);
            }
        }
    }

    protected override void WriteData(System.IO.BinaryWriter writer)
    {
        int textKey = 0;

        BinaryHelper.fnx(writer, 65535);
        BinaryHelper.fnx(writer, 18);
        BinaryHelper.fnx(writer, 0);
        // Slots 6 and 7 are overwritten before writing, so any values a caller put there are
        // replaced.
        names[6] = LanvoDex.Actions.PdfNamedAction.b("", textKey);
        names[7] = LanvoDex.Actions.PdfNamedAction.b("", textKey);

        for (int index = 0; index < 18; index++)
        {
            if (names[index] == null)
            {
                // A null entry is written as length 0, which ReadData reads back as an untouched
                // slot.
                BinaryHelper.fnx(writer, 0);
            }
            else
            {
                // Length counts UTF-16 code units, which matches the reader's two bytes per unit.
                BinaryHelper.fnx(writer, names[index].Length);
                writer.Write(System.Text.Encoding.Unicode.GetBytes(names[index]));
            }
        }
    }

    public StringArrayRecord()
    {
        names = new string[18];
    }
}
