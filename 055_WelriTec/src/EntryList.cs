/*
 * Keeps the column specs of a section in step with a sprm collection, where 0x500B holds the
 * column count minus one and 0x3005 says whether columns are even. AddPair and AddEntry add
 * columns; AddPair also appends 0xF203 width and 0xF204 spacing entries. LoadLayout rebuilds the
 * specs from the stored properties.
 */
using System;
using System.Collections.Generic;

[CLSCompliant(false)]
internal class EntryList : List<object>
{
    //默认栏间距为720缇
    const int defaultMargin = 720;
    //节属性集合
    SprmCollection fareast;
    //构造函数，传入节属性集合
    internal EntryList(SprmCollection fareast)
    {
        this.fareast = fareast;
    }
    //添加一栏，并写入宽度和间距属性
    internal ColumnSpec AddPair()
    {
        // Count is written before the add, so the stored value is the new column's index, i.e. the
        // count minus one; LoadLayout adds one back.
        this.fareast.SetUInt16(0x500B, (ushort)Count);
        var width = new SprmEntry(0xF203);
        var spacing = new SprmEntry(0xF204);
        // Each operand has three bytes: byte 0 holds the column index, and bytes 1 and 2 hold the
        // ushort value that LoadLayout reads at offset 1.
        width.SetOperand(new byte[3]);
        spacing.SetOperand(new byte[3]);

        width.GetOperand()[0] = (byte)Count;
        spacing.GetOperand()[0] = (byte)Count;

        fareast.Append(width);
        fareast.Append(spacing);
        var result = new ColumnSpec(width, spacing);
        this.Add(result);
        return result;
    }
    //添加一栏
    internal ColumnSpec AddEntry()
    {
        this.fareast.SetUInt16(0x500B, (ushort)Count);
        var result = new ColumnSpec();
        Add(result);
        return result;
    }
    //按索引检索栏
    internal new ColumnSpec this[int index]
    {
        get
        {
            return (ColumnSpec)base[index];
        }
    }
    //各栏是否等宽
    internal bool EvenlySpaced
    {
        get
        {
            // A missing 0x3005 entry reads as 1, so columns count as even unless the value is
            // explicitly 0.
            return fareast.GetByte(0x3005, (byte)1) == 1;
        }
        set
        {
            this.fareast.SetValue(0x3005, value ? 1 : 0);
        }
    }
    //根据节属性生成各栏的宽度和间距
    internal void LoadLayout()
    {
        var count = this.fareast.GetUInt16(0x500B, (ushort)0) + 1;
        for (var i = 0; i < count; i++)
        {
            Add(new ColumnSpec());
        }
        if (EvenlySpaced)
        {
            var pageWidth = this.fareast.GetUInt16(0xB01F, (ushort)0);
            var leftMargin = this.fareast.GetUInt16(0xB021, (ushort)0);
            var rightMargin = this.fareast.GetUInt16(0xB022, (ushort)0);
            var num = pageWidth - leftMargin - rightMargin;
            var spacing = this.fareast.GetUInt16(0x900C, (ushort)defaultMargin);
            // Example: a usable width of 9000 with 2 columns and a spacing of 720 gives (9000 -
            // 720) / 2 = 4140 per column; integer division drops any remainder.
            var width = (num - (count - 1) * spacing) / count;
            for (var i = 0; i < count; i++)
            {
                this[i].SetWidth((ushort)width);
                this[i].SetSpacing(spacing);
            }
            return;
        }
        // Widths and spacings are matched to columns in the order their entries appear, not by the
        // index byte in each operand.
        var widths = new List<ushort>();
        var spacings = new List<ushort>();
        for (var i = 0; i < this.fareast.GetCount(); i++)
        {
            var code = this.fareast.GetEntry(i).GetCode();
            if (code == 0xF203)
            {
                widths.Add(BitConverter.ToUInt16(this.fareast.GetEntry(i).GetOperand(), 1));
            }
            else if (code == 0xF204)
            {
                spacings.Add(BitConverter.ToUInt16(this.fareast.GetEntry(i).GetOperand(), 1));
            }
        }
        for (var i = 0; i < Count; i++)
        {
            // A column with no matching width entry keeps its default ColumnSpec.
            if (widths.Count <= i)
            {
                continue;
            }
            this[i].SetWidth(widths[i]);
            // The last column gets no spacing, since spacing lies between columns.
            if (i + 1 < Count && i < spacings.Count)
            {
                this[i].SetSpacing(spacings[i]);
            }
        }
    }
}
