/*
 * Lays out one shape when constructed, then measures it or writes it to a stream or file as an EMF
 * image. The constructor wraps the shape in a ShapeNode, builds the element tree, and calls
 * SetSource. SetSource keeps the node, whose bounds give PageSize, and shifts the tree by the
 * negated left and top of those bounds so that drawing starts at the origin. SaveToFile creates
 * the file and passes the stream to Export.
 */
using System;
using System.Drawing;
using System.IO;
using WelriTec.Interface;
using WelriTec.Documents;

internal class PageRenderer
{
private sprό sourceShape;
private readonly Element2 rootElement;

public PageRenderer(ShapeCore A_0)
{
if (A_0 == null)
{
throw new ArgumentNullException("document");
}

var image = new ShapeNode(A_0);
this.rootElement = ShapeLayouter.LayoutShape(image, null);
this.SetSource(image);
}

/// <summary>
/// Gets the size of the image.
/// </summary>
public SizeF PageSize
{
get
{
return this.sourceShape.ᜀ().Size;
}
}

public Size GetSize(float A_0, float A_1)
{
return sprỈ.ᜀ(PageSize, A_0, A_1);
}

public SizeF MeasureSize(Graphics A_0, float A_1, float A_2, float A_3)
{
CanvasPainter a = new CanvasPainter();
return a.ᜀ(this.rootElement, PageSize, A_0, A_1, A_2, A_3);
}

public float MeasureExtent(Graphics A_0, float A_1, float A_2, float A_3, float A_4)
{
CanvasPainter a = new CanvasPainter();
return a.ᜀ(this.rootElement, PageSize, A_0, A_1, A_2, A_3, A_4);
}

public void SaveToFile(string A_0)
{
ArgumentValidator.ᜁ(A_0, "fileName");
using (Stream a = File.Create(A_0))
{
this.Export(a);
}
}

public void Export(Stream A_0)
{
if (A_0 == null)
{
throw new ArgumentNullException("stream");
}

RenderOptions e = new RenderOptions();
SizeF a = PageSize;
if (a == SizeF.Empty)
{
// When the page size is empty and the image data is EMF, a 32 by 32 rectangle is added to the tree
// and its result becomes the output size; otherwise an empty size is passed on unchanged.
if (((Container2)this.rootElement).ᜋ() == ImageDataType.Emf)
{
RectangleShape c = new RectangleShape(new PointF(0, 0), new SizeF(32, 32), ArgumentValidator.ᜂ());

((Container2)this.rootElement).ᜁ(c);


a = c.ᜊ();
}
}

sprᤸ.ᜀ((IPathNode)this.rootElement, a, A_0, ImageType.Emf, e);
}

private void SetSource(sprό A_0)
{
this.sourceShape = A_0;
TransformMatrix a = new TransformMatrix(1, 0, 0, 1, -this.sourceShape.ᜀ().Left, -this.sourceShape.ᜀ().Top);
this.rootElement.ᜀ(a);
}



}
