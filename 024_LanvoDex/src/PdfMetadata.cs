/*
 * Holds a modulo operator for an operand stack and two BinaryRecord types that read and write
 * fixed layouts, each Write mirroring its Read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using LanvoDex.Actions;

internal class ModuloOperation : OperatorBase, IOperator
{
    /// <summary>
    /// The top of the stack is the divisor: with 7 pushed and then 3, 7 % 3 = 1 is pushed. The
    /// result takes the dividend's sign, and a zero divisor gives NaN.
    /// </summary>
    public override void Evaluate(Stack<object> st)
    {
        double a = GetDouble(st.Pop());
        double b = GetDouble(st.Pop());
        st.Push(b % a);
    }
}

internal class StringTable : BinaryRecord
{
    private string[] names;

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

    /// <summary>
    /// The header must be 65535, 18, 0, or an exception is thrown. Then each of 18 entries holds a
    /// character count followed by twice that many UTF-16 bytes; a zero count leaves the slot
    /// unchanged.
    /// </summary>
    protected override void Read(BinaryReader reader)
    {
        if (BinaryHelper.hpu(reader) != 65535
            || BinaryHelper.hpu(reader) != 18
            || BinaryHelper.hpu(reader) != 0)
        {
            throw new Exception(PdfNamedAction.b("", 13));
        }
        for (int i = 0; i < 18; i++)
        {
            int length = BinaryHelper.hpu(reader);
            if (length != 0)
            {
                byte[] bytes = reader.ReadBytes(length * 2);
                names[i] = Encoding.Unicode.GetString(bytes);
            }
        }
    }

    protected override void Write(BinaryWriter writer)
    {
        BinaryHelper.hps(writer, 65535);
        BinaryHelper.hps(writer, 18);
        BinaryHelper.hps(writer, 0);
        // Entries 6 and 7 are overwritten with a fixed string on every write. names must hold at
        // least 18 slots, or indexing fails.
        names[6] = PdfNamedAction.b("", 14);
        names[7] = PdfNamedAction.b("", 14);
        for (int i = 0; i < 18; i++)
        {
            if (names[i] == null)
            {
                BinaryHelper.hps(writer, 0);
            }
            else
            {
                BinaryHelper.hps(writer, names[i].Length);
                writer.Write(Encoding.Unicode.GetBytes(names[i]));
            }
        }
    }

    public StringTable()
    {
        names = new string[18];
    }
}

internal class ValueRecord : BinaryRecord
{
    private short tag;
    private short count;
    private spr5394 values;

    internal short Tag
    {
        get
        {
            return tag;
        }
        set
        {
            tag = value;
        }
    }

    internal short Count
    {
        get
        {
            return count;
        }
        set
        {
            count = value;
        }
    }

    protected override void Read(BinaryReader reader)
    {
        Tag = BinaryHelper.hps(reader);
        if (Tag == 0)
        {
            Count = BinaryHelper.hps(reader);
        }
        // Tag 3 asks for 2*3-1 = 5 values; Tag 0 means a Count follows and 2*Count values are
        // read.
        values.aifg(Tag != 0 ? 2 * Tag - 1 : 2 * Count);
        values.__n5feceb66ffc86f38d952786c(reader);
    }

    protected override void Write(BinaryWriter writer)
    {
        // Tag is recomputed from the value count with integer division, so 5 values give 5/2+1 =
        // 3; Count is never written.
        Tag = (short)(values.aifi() / 2 + 1);
        BinaryHelper.hps(writer, Tag);
        values.__n353767b239099863e13ca954(writer);
    }

    public ValueRecord()
    {
        values = new spr5394();
    }
}
