/*
 * Builds a visual element for the context size by first adding a white background rectangle, then
 * appending the output of each recorder given to Add, in the order added, before restoring the
 * graphics stack twice.
 */
using System.Collections;
using System.Drawing;

class ContainerRecorder : ElementRecorder
{
    readonly ArrayList recorders = new ArrayList();
    RecordResults results;

    public override ChildElement Process(RecordingContext context)
    {
        var element = new VisualElement();
        AddBackground(element, context.GetSize());
        foreach (ElementRecorder recorder in recorders)
        {
            element.AddChild(recorder.Process(context));
        }
        context.GetState().GetGraphicsStack().Restore();
        context.GetState().GetGraphicsStack().Restore();
        return element;
    }

    private static void AddBackground(VisualElement element, SizeF size)
    {
        var shape = AxisShapeGroup.CreateRectangle(new RectangleF(0.0f, 0.0f, (float)AngleConverter.Convert(size.Width), (float)AngleConverter.Convert(size.Height)));
        shape.SetFill(new ColorSpaceInfo(ColorValue2.White));
        element.AddChild(shape);
    }

    public override RecordResults GetResults()
    {
        // Results are created on first request and the same instance is returned afterwards.
        return results ?? (results = new RecordResults());
    }

    internal void Add(ElementRecorder recorder)
    {
        recorders.Add(recorder);
    }
}
