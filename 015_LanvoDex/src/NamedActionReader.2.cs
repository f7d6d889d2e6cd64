/// <summary>
/// Reads shape and annotation targets from an XML reader. Each Parse method checks the current
/// element's local name and returns null on a mismatch. On a match it stores the reader in nkj and
/// fills a new object from the element's attributes and child elements. Every Read helper reads
/// from nkj, so a Parse call must set it before they run, and child elements that match no name go
/// to nkn.
/// </summary>
internal class NamedActionReader : ActionBase2, ColorWriter
{
    public NamedActionReader(IElementSource source) : base(source)
    {
    }
    public TransformableShape ParseShape(XmlElementReader reader)
    {
        if (reader.LocalName != LanvoDex.Actions.PdfNamedAction.b("", 6))
        {
            return null;
        }
        // The helpers read through nkj rather than taking a parameter, so nkj must be assigned
        // before ReadShape runs.
        nkj = reader;
        TransformableShape shape = new TransformableShape();
        // ReadCommonAttributes, ReadLocation and ReadSize accept AnnotationActionTarget, so one
        // set of helpers serves both kinds of object.
        ReadShape(shape);
        return shape;
    }
    public AnnotationActionTarget ParseAnnotation(XmlElementReader reader)
    {
        if (reader.LocalName != LanvoDex.Actions.PdfNamedAction.b("", 9))
        {
            return null;
        }
        nkj = reader;
        AnnotationActionTarget target = new AnnotationActionTarget();
        ReadAnnotation(target);
        return target;
    }
    private void ReadShape(TransformableShape shape)
    {
        ReadCommonAttributes(shape);
        // Loops while MoveToNamedElement finds another child and picks a branch by the child's
        // local name.
        while (nkj.MoveToNamedElement(LanvoDex.Actions.PdfNamedAction.b("", 8)))
        {
            string name = nkj.LocalName();
            if (name == LanvoDex.Actions.PdfNamedAction.b("", 8))
            {
                ReadLocation(shape);
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.b("", 8))
            {
                ReadSize(shape);
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.b("", 8))
            {
                // A missing attribute defaults to 0.
                shape.Width(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 8), 0d));
                shape.Height(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 8), 0d));
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.b("", 8))
            {
                shape.OffsetX(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 8), 0d));
                shape.OffsetY(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 8), 0d));
            }
            else
            {
                nkn();
            }
        }
    }
    private void ReadAnnotation(AnnotationActionTarget target)
    {
        // The element's own name is captured before any child is read and is passed to
        // MoveToNamedElement on every pass of the loop.
        string elementName = nkj.LocalName();
        ReadCommonAttributes(target);
        while (nkj.MoveToNamedElement(elementName))
        {
            string childName = nkj.LocalName();
            if (childName == LanvoDex.Actions.PdfNamedAction.b("", 0))
            {
                ReadLocation(target);
            }
            else if (childName == LanvoDex.Actions.PdfNamedAction.b("", 0))
            {
                ReadSize(target);
            }
            else
            {
                nkn();
            }
        }
    }
    private void ReadCommonAttributes(AnnotationActionTarget target)
    {
        // Missing flags default to false, and a missing angle defaults to 0 before
        // AngleSource.ajxa converts it.
        target.aioe(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 4), false));
        target.aiog(nkj.GetAttributeBool(LanvoDex.Actions.PdfNamedAction.b("", 4), false));
        target.aiog(AngleSource.ajxa(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 4), 0d)));
    }
    private void ReadSize(AnnotationActionTarget target)
    {
        // Both values default to 0 when the attribute is absent.
        target.aion(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 7), 0d));
        target.aiop(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 7), 0d));
    }
    private void ReadLocation(AnnotationActionTarget target)
    {
        target.aioj(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 0), 0d));
        target.aiol(nkj.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 0), 0d));
    }
}
