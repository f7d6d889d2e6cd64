/*
 * Applies an array of child elements to a render node through the visitor pattern. On a shape
 * path, each element visits the path directly. On an image, each element visits an exporter built
 * from the image data, and the exporter's PNG output then replaces that data.
 */
using System;

internal class ChildElementVisitor : NodeVisitor
{
    private readonly ChildElement[] elements;

    private ChildElementVisitor(ChildElement[] A_0)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException();
        }
        elements = A_0;
    }

    internal static void Wrap(RenderNode A_0, ChildElement[] A_1)
    {
        ChildElementVisitor visitor;
        // A null or empty array returns without visiting, so the node's Accept is never called for
        // it.
        if (A_1 != null)
        {
            if (A_1.Length != 0)
            {
                visitor = new ChildElementVisitor(A_1);
                A_0.Accept(visitor);
            }
        }
    }

    public override void Enter(ShapePath A_0)
    {
        for (int i = 0; i < elements.Length; i++)
        {
            elements[i].Visit(A_0);
        }
    }

    public override void Enter(ImageElement A_0)
    {
        ImageExporter exporter;
        using (exporter = new ImageExporter(A_0.Data()))
        {
            for (int i = 0; i < elements.Length; i++)
            {
                elements[i].Visit(exporter);
            }
            // The image is committed before the PNG is read, and both happen inside the using
            // block, so the exporter is still live when it is read.
            exporter.CommitImage();
            A_0.Data(exporter.ToPng());
        }
    }
}
