/*
 * RecordItem view over PartCollection bound to a SheetStream; IndexOf returns whatever AddPart
 * returns, and item access goes through nr.
 */
using System.Reflection;

[DefaultMember("Item")]
internal class RecordList3 : PartCollection
{
    public RecordList3(SheetStream A_0) : base(A_0){}
    public int IndexOf(RecordItem A_0) {return AddPart(A_0);}
    public void Insert(int A_0, RecordItem A_1) {InsertPart(A_0, A_1);}
    public RecordItem GetItem(int A_0) {return nr(A_0) as RecordItem;}
    public void SetItem(int A_0, RecordItem A_1) {nr(A_0, A_1);}
}
