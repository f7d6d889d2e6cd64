/*
 * Holds an image source and line properties created on first use; assigning a source pushes a
 * value read from it into those line properties.
 */
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Drawing.Drawing2D;

using LanvoDex.General.Paper.Svg.Rendering;

class LayoutBinder : ComponentBase
{
    private ImageSource2 source;
    private LineProperties lineProperties;
    public virtual void SetSource(ImageSource2 value)
    {
        source = value;
        // The field is set before this call, so a null value is stored and then throws
        // NullReferenceException at value.pri().
        GetLineProperties().admc(value.pri().agvq());
    }
    public ImageSource2 GetSource()
    {
        return source;
    }
    public LineProperties GetLineProperties()
    {
        if (lineProperties == null)
        {
            lineProperties = new LineProperties();
        }
        return lineProperties;
    }
}
