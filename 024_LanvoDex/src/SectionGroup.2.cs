/*
 * Groups six SectionItem records behind accessor pairs and serializes them after a 16-bit marker.
 * The constructor creates all six items, so ReadFields and WriteFields call Read and Write on each
 * without null checks. Setting an item to null through its setter makes those calls throw. Reading
 * requires the marker to be 24, then reads the items in the same first-to-sixth order that writing
 * emits them.
 */
using System;
using System.IO;
internal partial class SectionGroup : RecordBase
{
    [System.Runtime.CompilerServices.SpecialName]
    internal SectionItem First()
    {
        return first;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void First(SectionItem A_0)
    {
        first = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SectionItem Second()
    {
        return second;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Second(SectionItem A_0)
    {
        second = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SectionItem Third()
    {
        return third;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Third(SectionItem A_0)
    {
        third = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SectionItem Fourth()
    {
        return fourth;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Fourth(SectionItem A_0)
    {
        fourth = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SectionItem Fifth()
    {
        return fifth;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Fifth(SectionItem A_0)
    {
        fifth = A_0;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal SectionItem Sixth()
    {
        return sixth;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Sixth(SectionItem A_0)
    {
        sixth = A_0;
    }
    protected override void ReadFields(BinaryReader A_0)
    {
        // num is used only as the second argument to DecryptString when the error message is
        // built.
        int num = 13;
        // A marker other than 24 means the stream is not at a group laid out as WriteFields writes
        // one. Reading stops with an exception before any item is touched.
        if (BinaryHelper.ReadInt16(A_0) != 24)
        {
            throw new Exception(LanvoDex.Actions.PdfNamedAction.DecryptString("-\u0016R@LC\\Y_+\u001a", num));
        }
        First().Read(A_0);
        Second().Read(A_0);
        Third().Read(A_0);
        Fourth().Read(A_0);
        Fifth().Read(A_0);
        Sixth().Read(A_0);
    }
    protected override void WriteFields(BinaryWriter A_0)
    {
        // Writes the same 24 marker that ReadFields requires, followed by the six items in
        // matching order.
        BinaryHelper.WriteInt16(A_0, 24);
        First().Write(A_0);
        Second().Write(A_0);
        Third().Write(A_0);
        Fourth().Write(A_0);
        Fifth().Write(A_0);
        Sixth().Write(A_0);
    }
    public SectionGroup()
    {
        // The items are created here in advance, and ReadFields fills these instances in place
        // instead of replacing them.
        first = new SectionItem();
        second = new SectionItem();
        third = new SectionItem();
        fourth = new SectionItem();
        fifth = new SectionItem();
        sixth = new SectionItem();
    }
}
