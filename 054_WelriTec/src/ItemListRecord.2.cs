/*
 * Serializes the list held in rch and exposes it as Items. Reading calls rch.qag() and then loads
 * through qak with a header value; writing stores rch.qac() into the header before writing through
 * qak.
 */
using System.Text;
using System.IO;

internal partial class ItemListRecord : SerializableRecord
{
    internal ItemListRecord()
        : this(false)
    {
    }

    internal RecordCollection3 Items
    {
        get
        {
            return rch;
        }
    }

    protected override void ReadPayload(BinaryReader reader)
    {
        rch.qag();
        rch.qak(reader, GetHeader().the());
    }
    
    protected override void WritePayload(BinaryWriter writer)
    {
        // ReadPayload later hands this stored header value to qak, so it is set before the items
        // are written.
        this.GetHeader().the(rch.qac());
        this.rch.qak(writer);
    }

    public override string ToString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(base.ToString());
        stringBuilder.Append("");
        for (int i = 0; i < rch.qac(); i++)
        {
            TreeNode node = (TreeNode)rch.qad(rch.qag(i));
            stringBuilder.AppendFormat("", node.Level(), node.Rank(), node.IsReady() ? "" : "");
            int level = node.Level();
            // Level picks how Rank is shown: 511 as TextValue, 831 as IntegerValue, 959 as
            // UnsignedValue after a uint cast; other levels add nothing.
            switch (level)
            {
                case 511:
                    stringBuilder.AppendFormat("", (TextValue)node.Rank());
                    break;
                case 831:
                    stringBuilder.AppendFormat("", (IntegerValue)node.Rank());
                    break;
                case 959:
                    stringBuilder.AppendFormat("", (UnsignedValue)(uint)node.Rank());
                    break;
            }
            stringBuilder.Append("");
        }
        return stringBuilder.ToString();
    }
}
