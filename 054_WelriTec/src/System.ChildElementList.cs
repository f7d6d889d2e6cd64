/*
 * Drawing element that keeps a list of child elements; the list starts empty in both constructors,
 * and LoadFromXml only runs the base loading, so it adds nothing to Children.
 */
using System.Collections.Generic;
using System.Xml;
internal class ChildElementList : DrawingElement
{
    internal List<ElementBase> Children;

    internal ElementKind GetElementKind()
        {
            return ElementKind.ChildElementList;
        }

    internal ChildElementList()
        {
            Children = new List<ElementBase>();
        }

    internal ChildElementList(string tagName) : 
        base(tagName)
        {
            Children = new List<ElementBase>();
        }

    internal override void LoadFromXml(XmlNode node)
        {
            base.LoadFromXml(node);
        }
}
