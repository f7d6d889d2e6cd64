/*
 * Turns a tree of DocumentNode objects into a flat byte array in two passes. WriteNode walks the
 * tree to total the byte count, and also rewrites some first payload bytes in place. Serialize
 * then allocates a buffer of exactly that size, and WriteTree fills it, writing each node's
 * children before the node's own payload. Serialize may put a two-byte length and a four-byte
 * marker in front, and it appends any byte arrays held in Chunks afterwards. The two passes must
 * agree on sizes, because WriteTree writes into the fixed buffer, and a shortfall surfaces as an
 * index exception.
 */
using System;
using System.Collections;

internal partial class CellFormulaEncoder
{
    private static char[] OperatorChars;

    private static string DefaultText;

    /// <summary>
    /// Total byte count held in Chunks. When it is nonzero, Serialize appends the chunks after the
    /// tree and resets it to zero.
    /// </summary>
    private int PendingSize;

    /// <summary>
    /// Byte arrays appended in list order after the serialized tree. Serialize sets it to null once
    /// it has appended them.
    /// </summary>
    private ArrayList Chunks;

    private Cell Token;

    private int MaxColumn;

    private int Length;

    private WorkbookContext Context;

    /// <summary>
    /// Bit field: value 1 backs IsVolatile and value 16 backs IsArray. Initialize replaces the
    /// whole byte with its option argument.
    /// </summary>
    private byte Flags;

    /// <summary>
    /// When true, Serialize reserves four extra bytes and writes 25, 1, 0, 0 ahead of the tree,
    /// then clears the flag so it applies to one call only.
    /// </summary>
    private bool PendingSpace;

    public Cell Token2
    {
        get
        {
            return this.Token;
        }
        set
        {
            this.Token = value;
        }
    }

    /// <summary>
    /// Reads and writes the MaxColumn field, which Initialize fills from its rows argument.
    /// </summary>
    public int Offset
    {
        get
        {
            return this.MaxColumn;
        }
        set
        {
            this.MaxColumn = value;
        }
    }

    public int Length2
    {
        get
        {
            return this.Length;
        }
        set
        {
            this.Length = value;
        }
    }

    /// <summary>
    /// Option is truncated to a byte, so 257 becomes 1 and sets only IsVolatile. Any pending chunks
    /// are discarded.
    /// </summary>
    internal void Initialize(Cell reference, int rows, int cols, int option)
    {
        this.Token = reference;
        this.MaxColumn = rows;
        this.Length = cols;
        this.Flags = (byte)option;
        this.PendingSize = 0;
        this.Chunks = new ArrayList();
    }

    internal bool IsVolatile
    {
        get
        {
            return (this.Flags & 1) != 0;
        }
        set
        {
            if (value)
            {
                this.Flags |= 1;
            }
            else
            {
                // Mask 254 clears bit value 1 only, keeping IsArray and the other bits.
                this.Flags &= 254;
            }
        }
    }

    internal bool IsArray
    {
        get
        {
            return (this.Flags & 16) != 0;
        }
        set
        {
            if (value)
            {
                this.Flags |= 16;
            }
            else
            {
                // Mask 239 clears bit value 16 only.
                this.Flags &= 239;
            }
        }
    }

    /// <summary>
    /// Token, MaxColumn, Length and Flags stay at their defaults until Initialize sets them.
    /// </summary>
    internal CellFormulaEncoder(WorkbookContext guarder)
    {
        this.Context = guarder;
        this.PendingSize = 0;
        this.Chunks = new ArrayList();
    }

    /// <summary>
    /// Here bLast only adds a two-byte length prefix. It is not passed down, because the sizing
    /// walk starts with false.
    /// </summary>
    internal byte[] Serialize(DocumentNode array, OperandKind arrayType, GridlineMode arrayOrient, bool bLast)
    {
        // The sizing pass must run before WriteTree, since it also shifts payload bytes that
        // WriteTree later copies.
        int num = this.WriteNode(array, arrayType, arrayOrient, false);
        if (this.PendingSpace)
        {
            num += 4;
        }
        byte[] array2;
        if (bLast)
        {
            array2 = new byte[2 + num];
        }
        else
        {
            array2 = new byte[num];
        }
        int index = 0;
        if (bLast)
        {
            // Takes the low two bytes of the int count in machine byte order, so 7 gives 7, 0 on
            // little-endian platforms. The count includes the marker but excludes the prefix
            // itself and Chunks.
            Array.Copy(BitConverter.GetBytes(num), 0, array2, 0, 2);
            index = 2;
        }
        if (this.PendingSpace)
        {
            array2[index++] = 25;
            array2[index++] = 1;
            // Bytes three and four of the marker stay zero from the fresh array.
            index += 2;
            this.PendingSpace = false;
        }
        index = this.WriteTree(array, array2, index);
        // Chunk bytes are not in num, so the buffer is reallocated and copied here instead of
        // being sized up front.
        if (this.PendingSize != 0)
        {
            byte[] destinationArray = new byte[array2.Length + this.PendingSize];
            Array.Copy(array2, 0, destinationArray, 0, array2.Length);
            int destIndex = array2.Length;
            int i = 0;
            while (i < this.Chunks.Count)
            {
                byte[] array3 = (byte[])this.Chunks[i];
                Array.Copy(array3, 0, destinationArray, destIndex, array3.Length);
                destIndex += array3.Length;
                i++;
            }
            this.Chunks = null;
            this.PendingSize = 0;
            return destinationArray;
        }
        return array2;
    }

