/// <summary>
/// A shape option that carries one 32-bit value beside the id and flag passed to the base class;
/// ᜀ() builds a new instance from ᜂ(), ᜃ() and that value.
/// </summary>
internal class SimpleShapeOption : sprᝡ
{
    private uint value;

    internal uint GetValue()
    {
        return value;
    }

    internal void SetValue(uint newValue)
    {
        value = newValue;
    }

    internal SimpleShapeOption(int id, bool flag, uint optionValue) :
        base(id, flag)
    {
        value = optionValue;
    }

    internal override void ᜀ(System.IO.Stream stream)
    {
        int id = ᜂ();
        // When ᜃ() is true, bit 16384 (0x4000) is set over the id, so 0x0104 becomes 0x4104.
        int flags = ᜃ() ? 16384 : 0;
        int header = id | flags;
        l.ᜀ(stream, (short)header);
        l.ᜀ(stream, value);
    }

    internal override sprᝡ ᜀ()
    {
        SimpleShapeOption copy = new SimpleShapeOption(ᜂ(), ᜃ(), GetValue());
        return copy;
    }
}
