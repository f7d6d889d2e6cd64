/*
 * ContentWriter takes operator names through WriteText and looks each one up in a shared
 * name-to-index table, which is built on the first call. It then dispatches to a handler that pops
 * numeric operands from base.Transform() and stores them, converted, in the ContentData target.
 * The last operand is popped first, so multi-operand handlers undo that order to keep push order.
 * When rewriting is enabled, six record handlers also shift their value by one field of the
 * Offsets context. They append the encoded result and its operator bytes to an in-memory stream
 * and set the open flag. IBufferHolder exposes that stream, the item list and the flag.
 */
using System;
using System.Collections.Generic;

internal class ContentWriter : ForwardingNode, IBufferHolder
{
    /// <summary>
    /// Receives the encoded bytes appended by the record handlers when rewriting is enabled; it is
    /// never reset here, so output from successive operators accumulates.
    /// </summary>
    private System.IO.MemoryStream stream;
    /// <summary>
    /// Created empty in the constructor and only handed out through IBufferHolder.GetItemList;
    /// nothing in this class adds to it.
    /// </summary>
    private System.Collections.ArrayList items;

    /// <summary>
    /// Becomes true once any record handler has written to the stream; nothing in this class sets
    /// it back to false.
    /// </summary>
    private bool open;
    /// <summary>
    /// Fixed at construction; when false, record handlers only fill the ContentData fields and
    /// leave the stream untouched.
    /// </summary>
    private bool rewriteOffsets;
    /// <summary>
    /// Null until SetContext is called, and the record handlers dereference it when rewriting is
    /// on, so it must be set before such operators arrive.
    /// </summary>
    private Offsets context;

    /// <summary>
    /// Every handler writes its decoded operands into this object, overwriting any earlier value
    /// for the same field.
    /// </summary>
    private ContentData data;
    /// <summary>
    /// The reader goes to the base class, which supplies the operand source that handlers pop
    /// through base.Transform().
    /// </summary>
    public ContentWriter(PdfExtendedReader reader, ContentData target, bool rewrite)
        : base(reader)
    {
        data = target;

        stream = new System.IO.MemoryStream();
        items = new System.Collections.ArrayList();
        rewriteOffsets = rewrite;
    }

