using LanvoDex;
using System.Drawing;
using System.Drawing.Drawing2D;

internal abstract class ChildElement
{
    internal virtual void Visit(ShapeElement shape)
    {
    }

    internal virtual void Visit(ImageExporter exporter)
    {
    }
}

#if LANVODEX_062_UNNAMED_DECLS // SolidColorFill: named by no compiled file; on types or members held nowhere
internal class SolidColorFill : ChildElement
{
    private readonly ArgbColor color;
    private ColorMatrix3 colorTransform;

    public SolidColorFill(ArgbColor brush)
    {
        color = brush;
    }

    internal override void Visit(ShapeElement document)
    {
        if (document.Options() != null)
        {
            document.Options().SetBrush(new SolidBrush2(color));
        }
        else if (document.Style() != null)
        {
            document.Style(new SolidBrush2(color));
        }
    }

    internal override void Visit(ImageExporter style)
    {
        if (colorTransform == null)
        {
            BuildColorTransform();
        }
        style.Image.MergeTarget(colorTransform);
    }

    private void BuildColorTransform()
    {
        colorTransform = new ColorMatrix3();
        colorTransform.SetValue(0, 0, 0f);
        colorTransform.SetValue(4, 0, color.Red);
        colorTransform.SetValue(1, 1, 0.0f);
        colorTransform.SetValue(4, 1, color.Green);
        colorTransform.SetValue(2, 2, 0);
        colorTransform.SetValue(4, 2, color.Blue);
        colorTransform.SetValue(3, 3, 0);
        colorTransform.SetValue(4, 3, color.Alpha);

        colorTransform.SetValue(4, 0, 0.01f);
        colorTransform.SetValue(4, 1, 0.01f);
        colorTransform.SetValue(4, 2, 0.01f);
    }
}
#endif
