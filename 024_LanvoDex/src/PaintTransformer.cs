/*
 * Walks page elements as a visitor and feeds them into a PackageBuilder that fills one Package.
 * ApplyState must run for each page before its elements, because it stores the page height that
 * later visits use to flip the y-axis when Visible is set; RestoreState ends the page and Finish
 * completes the builder. Each Begin call opens a canvas group that the matching End method closes.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class PaintTransformer: ElementVisitor, ParentElement
{
    /// <summary>
    /// Set only by the parameterless constructor and copied to the canvas at each page start.
    /// </summary>
    internal bool isRoot;
    private float pageHeight;
    private readonly Package package;
    private readonly PackageBuilder builder;
    private readonly RenderContext2 renderContext;

    internal bool isVisible;
    public bool Visible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

    public PaintTransformer(DocumentState2 state, ConversionOptions options)
    {
        package = new Package();
        builder = new PackageBuilder(package, options);
        builder.Add(state);
        renderContext = new RenderContext2(options.GetBounds(), false);
    }

    public PaintTransformer()
    {
        package = new Package();
        builder = new PackageBuilder(package, new ConversionOptions());
        renderContext = new RenderContext2(new DrawBounds(), false);
        isRoot = true;
    }

    private string title;

    public Package GraphicsState
    {
        get { return package; }
    }

    public string Title
    {
        get { return title; }
        set { title = value; }
    }

    /// <summary>
    /// Prefers the document's own sink, then a new one from the document source, and falls back to
    /// DefaultWarnings.Instance when there is no document.
    /// </summary>
    public WarningSink GetWarnings()
    {
        if(builder.GetDocument()?.GetWarningSink() != null)
        {
            return builder.GetDocument().GetWarningSink();
        }

        if (builder.GetDocument() != null)
        {
            return WarningSink.Create(builder.GetDocument().GetSource()); 
        }
        return DefaultWarnings.Instance;
    }

    public void Accept(IElement element)
    {
        element.Accept(this);
    }

    public override void Finish()
    {
        builder.Finish();
    }

    public override void ApplyState(PageSnapshot snapshot)
    {
        pageHeight = snapshot.Height();
        builder.Add(snapshot.Width(), snapshot.Height());
        builder.GetCanvas().IsRoot = isRoot;
        builder.Add(snapshot.Size());
    }

    public override void RestoreState(PageSnapshot snapshot)
    {
        builder.EndPage();
    }

    public override void ApplyImageMatrix(PageObject pageObject)
    {
        if (Visible)
        {
            if (pageObject.GetTarget() != null)
            {
                // Only an object holding exactly one image is rescaled.
                if (pageObject.GetChildCount() == 1 && pageObject.GetChild(0) is PaperImage image)
                {
                    // Prepended, this maps image units to a unit square with y flipped: for a 200
                    // by 100 image, (0,0) becomes (0,1) and (200,100) becomes (1,0).
                    pageObject.GetTarget().Multiply(
                        new TransformMatrix(1 / image.Size.Width, 0, 0, -1 / image.Size.Height, 0, 1),
                        MatrixOrder.Prepend);
                    // Appended, this maps y to pageHeight minus y, so with a height of 792 a y of
                    // 100 becomes 692.
                    pageObject.GetTarget().Multiply(
                        new TransformMatrix(1, 0, 0, -1, 0, pageHeight),
                        MatrixOrder.Append);
                }
            }
        }
        builder.GetCanvas().Begin(pageObject);
    }

    public override void EndImage(PageObject pageObject)
    {
        builder.GetCanvas().EndGroup();
    }

    public override void ApplyPoint(FormFieldInfo field)
    {
        if (Visible)
        {
            // Without a target transform the location itself is mirrored to pageHeight minus y.
            if (field.GetTarget() == null)
            {
                field.SetLocation(new PointF(field.GetLocation().X, pageHeight - field.GetLocation().Y));
            }
            else
            {
                // The prepended flip and the appended mirror apply the y-axis change on both sides
                // of the existing transform.
                field.GetTarget().Multiply(
                    new TransformMatrix(1, 0, 0, -1, 0, 0),
                    MatrixOrder.Prepend);
                field.GetTarget().Multiply(
                    new TransformMatrix(1, 0, 0, -1, 0, pageHeight),
                    MatrixOrder.Append);
            }
        }

        builder.GetCanvas().Begin(field);
    }

    public override void ApplyPathMatrix(TextElement path)
    {
        if (Visible)
        {
            // An identity transform is set first so the following multiply has a target.
            if (path.GetTarget() == null)
            {
                path.SetTransform(new TransformMatrix(1, 0, 0, 1, 0, 0));
            }

            path.GetTarget().Multiply(
                new TransformMatrix(1, 0, 0, -1, 0, pageHeight),
                MatrixOrder.Append);
        }

        builder.GetCanvas().Begin(path);
    }

    public override void EndPath(TextElement path)
    {
        builder.GetCanvas().EndPath();
    }

    public override void ApplyClip(PaperImage image)
    {
        // The image may be replaced for rendering; a null result draws nothing.
        image = image.ResolveForRendering(this, renderContext);
        if (image == null)
        {
            return;
        }

        if (Visible)
        {
            var size = image.Size;

            // A negative height flips the parent object's transform on y.
            if (size.Height < 0)
            {
                PageObject parent = image.GetParent() as PageObject;
                parent.GetTarget().Multiply(new TransformMatrix(1, 0, 0, -1, 0, 0));
            }
        }

        builder.GetCanvas().DrawImage(image);
    }

    public override void AddElement(MarkerElement marker)
    {
        builder.Add(marker);
    }

    public override void AddContent(Reference reference)
    {
        builder.Add(reference);
    }

    public override void AddLine(LineSegment3 line)
    {
        // The line is rebuilt as a path element carrying the segment's pen and handed back to this
        // visitor.
        TextElement t = TextElement.CreateLine(line.Start, line.End);
        t.SetPen(line.Style);
        t.Accept(this);
    }

}
