/*
 * Typed wrapper over ItemStore for Element items: reads cast the stored object to Element, and
 * writes accept only Element.
 */
using WelriTec;
using System.Reflection;

[DefaultMember("Item")]
internal class ElementCollection : ItemStore
{
    internal ElementCollection()
    {
    }

    internal ElementCollection(int capacity) : base(capacity)
    {
    }

    internal ElementCollection(ItemStore items) : base(items)
    {
    }

    /// <summary>
    /// Sizes the store from the array length, then adds each element in argument order.
    /// </summary>
    internal ElementCollection(params Element[] elements) : base(elements.Length)
    {
        foreach (Element element in elements)
        {
            base.Add(element);
        }
    }

    public new Element ᜀ(int index)
    {
        return (Element) base.ᜀ(index);
    }

    public new void ᜀ(int index, Element value)
    {
        base.ᜀ(index, value);
    }
}