    /// <summary>
    /// Returns the bytes the node and its subtree will occupy. bLast asks for the node's first
    /// payload byte to be shifted.
    /// </summary>
    private int WriteNode(DocumentNode array, OperandKind arrayType, GridlineMode arrayOrient, bool bLast)
    {
        int num = 0;
        OperandKind[] argumentKinds = this.GetArgumentKinds(array, arrayType, arrayOrient);
        // For example, a first byte of 65 becomes 97, and 90 becomes 122. Shifted values fall
        // outside both ranges, so a repeat call leaves them alone.
        if (arrayType != OperandKind.Array && bLast)
        {
            byte token = array.Payload()[0];
            if ((token >= 65 && token <= 73) || (token >= 90 && token <= 93))
            {
                array.Payload()[0] += 32;
            }
        }
        // Reference nodes count only their own payload. This matches WriteTree, which copies
        // nothing but that payload for them.
        if (array.Kind() != OperandKind2.Reference && array.Children() != null && array.Children().Count > 0)
        {
            for (int i = 0; i < array.Children().Count; i++)
            {
                DocumentNode child = (DocumentNode)array.Children()[i];
                OperandKind childKind;
                // Children past the end of the kinds list reuse the last kind. With kinds
                // Reference, Array and four children, the kinds are Reference, Array, Array,
                // Array.
                if (argumentKinds == null || argumentKinds.Length == 0)
                {
                    childKind = OperandKind.Reference;
                }
                else if (i < argumentKinds.Length)
                {
                    childKind = argumentKinds[i];
                }
                else
                {
                    childKind = argumentKinds[argumentKinds.Length - 1];
                }
                // A child inherits true from its parent. Otherwise the orientation decides: Cell
                // marks only Array kinds, Name and Array mark Array or Reference kinds, and any
                // other orientation marks none.
                bool childArray = bLast;
                if (!childArray)
                {
                    switch (arrayOrient)
                    {
                        case GridlineMode.Cell:
                            childArray = childKind == OperandKind.Array;
                            break;
                        case GridlineMode.Name:
                        case GridlineMode.Array:
                            childArray = childKind == OperandKind.Array || childKind == OperandKind.Reference;
                            break;
                    }
                }
                num += this.WriteNode(child, childKind, arrayOrient, childArray);
            }
        }
        int num2 = num + array.Payload().Length;
        switch (array.Kind())
        {
            case OperandKind2.SpecialReference:
                {
                    string text = array.Name();
                    // When the name matches the string returned by RecordTableEnumerator.b with
                    // argument 1, four bytes are added per child.
                    if (text != null && text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                    {
                        num2 += array.Children().Count * 4;
                    }
                    break;
                }
            case OperandKind2.FieldReference:
                // Counts the four-byte closing token that WriteTree writes after the children.
                num2 += 4;
                break;
            case OperandKind2.ExpressionList:
                // Counts one separator byte between each pair of children, so three children add
                // two.
                num2 += array.Children().Count - 1;
                break;
        }
        return num2;
    }

    /// <summary>
    /// Writes the node at offset and returns the offset just past it. It relies on bytes having
    /// been sized by WriteNode.
    /// </summary>
    internal int WriteTree(DocumentNode array, byte[] bytes, int offset)
    {
        switch (array.Kind())
        {
            case OperandKind2.Reference:
                Array.Copy(array.Payload(), 0, bytes, offset, array.Payload().Length);
                offset += array.Payload().Length;
                return offset;
            case OperandKind2.SpecialReference:
                if (array.Children() != null && array.Children().Count > 0)
                {
                    string text = array.Name();
                    // For a name match, four-byte tokens follow the first three children, and
                    // later jumps are patched in. With children of 3 and 5 bytes from offset 0,
                    // the first token sits at 3 to 6, jumpOffset becomes 7, and the second token
                    // sits at 12 to 15. The slot at bytes 5 and 6 then receives 9.
                    if (text != null && text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0))
                    {
                        int jumpOffset = 0;
                        for (int i = 0; i < array.Children().Count; i++)
                        {
                            DocumentNode child = (DocumentNode)array.Children()[i];
                            offset = this.WriteTree(child, bytes, offset);
                            switch (i)
                            {
                                case 0:
                                    bytes[offset] = 25;
                                    bytes[offset + 1] = 2;
                                    offset += 4;
                                    // The two bytes before jumpOffset are the reserved slot that a
                                    // later case fills with a distance.
                                    jumpOffset = offset;
                                    break;
                                case 1:
                                    bytes[offset] = 25;
                                    bytes[offset + 1] = 8;
                                    if (array.Children().Count <= 2)
                                    {
                                        bytes[offset + 2] = 3;
                                        bytes[offset + 3] = 0;
                                        offset += 4;
                                        // Patches the first token's slot with the distance from
                                        // just after it to just after this token.
                                        Array.Copy(BitConverter.GetBytes((ushort)(offset - jumpOffset)), 0, bytes, jumpOffset - 2, 2);
                                    }
                                    else
                                    {
                                        offset += 4;
                                        Array.Copy(BitConverter.GetBytes((ushort)(offset - jumpOffset)), 0, bytes, jumpOffset - 2, 2);
                                        // The slot in this second token stays open until the third
                                        // child is written.
                                        jumpOffset = offset;
                                    }
                                    break;
                                case 2:
                                    bytes[offset] = 25;
                                    bytes[offset + 1] = 8;
                                    bytes[offset + 2] = 3;
                                    bytes[offset + 3] = 0;
                                    offset += 4;
                                    // Adds 3 to the distance. A third child of 2 bytes at offset
                                    // 16 yields 22 - 16 + 3 = 9 in bytes 14 and 15.
                                    Array.Copy(BitConverter.GetBytes((ushort)(offset - jumpOffset + 3)), 0, bytes, jumpOffset - 2, 2);
                                    break;
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < array.Children().Count; i++)
                        {
                            DocumentNode child = (DocumentNode)array.Children()[i];
                            offset = this.WriteTree(child, bytes, offset);
                        }
                    }
                }
                Array.Copy(array.Payload(), 0, bytes, offset, array.Payload().Length);
                offset += array.Payload().Length;
                return offset;
            case OperandKind2.FieldReference:
                Array.Copy(array.Payload(), 0, bytes, offset, array.Payload().Length);
                offset += array.Payload().Length;
                if (array.Children() != null && array.Children().Count > 0)
                {
                    for (int i = 0; i < array.Children().Count; i++)
                    {
                        DocumentNode child = (DocumentNode)array.Children()[i];
                        offset = this.WriteTree(child, bytes, offset);
                    }
                }
                // The closing token is 66, or 98 when the payload starts with 99. It is followed
                // by the child count plus one, then 255, and its fourth byte is left as found.
                if (array.Payload()[0] != 99)
                {
                    bytes[offset] = 66;
                }
                else
                {
                    bytes[offset] = 98;
                }
                if (array.Children() != null)
                {
                    // The byte cast wraps, so 255 children store 0.
                    bytes[offset + 1] = (byte)(array.Children().Count + 1);
                }
                else
                {
                    bytes[offset + 1] = 1;
                }
                bytes[offset + 2] = 255;
                offset += 4;
                return offset;
            case OperandKind2.ExpressionList:
                if (array.Children() != null && array.Children().Count > 0)
                {
                    for (int i = 0; i < array.Children().Count; i++)
                    {
                        DocumentNode child = (DocumentNode)array.Children()[i];
                        offset = this.WriteTree(child, bytes, offset);
                        // Three children give c0, c1, 16, c2, 16, then the closing 21.
                        if (i != 0)
                        {
                            bytes[offset++] = 16;
                        }
                    }
                }
                // The node's own payload is not copied in this branch.
                bytes[offset++] = 21;
                return offset;
            default:
                // Other kinds are written in postfix order: children first, then the node's
                // payload.
                if (array.Children() != null && array.Children().Count > 0)
                {
                    for (int i = 0; i < array.Children().Count; i++)
                    {
                        DocumentNode child = (DocumentNode)array.Children()[i];
                        offset = this.WriteTree(child, bytes, offset);
                    }
                }
                Array.Copy(array.Payload(), 0, bytes, offset, array.Payload().Length);
                offset += array.Payload().Length;
                return offset;
        }
    }
}
