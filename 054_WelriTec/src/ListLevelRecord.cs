/*
 * Reads and writes one list level record in this order: index, numbering pattern, a packed flag
 * byte, nine reserved bytes, follow character, two offsets, the sizes of two property blocks, a
 * tab width, the character and paragraph property blocks, and the level text. ReadFrom and WriteTo
 * use the same field order, and the character block comes before the paragraph block in both.
 * Property blocks are parsed into sprms and added to fresh property stores.
 */
using System.IO;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc;

internal class ListLevelRecord : RecordBase3
{
    /// <summary>
    /// Only the reserved bytes are allocated; ParagraphProperties and CharacterProperties must be
    /// assigned before WriteTo, which calls into both.
    /// </summary>
    internal ListLevelRecord()
    {
        ReservedBytes = new byte[9];
    }

    internal ListLevelRecord(Stream stream)
    {
        ReadFrom(stream);
    }

    internal void WriteTo(Stream stream)
    {
        _ = stream.Position;
        BinaryIoHelper.WriteInt32(stream, LevelIndex);
        stream.WriteByte((byte)PatternType);
        int flags = 0;
        // The alignment takes bits 0–1 and the Booleans take bits 2–7; for example, alignment 2
        // with IsLegal and IsTentative gives 2|4|128 = 134.
        flags |= (int)NumberAlignment;
        flags |= (IsLegal ? 4 : 0);
        flags |= (NoRestart ? 8 : 0);
        flags |= (UsePreviousNumbers ? 16 : 0);
        flags |= (UsePreviousSpace ? 32 : 0);
        flags |= (IsWord6Style ? 64 : 0);
        flags |= (IsTentative ? 128 : 0);
        stream.WriteByte((byte)flags);
        stream.Write(ReservedBytes, 0, ReservedBytes.Length);
        stream.WriteByte((byte)FollowCharacter);
        BinaryIoHelper.WriteInt32(stream, PrimaryOffset);
        BinaryIoHelper.WriteInt32(stream, SecondaryOffset);
        // The paragraph block's size byte comes before the character block's, although the blocks
        // themselves are written in the opposite order.
        stream.WriteByte((byte)ParagraphProperties.fkv().__n2c624232cdd221771294dfbb());
        stream.WriteByte((byte)CharacterProperties.pxf().__n2c624232cdd221771294dfbb());
        BinaryIoHelper.WriteUInt16(stream, (ushort)TabWidth);
        CharacterProperties.pxf().__n4b227777d4dd1fc61c6f884f(stream);
        ParagraphProperties.fkv().__n4b227777d4dd1fc61c6f884f(stream);
        // A null or empty LevelText writes nothing.
        if (!string.IsNullOrEmpty(LevelText))
        {
            BinaryIoHelper.WriteUnicodeString(stream, LevelText);
        }
    }

    private void ReadFrom(Stream stream)
    {
        _ = stream.Position;
        ReservedBytes = new byte[9];
        LevelIndex = (int)BinaryIoHelper.ReadUInt32(stream);
        PatternType = (ListPatternType)stream.ReadByte();
        int flags = stream.ReadByte();
        NumberAlignment = (ListNumberAlignment)(flags & 0x3);
        IsLegal = (flags & 0x4) != 0;
        NoRestart = (flags & 0x8) != 0;
        UsePreviousNumbers = (flags & 0x10) != 0;
        UsePreviousSpace = (flags & 0x20) != 0;
        IsWord6Style = (flags & 0x40) != 0;
        IsTentative = (flags & 0x80) != 0;
        ReservedBytes = cjj(stream, 9);
        FollowCharacter = (FollowCharacterType)stream.ReadByte();
        PrimaryOffset = (int)BinaryIoHelper.ReadUInt32(stream);
        SecondaryOffset = (int)BinaryIoHelper.ReadUInt32(stream);
        int paragraphSize = stream.ReadByte();
        int characterSize = stream.ReadByte();
        TabWidth = BinaryIoHelper.ReadUInt16(stream);
        // Each read starts from new, empty property containers with no style sheet.
        ParagraphProperties = new ChildReader((StyleSheet)null);
        CharacterProperties = new CharacterFormatState();
        // The sizes were read paragraph first, but the blocks are read character first, matching
        // WriteTo.
        ReadProperties(characterSize, stream, false);
        ReadProperties(paragraphSize, stream, true);
        LevelText = BinaryIoHelper.ReadUnicodeString(stream);
    }

    private void ReadProperties(int length, Stream stream, bool isParagraph)
    {
        if (length == 0)
        {
            return;
        }
        // All sprms from one block go into the single store picked here.
        PropertyStore store = isParagraph ? ParagraphProperties.fkv() : CharacterProperties.pxf();
        byte[] data = new byte[length];
        stream.Read(data, 0, length);
        int offset = 0;
        // Parsing stops when fewer than two bytes remain, so a single trailing byte is ignored.
        while (length - offset > 1)
        {
            WordSprm sprm = new WordSprm();
            try
            {
                offset = sprm.ReadFromBuffer(data, offset);
            }
            catch
            {
                // If a sprm fails to parse, the loop ends, but that sprm is still added to the
                // store below.
                offset = length;
            }
            store.aeqr(sprm);
        }
    }

    internal int LevelIndex;

    internal ListPatternType PatternType;

    internal ListNumberAlignment NumberAlignment;

    internal bool IsLegal;

    internal bool NoRestart;

    internal bool UsePreviousNumbers;

    internal bool UsePreviousSpace;

    internal bool IsWord6Style;

    internal bool IsTentative;

    internal byte[] ReservedBytes;

    internal FollowCharacterType FollowCharacter;

    internal int PrimaryOffset;

    internal int SecondaryOffset;

    internal int TabWidth;

    internal ChildReader ParagraphProperties;

    internal CharacterFormatState CharacterProperties;

    internal string LevelText;
}
