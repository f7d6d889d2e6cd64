/// <summary>
/// Base for records whose content is one unsigned 16-bit field; subclasses map that raw number to
/// and from their own value through SetValue and GetValue.
/// </summary>
internal abstract class ValueOperand : BinaryRecord
{
    protected ValueOperand()
    {
    }

    protected override void ReadContent(System.IO.BinaryReader reader)
    {
        this.SetValue(BinaryHelper.ReadUInt16(reader));
    }

    protected override void WriteContent(System.IO.BinaryWriter writer)
    {
        BinaryHelper.WriteUInt16(writer, this.GetValue());
    }

    protected abstract int GetValue();
    protected abstract void SetValue(int value);
}