    /// <summary>
    /// Null names and names missing from the table are ignored silently, leaving their operands
    /// unpopped.
    /// </summary>
    public override void WriteText(string A_0)
    {
        int index;

        if (A_0 == null)
        {
            return;
        }

        // Built lazily on the first call and stored in a static field, so every ContentWriter
        // instance shares it. Each key is produced by a DecryptString call and mapped to an index
        // from 0 to 33.
        if (LookupTables.StringCodeTable12 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(34);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 0);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 1);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 2);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 3);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 4);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 5);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 6);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 7);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 8);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 9);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 10);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 11);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 12);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 13);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 14);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 15);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 16);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 17);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 18);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 19);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 20);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 21);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 22);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 23);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 24);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 25);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 26);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 27);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 28);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 29);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 30);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 31);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 32);
            table.Add(LanvoDex.Actions.PdfNamedAction.DecryptString("", 19), 33);
            LookupTables.StringCodeTable12 = table;
        }

        if (!LookupTables.StringCodeTable12.TryGetValue(A_0, out index))
        {
            return;
        }

        // Each index selects exactly one handler; the index-to-handler pairing must match the
        // order in which the table entries above are added.
        switch (index)
        {
            case 0:
                SetUIntValue1();
                break;
            case 1:
                SetUIntValue2();
                break;
            case 2:
                SetUIntValue3();
                break;
            case 3:
                SetUIntValue4();
                break;
            case 4:
                SetUIntValue5();
                break;
            case 5:
                Layer();
                break;
            case 6:
                SetLongValue1();
                break;
            case 7:
                SetDoubleArray();
                break;
            case 8:
                WriteLongRecordA();
                break;
            case 9:
                WriteLongRecordB();
                break;
            case 10:
                WriteLongRecordC();
                break;
            case 11:
                WriteTwoValues();
                break;
            case 12:
                Clip();
                break;
            case 13:
                SetBoolValue();
                break;
            case 14:
                SetLongValue2();
                break;
            case 15:
                Mode();
                break;
            case 16:
                Transform();
                break;
            case 17:
                SetIntValue1();
                break;
            case 18:
                SetIntValue2();
                break;
            case 19:
                SetMatrix();
                break;
            case 20:
                SetLongValue5();
                break;
            case 21:
                GetItemList();
                break;
            case 22:
                SetUIntValue8();
                break;
            case 23:
                SetUIntValue9();
                break;
            case 24:
                NoOp();
                break;
            case 25:
                SetColor();
                break;
            case 26:
                SetLongValue6();
                break;
            case 27:
                SetLongValue7();
                break;
            case 28:
                SetLongValue8();
                break;
            case 29:
                SetLongValue9();
                break;
            case 30:
                SetLongValue10();
                break;
            case 31:
                WriteRecordWithTrailer();
                break;
            case 32:
                WriteRecordAlternate();
                break;
            case 33:
                SetUIntValue10();
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// The cast truncates toward zero; in unchecked code, a value outside the uint range gives an
    /// unspecified result. The same holds for every single-operand setter below.
    /// </summary>
    public void SetUIntValue1()
    {
        double op0 = base.Transform().PopNumber();
        data.UIntValue1 = (uint)op0;
    }

    public void SetUIntValue2()
    {
        double op0 = base.Transform().PopNumber();
        data.UIntValue2 = (uint)op0;
    }

    public void SetUIntValue3()
    {
        double op0 = base.Transform().PopNumber();
        data.UIntValue3 = (uint)op0;
    }

    public void SetUIntValue4()
    {
        double op0 = base.Transform().PopNumber();
        data.UIntValue4 = (uint)op0;
    }

    public void SetUIntValue5()
    {
        double op0 = base.Transform().PopNumber();
        data.UIntValue5 = (uint)op0;
    }

    /// <summary>
    /// Four operands are popped in reverse, so the rectangle gets them in push order: operands 0 0
    /// 612 792 give op3=0, op2=0, op1=612, op0=792 and PdfRectangle(0, 0, 612, 792).
    /// </summary>
    public new void Layer()
    {
        double op0 = base.Transform().PopNumber();
        double op1 = base.Transform().PopNumber();
        double op2 = base.Transform().PopNumber();
        double op3 = base.Transform().PopNumber();
        data.Bounds = new PdfRectangle(op3, op2, op1, op0);
    }

    public void SetLongValue1()
    {
        double op0 = base.Transform().PopNumber();
        data.LongValue1 = (long)op0;
    }

    /// <summary>
    /// Count() is read once to size the array, so every remaining operand is consumed. Filling from
    /// the last slot backward keeps push order, and no operands give an empty array.
    /// </summary>
    public void SetDoubleArray()
    {
        data.Values = new double[base.Transform().Count()];
        for (int i = data.Values.Length - 1; i >= 0; i--)
        {
            data.Values[i] = base.Transform().PopNumber();
        }
    }

    /// <summary>
    /// The unshifted value goes into ContentData. With rewriting on, the value truncated to int
    /// plus the context's Delta is encoded, then operator byte 15 is appended. For example, 1000
    /// with Delta 50 writes the encoding of 1050 followed by 15.
    /// </summary>
    public void WriteLongRecordA()
    {
        double value;
        byte[] b;

        value = base.Transform().PopNumber();
        data.LongRecordA = (long)value;

        if (!rewriteOffsets) return;
        b = PdfNumber.Encode((int)value + GetContext().Delta);
        IsOpen().Write(b, 0, b.Length);
        IsOpen().WriteByte((byte)15);
        SetOpen(true);
    }

    /// <summary>
    /// Same pattern as WriteLongRecordA, but the shift comes from Gamma and the trailing operator
    /// byte is 16.
    /// </summary>
    public void WriteLongRecordB()
    {
        double value; byte[] b;

        value = base.Transform().PopNumber();
        data.LongRecordB = (long)value;

        if (!rewriteOffsets) return;
        b = PdfNumber.Encode((int)value + GetContext().Gamma);
        IsOpen().Write(b, 0, b.Length);
        IsOpen().WriteByte((byte)16);
        SetOpen(true);
    }

    /// <summary>
    /// Same pattern again, with the shift taken from Zeta and the operator byte 18.
    /// </summary>
    public void WriteLongRecordC()
    {
        double value; byte[] b;

        value = base.Transform().PopNumber();
        data.LongRecordC = (long)value;

        if (!rewriteOffsets) return;
        b = PdfNumber.Encode((int)value + GetContext().Zeta);
        IsOpen().Write(b, 0, b.Length);

        IsOpen().WriteByte((byte)18);
        SetOpen(true);
    }

    /// <summary>
    /// Takes two operands: the first popped, which is the last pushed, is the offset and the one
    /// beneath it is the size. Only the offset is shifted by Theta and written, followed by byte
    /// 18; the size reaches ContentData only.
    /// </summary>
    public void WriteTwoValues()
    {
        double value; double value2; byte[] b;

        value = base.Transform().PopNumber();
        value2 = base.Transform().PopNumber();
        data.RecordSize = (long)value2;
        data.RecordOffset = (uint)value;

        if (!rewriteOffsets) return;
        b = PdfNumber.Encode((int)value + GetContext().Theta);
        IsOpen().Write(b, 0, b.Length);

        IsOpen().WriteByte((byte)18);
        SetOpen(true);
    }

    public new void Clip()
    {
        double op0 = base.Transform().PopNumber();
        data.UIntValue6 = (uint)op0;
    }

    /// <summary>
    /// Convert.ToBoolean on a double gives true for any nonzero value, including fractions and NaN.
    /// </summary>
    public void SetBoolValue()
    {
        double op0 = base.Transform().PopNumber();
        data.BoolValue = Convert.ToBoolean(op0);
    }

    public void SetLongValue2()
    {
        double op0 = base.Transform().PopNumber();
        data.LongValue2 = (long)op0;
    }

    public new void Mode()
    {
        double op0 = base.Transform().PopNumber();
        data.LongValue3 = (long)op0;
    }

    public new void Transform()
    {
        double op0 = base.Transform().PopNumber();
        data.LongValue4 = (long)op0;
    }

    public void SetIntValue1()
    {
        double op0 = base.Transform().PopNumber();
        data.IntValue1 = (int)op0;
    }

    public void SetIntValue2()
    {
        double op0 = base.Transform().PopNumber();
        data.IntValue2 = (int)op0;
    }

    /// <summary>
    /// Six operands are popped and stored in push order, so the first pushed operand becomes
    /// element 0 of the matrix array.
    /// </summary>
    public void SetMatrix()
    {
        double op0 = base.Transform().PopNumber();
        double op1 = base.Transform().PopNumber();
        double op2 = base.Transform().PopNumber();
        double op3 = base.Transform().PopNumber();
        double op4 = base.Transform().PopNumber();
        double op5 = base.Transform().PopNumber();
        data.Matrix = new TransformMatrix2(new double[6] { op5, op4, op3, op2, op1, op0 });
    }

    public void SetLongValue5()
    {
        double op0 = base.Transform().PopNumber();
        data.LongValue5 = (long)op0;
    }

    public new void GetItemList()
    {
        double op0 = base.Transform().PopNumber();
        data.UIntValue6 = (uint)op0;
    }

    public void SetUIntValue8()
    {
        double op0 = base.Transform().PopNumber();
        data.UIntValue8 = (uint)op0;
    }

    public void SetUIntValue9()
    {
        double op0 = base.Transform().PopNumber();
        data.UIntValue9 = (uint)op0;
    }

    /// <summary>
    /// Index 24 maps here; it pops nothing, so any operands for that operator stay where they are.
    /// </summary>
    public void NoOp()
    {

    }

    /// <summary>
    /// Three operands in push order become red, green and blue; HasColor records that a color was
    /// given, since zero components are valid values.
    /// </summary>
    public void SetColor()
    {
        double op0 = base.Transform().PopNumber();
        double op1 = base.Transform().PopNumber();
        double op2 = base.Transform().PopNumber();

        data.Red = (uint)op2;
        data.Green = (uint)op1;
        data.Blue = (uint)op0;

        data.HasColor = true;
    }

    public void SetLongValue6()
    {
        double op0 = base.Transform().PopNumber();
        data.LongValue6 = (long)op0;
    }

    public void SetLongValue7()
    {
        double op0 = base.Transform().PopNumber();
        data.LongValue7 = (long)op0;
    }

    public void SetLongValue8()
    {
        double op0 = base.Transform().PopNumber();
        data.LongValue8 = (long)op0;
    }

    public void SetLongValue9()
    {
        double op0 = base.Transform().PopNumber();
        data.LongValue9 = (long)op0;
    }

    public void SetLongValue10()
    {
        double op0 = base.Transform().PopNumber();
        data.LongValue10 = (long)op0;
    }

    /// <summary>
    /// Shifts by Eta and appends the two-byte operator 12 36 after the encoded value.
    /// </summary>
    public void WriteRecordWithTrailer()
    {
        double value;
        byte[] b;

        value = base.Transform().PopNumber();
        data.RecordWithTrailer = (long)value;

        if (!rewriteOffsets) return;
        b = PdfNumber.Encode((int)value + GetContext().Eta);
        IsOpen().Write(b, 0, b.Length);
        IsOpen().WriteByte((byte)12);
        IsOpen().WriteByte((byte)36);
        SetOpen(true);
    }

    /// <summary>
    /// Shifts by Epsilon and appends the two-byte operator 12 37 after the encoded value.
    /// </summary>
    public void WriteRecordAlternate()
    {
        double value;
        byte[] b;

        value = base.Transform().PopNumber();
        data.RecordAlternate = (long)value;

        if (!rewriteOffsets) return;
        b = PdfNumber.Encode((int)value + GetContext().Epsilon);
        IsOpen().Write(b, 0, b.Length);
        IsOpen().WriteByte((byte)12);
        IsOpen().WriteByte((byte)37);
        SetOpen(true);
    }

    public void SetUIntValue10()
    {
        double op0 = base.Transform().PopNumber();
        data.UIntValue10 = (uint)op0;
    }

    /// <summary>
    /// Despite its name, this returns the output stream, and the record handlers write through it.
    /// The `new` modifier hides a base member of the same name.
    /// </summary>
    public new System.IO.MemoryStream IsOpen()
    {
        return stream;
    }

    System.IO.MemoryStream IBufferHolder.GetStream()
    {
        return this.IsOpen();
    }

    System.Collections.ArrayList IBufferHolder.GetItemList()
    {
        return items;
    }

    /// <summary>
    /// This explicit interface member reports the open flag, unlike the public IsOpen above, which
    /// returns the stream.
    /// </summary>
    bool IBufferHolder.IsOpen()
    {
        return open;
    }
    /// <summary>
    /// Called with true by each record handler after writing.
    /// </summary>
    public void SetOpen(bool value)
    {
        open = value;
    }

    /// <summary>
    /// Returns null until SetContext has been called.
    /// </summary>
    public Offsets GetContext()
    {
        return context;
    }
    /// <summary>
    /// Assign before feeding record operators with rewriting enabled; replacing it changes the
    /// shifts for later writes only.
    /// </summary>
    public void SetContext(Offsets value)
    {
        context = value;
    }
}
