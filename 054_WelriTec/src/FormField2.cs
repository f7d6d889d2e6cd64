/*
 * Holds the settings of one text-input, check-box or drop-down form field and converts them to and
 * from a length-prefixed binary record. The reading constructor parses a record from a
 * BinaryReader. Save writes the same layout back, always in the variant the reader treats as
 * Unicode, then patches the header's length once the body size is known. Much of the state lives
 * in the packed flags word, which the properties split into a form type in bits 0-1, a 5-bit
 * category in bits 2-6 and single-bit options. The string helpers at the end define the string
 * encodings both paths share.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

class FormField2
{
    /// <summary>
    /// Category value meaning the state comes from isChecked or dropDownIndex instead of from the
    /// category bits themselves; the type-only constructor starts every field with it.
    /// </summary>
    internal const int DefaultSelection = 25;

    FieldType fieldType;
    ElementNode header;

    ushort flags;
    ushort startIndex;
    ushort endIndex;
    string bookmarkName;
    string defaultText;
    bool isChecked;
    ushort dropDownIndex;
    string entryMacro;
    string exitMacro;
    string helpText;
    string statusText;
    string toolTip;
    /// <summary>
    /// Stays null for text and check-box fields, and also for a drop-down read from a record too
    /// short to carry a body, so SelectedItem and SelectItem need a record that was parsed in full.
    /// </summary>
    List<string> dropDownItems = null;
    /// <summary>
    /// Set only by the reading constructor when the 0xFF marker is found; it decides which string
    /// format ReadFieldString expects.
    /// </summary>
    bool isUnicode;

    /// <summary>
    /// The low two bits; the type-only constructor leaves 0 for text input, 1 for check box and 2
    /// for drop-down.
    /// </summary>
    internal FormFieldType FormType { get { return (FormFieldType)flags & (FormFieldType)3; } }
    internal FieldType FieldKind { get { return fieldType; }        }
    internal short Flags { get { return (short)flags;  }  set{ flags = (ushort)value; }    }
    internal int StartIndex { get { return startIndex; } set { startIndex = (ushort)value; } }
    internal int EndIndex { get { return endIndex; } set { endIndex = (ushort)value; } }
    internal string BookmarkName { get { return bookmarkName; }  set{ bookmarkName = value; } }
    /// <summary>
    /// Category 0 and 1 give the answer directly, 25 defers to isChecked, and any other category
    /// throws ArgumentException.
    /// </summary>
    internal bool IsSet
    {
        get
        {
            switch (Category)
            {
                case 0:
                    return false;

                case 1:
                    return true;

                case DefaultSelection:
                    return isChecked;

                default:
                    throw new ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("", 3));
             }
        }
    }
    /// <summary>
    /// Writes the category rather than isChecked, so after this call IsSet no longer looks at
    /// isChecked.
    /// </summary>
    internal void SetChecked(bool value)
    {
        Category = value ? 1 : 0;
    }
    internal bool IsChecked { get { return isChecked; } set { isChecked = value ; } }
    internal int DropDownIndex { get { return dropDownIndex; } set { dropDownIndex = (ushort)value; } }
    internal string DefaultText { get { return defaultText; } set { defaultText = value; } }
    internal string EntryMacro { get { return entryMacro; }  set{ entryMacro = value; } }
    internal int Category
    {
        // Bits 2-6, mask 0x7C. For flags 0x8066: 0x8066 & 0x7C = 0x64 = 100, shifted right by 2
        // gives 25.
        get { return ((int)flags & 124) >> 2; }  set{ flags = (ushort)(((int)flags & ~124) | (value << 2)); }   
    }

    internal string ExitMacro { get { return exitMacro; } set { exitMacro = value; } }
    internal string HelpText { get { return helpText; }  set{ helpText = value; } }
    internal string StatusText { get { return statusText; }  set{ statusText = value; } }
    internal string ToolTip { get { return toolTip; } set { toolTip = value; } }
    /// <summary>
    /// Reads back the category unless it is 25, in which case the stored drop-down index is used;
    /// the setter always writes the category.
    /// </summary>
    internal int Index { get { return Category != DefaultSelection ? Category : dropDownIndex; }  set{ Category = value; }   }
    internal List<string> DropDownItems { get { return dropDownItems; } }
    internal string SelectedItem { get { return dropDownItems[Index]; } }

    /// <summary>
    /// Case-insensitive search that stops at the first match; if nothing matches, Index is left as
    /// it was. The position goes through Index into the category bits, so a match at position 25
    /// reads back through dropDownIndex instead.
    /// </summary>
    internal void SelectItem(string A_0)
    {
        for (int i = 0; i < dropDownItems.Count; i++)
        {
            if (string.Compare(dropDownItems[i], A_0, true) == 0)
            {
                Index =  i;
                return;
            }
        }
    }
    internal bool IsLocked
    {
        // Bit 14 of flags.
        get { return (flags & 0x4000) != 0; }
        set
        {
            BinaryHelper.dvw(this.flags, 0x4000, 14, value ? 1 : 0); 
        }
    }
    internal bool IsAutoCalculated
    {
        // Bit 10 of flags.
        get { return (flags & 0x400) != 0; }
        set
        {
            BinaryHelper.dvw(this.flags, 0x400, 11, value ? 1 : 0); 
        }
    }
    internal bool IsAutoUpdate
    {
        // Bit 9 of flags.
        get { return (flags & 0x200) != 0; }
        set
        {
            BinaryHelper.dvw(this.flags, 0x200, 10, value ? 1 : 0); 
        }
    }
    /// <summary>
    /// Bits 11-13 of flags, giving a value from 0 to 7.
    /// </summary>
    internal TextFormFieldType TextFieldType { get { return (TextFormFieldType)((flags & 0x3800) >> 11); } set { flags = (ushort)((flags & ~(0x3800)) | ((int)value << 11)); } }

    internal FormField2(FieldType A_0)
    {
        fieldType = A_0;
        switch(A_0)
        {
            case FieldType.FieldFormTextInput:
                    flags = 0;
                    break;
            case FieldType.FieldFormCheckBox:
                    flags = 1;
                    break;
            case FieldType.FieldFormDropDown:
                    flags = 32770;
                    dropDownItems = new List<string>();
                    break;
            default:
                throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("檧橩ꁫꍭﵯ癱㹳憵靷苹浻渽⡿ⱁῃⷅ堇⡉ᩋわ䭍ᵏ䵑ᙓ䉕㉗橙军煝㙟㥡㩣步䉧䥩愫歭᥯", 19)); 
        }
        header = new ElementNode();
        // ORs 25 << 2 = 100 into the bits 2-6 that are still zero; for a drop-down, 0x8002 becomes
        // 0x8066.
        Category = DefaultSelection;
    }

    internal FormField2(FieldType A_0,BinaryReader A_1)
    {
        fieldType = A_0;

        long startPosition;

        // Taken before the header is read because the header's length counts the header bytes too.
        startPosition = A_1.BaseStream.Position;
        header = new ElementNode(A_1);

        // A record of 68 bytes or less is treated as header only: nothing more is read, all fields
        // keep their defaults and the stream stays just past the header.
        if (header.pyt > 68)
        {
            byte b = A_1.ReadByte();
            // 0xFF is the first byte of the four-byte marker that Save writes ahead of flags.
            if (b != 0xFF)
                flags = A_1.ReadByte();
            else
            {
                // Skips the other three marker bytes; the two bytes after them are flags in
                // little-endian order.
                A_1.BaseStream.Position += 3;
                b = A_1.ReadByte();
                isUnicode = true;
                flags = A_1.ReadByte();
            }
            // Unicode example: bytes 66 80 give b = 0x66 and flags = (0x80 << 8) + 0x66 = 0x8066.
            // The other form adds the two bytes together.
            if (isUnicode)
                flags = (ushort)((flags << 8) + b);
            else
                flags += b;
            startIndex = A_1.ReadUInt16();
            endIndex = A_1.ReadUInt16();

            if (isUnicode)
                bookmarkName = ReadFieldString(A_1, true);
            else
            {
                // Only the non-Unicode layout has two bytes before the bookmark name, and they are
                // skipped unread.
                A_1.BaseStream.Position += 2;
                bookmarkName = ReadFieldString(A_1, true);
            }
            // Field types not named here read no type-specific value and go straight to the macro
            // strings.
            switch (A_0)
            {
                case FieldType.FieldLink:
                    throw new NotImplementedException(Spire.CompoundFile.Doc.ClipboardData.b("", 7));
                case FieldType.FieldFormTextInput:
                    defaultText = ReadFieldString(A_1, true);
                    break;
                case FieldType.FieldFormDropDown:
                    this.dropDownIndex = A_1.ReadUInt16();
                    break;
                case FieldType.FieldFormCheckBox:
                    this.isChecked = A_1.ReadUInt16() != 0;
                    break;
            }
            entryMacro = ReadFieldString(A_1, true);
            exitMacro = ReadFieldString(A_1, true);
            helpText = ReadFieldString(A_1, true);
            statusText = ReadFieldString(A_1, true);
            toolTip = ReadFieldString(A_1, true);

            if (A_0 == FieldType.FieldFormDropDown)
            {
                // Skips the word that Save fills with 0xFFFF.
                A_1.ReadUInt16();
                int c = A_1.ReadInt32();
                long recordEnd = startPosition + header.pyt;
                dropDownItems = new List<string>();
                // Bounded by both the stored count and the record end, so an oversized count
                // cannot read into the next record.
                for (int d= 0; d < c && A_1.BaseStream.Position < recordEnd; d++)
                    dropDownItems.Add(ReadFieldString(A_1, false));
            }

            long bytesRead = A_1.BaseStream.Position - startPosition;
            // A short parse seeks to the record end, skipping any trailing bytes; reading past the
            // end throws instead.
            if (header.pyt > bytesRead)
            {
                A_1.BaseStream.Position = startPosition + header.pyt;
                return;
            }
            if (header.pyt != bytesRead)
                throw new ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("檧橩ꁫꍭﵯが⑳けᱵ海弹⽻ⵝ㉿ㅁ℃⡅㑇㙉♋㉍㕏㝑㉓㑕慗晙⅛㡝㝟卡㥣堧♩ᡫ䝭愯搱昳䅵⩷捹Ⅻ嵿ㅡㅃ", 7)); 
        }
    }

    /// <summary>
    /// Needs a seekable stream, because the header is rewritten at the record start after the body
    /// is written. Types other than the three form types throw after the header, marker and flags
    /// are already written.
    /// </summary>
    internal void Save(Stream A_0)
    {
        BinaryWriter binaryWriter;
        long num;

        binaryWriter = new BinaryWriter(A_0);
        num = binaryWriter.BaseStream.Position;
        // Only reserves room; the final header write covers these same bytes with the real length.
        header.qah( A_0);
        // This marker makes the reader take its Unicode branch, which matches the UTF-16 strings
        // written below.
        binaryWriter.Write( uint.MaxValue);
        binaryWriter.Write(flags);
        binaryWriter.Write(startIndex);
        binaryWriter.Write(endIndex);

        WriteString(bookmarkName, binaryWriter, true);
        switch (fieldType)
        {
            case FieldType.FieldFormTextInput:
                WriteString(defaultText, binaryWriter, true);
                break;
            case FieldType.FieldFormDropDown:
                binaryWriter.Write(dropDownIndex);
                break;
            case FieldType.FieldFormCheckBox:
                ushort num2 = isChecked ? (ushort)1 : (ushort)0;
                binaryWriter.Write(num2);
                break;
            default:
                throw new Exception(Spire.CompoundFile.Doc.ClipboardData.b("檧橩ꁫꍭﵯが⑳けᱵ海弹⽻ⵝ㉿ㅁ℃⡅㑇㙉㱋", 17)); 
        }
        WriteString(entryMacro, binaryWriter, true);
        WriteString(exitMacro, binaryWriter, true);
        WriteString(helpText, binaryWriter, true);
        WriteString(statusText, binaryWriter, true);
        WriteString(toolTip, binaryWriter, true);

        if (fieldType == FieldType.FieldFormDropDown)
        {
            // The placeholder word that the reader skips before the item count.
            binaryWriter.Write(ushort.MaxValue);
            binaryWriter.Write((uint)dropDownItems.Count);
            foreach (string item in dropDownItems)
                WriteString(item, binaryWriter, false);
        }
        long position = binaryWriter.BaseStream.Position;
        // The length spans header plus body, matching the reader's startPosition + pyt.
        header.pyt = (int)(position - num);
        binaryWriter.BaseStream.Position = num;
            
        header.qah(A_0);
        // Restores the end position so the next record is written after this one.
        binaryWriter.BaseStream.Position = position;
    }

    #region Helper

    /// <summary>
    /// The Int16 prefix counts characters, so 2 bytes are read per character; A_1 also consumes a
    /// two-byte terminator.
    /// </summary>
    internal static string ReadString(BinaryReader A_0, bool A_1)
    {
        int num;
        byte[] bytes;
        string result;

        num = A_0.ReadInt16();
        bytes = A_0.ReadBytes((int)num * 2);
        result = Encoding.Unicode.GetString(bytes);
        if (A_1)
            A_0.ReadInt16();
        return result;
    }

    /// <summary>
    /// Unicode records use a 16-bit character count and UTF-16; the others use a one-byte byte
    /// count and StringDecoder. A_1 consumes the terminator that matches each form.
    /// </summary>
    internal string ReadFieldString(BinaryReader A_0, bool A_1)
    {
        byte[] bytes;
        string result;

        if (isUnicode)
        {
            //Unicode

            int a = A_0.ReadInt16() * 2;
            bytes = A_0.ReadBytes(a);
            result = Encoding.Unicode.GetString(bytes);
            if (A_1)
                A_0.ReadInt16();
        }
        else
        {

            int length = A_0.ReadByte();
            bytes = A_0.ReadBytes((int)length);

            result = StringDecoder.ped(bytes); 
            if (A_1)
                A_0.ReadByte();
        }

        return result;
    }
    
   
    /// <summary>
    /// Null is written as an empty string. The Int16 prefix is the character count, followed by
    /// little-endian UTF-16 bytes. A_2 adds a two-byte zero terminator; drop-down items are written
    /// without one, matching the reader's false argument.
    /// </summary>
    internal static void WriteString(string A_0, BinaryWriter A_1, bool A_2)
    {
        String a = A_0 != null ? A_0 :"";
        A_1.Write((short)a.Length);
        A_1.Write(Encoding.Unicode.GetBytes(a));
        if (A_2)
            A_1.Write((short)0);
    }

    #endregion
}
