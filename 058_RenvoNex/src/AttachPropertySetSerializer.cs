/*
 * Declares a PropertySet named AttachPropertySet with a fixed set identifier; its Parse stores
 * nothing and only moves the caller's read position on.
 */
using System.Runtime.CompilerServices;

internal class AttachPropertySetSerializer : PropertySet
{
    public override void Parse(IActionContext context, byte[] data, ref int position)
    {
        while (true)
        {
            int num = data.Length;
            // Hands PropertySet.Advance a step of 7 and the buffer length as its bound; no bytes
            // are kept.
            PropertySet.Advance(ref position, 7, num);
            return;
        }
    }

    public override IPropertyValue CreateNew()
    {
        while (true)
        {
            return new AttachPropertySetSerializer();
        }
    }

    [SpecialName]
    public override string PropertyName()
    {
        while (true)
        {
            while (true)
            {
                return "AttachPropertySet";
            }
        }
    }

    [SpecialName]
    public override long GetSetIdentifier()
    {
        while (true)
        {
            while (true)
            {
                return 9223372036854774803L;
            }
        }
    }

    public AttachPropertySetSerializer()
    {
    }
}
