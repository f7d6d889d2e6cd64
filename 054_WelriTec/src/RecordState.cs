/*
 * Wraps a BinarySerializer as a record payload. Writing stores its entry count through fqm().tiz
 * before the body, and reading calls rec.qcb() and then hands that stored value to ReadRecords.
 * Describe lists each entry's fields.
 */
using System.Text;
using System.IO;
internal partial class RecordState : SerializableRecord
{
    internal RecordState()
        : this(false)
    {
    }
    internal BinarySerializer Record
    {
        get
        {
            return rec;
        }
    }
    protected override void ReadPayload(BinaryReader reader)
    {
        rec.qcb();
        rec.ReadRecords(reader, fqm().tiz());
    }
    protected override void WritePayload(BinaryWriter writer)
    {
        // This must come before the body so that reading can recover the count.
        fqm().tiz(rec.qbx());
        rec.WriteRecordBody(writer);
    }
    public override string Describe()
    {
        StringBuilder _string_builder_1 = new StringBuilder();
        _string_builder_1.Append(base.Describe());
        _string_builder_1.Append("");
        int i = 0;
        for (int n = rec.qbx(); i < n; ++i)
        {
            // Entries must be Record2, or the cast throws.
            Record2 _rec_1 = (Record2)rec.qby(rec.qcb(i));
            _string_builder_1.AppendFormat("index: {0}\tneg: {1}\toffset: {2}", _rec_1.Code(), _rec_1.Priority(), (_rec_1.IsEnabled()) ? "true" : "false");
            // Only three codes append an extra field, which is Priority recast to a slot type.
            switch (_rec_1.Code())
            {
                case 0x1ff:
                    _string_builder_1.AppendFormat("style index: {0}", (TextSlot)_rec_1.Priority());
                    break;
                case 0x33f:
                    _string_builder_1.AppendFormat("SPID: {0}", (ValueSlot)_rec_1.Priority());
                    break;
                case 0x3bf:
                    // The uint cast treats Priority as unsigned first.
                    _string_builder_1.AppendFormat("TXBX seq num: {0}", (UnsignedSlot)(uint)_rec_1.Priority());
                    break;
            }
            _string_builder_1.Append("");
        }
        return _string_builder_1.ToString();
    }
}
