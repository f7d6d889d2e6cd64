// The field half of 024 ItemRecord (ItemRecord.2.cs; its other half is held nowhere): the tag its Tag property reads and writes, and the
// item and child lists Items and Children return (the constructor creates both lists).
#if LANVODEX_024_ITEMRECORD_GROUP // 024 ItemRecord.2.cs is out with IItemSource (closed group, LanvoDex.Graphics.props)
using System.Collections;

internal partial class ItemRecord
{
    private short epp;
    private ArrayList epq;
    private ArrayList epr;
}
#endif
