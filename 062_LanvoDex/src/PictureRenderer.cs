/*
 * Turns a picture shape into a render-node tree. Render pushes the shape's geometry on the
 * context's stack, builds a PictureShape wrapped in a group, and puts the rendered image first in
 * that group. RenderPicture picks a path by the stored file format: EMF and WMF data become a
 * metafile node inside a rotated, offset and fitted group, and other formats are loaded as a
 * raster image through the resolver. Resolver must be set before Render, since both paths read it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Base;

class PictureRenderer
    : ShapeRendererBase
{
    private ImageResolver _resolver;

    [System.Runtime.CompilerServices.SpecialName]
    public ImageResolver Resolver()
    {
        return _resolver;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Resolver(ImageResolver value)
    {
        _resolver = value;
    }

    public override RenderNode Render(RenderContext context)
    {
        GroupNode group;
        // The push comes before CreateShape, and the pop is in the finally block, so the stack
        // stays balanced even when building the shape or node throws.
        context.GeometryStack().Push(Geometry());
        try
        {
            PictureShape picture = CreateShape(context);
            picture.set_Rendering(true);
            group = NodeFactory().CreateGroup(picture);
            // A null result means no image node could be made, and the group is returned without
            // one.
            RenderNode image = RenderPicture(picture);
            if (image != null)
            {
                // Index 0 places the image ahead of any nodes that CreateGroup already added.
                group.Insert(0, image);
            }

            // FinishNode runs while this shape's geometry is still on top of the stack.
            FinishNode(context.GeometryStack(), group);
        }
        finally
        {
            context.GeometryStack().Pop();
        }

        return group;
    }

    private RenderNode RenderPicture(PictureShape picture)
    {
        ImageReference reference = picture.ImageData();
        // The format comes from the image store by the reference's key, not from the PictureShape
        // itself.
        FileFormat format = Resolver().Store().GetFormat(reference.Key());
        if (format == FileFormat.Emf || format == FileFormat.Wmf)
        {
            return RenderMetafile(picture);
        }

        return RenderRaster(picture);
    }

    private RenderNode RenderMetafile(PictureShape picture)
    {
        ImageReference reference = picture.ImageData();
        byte[] data = Resolver().Store().GetData(reference.Key());
        ShapeGeometry geometry = Geometry();
        RectangleF bounds = geometry.Bounds();
        MetafileNode metafile = new MetafileNode(bounds.Location, bounds.Size, data);
        // Prepare gets the store's renderer and the image reference before the node is placed into
        // a group.
        MetafileRenderer.Prepare(metafile, Resolver().Store().Renderer(), picture.ImageData());
        return BuildMetafileGroup(metafile, geometry, bounds);
    }

    private RenderNode BuildMetafileGroup(MetafileNode metafile, ShapeGeometry geometry, RectangleF bounds)
    {
        GroupNode group = new GroupNode();
        group.Add(metafile);
        // The center is taken from the bounds moved to the origin, so the rotation turns about the
        // shape's own center in local coordinates.
        PointF center = GeometryUtil.Center(new RectangleF(0f, 0f, bounds.Width, bounds.Height));
        group.set_Transform(new TransformMatrix());
        group.Transform().RotateAt((float)geometry.Rotation().Value(), center);
        // Append order applies the offset after the rotation, so the offset is not itself rotated.
        group.Transform().Translate((float)geometry.OffsetX(), (float)geometry.OffsetY(), MatrixOrder.Append);
        SizeF size = metafile.Size();
        RectangleF imageBounds = Resolver().GetImageBounds(size.Width, size.Height);
        // MapRect maps the resolver's image bounds onto the shape bounds; when both rectangles
        // match, the matrix is identity and neither the extra transform nor the clip is added.
        TransformMatrix fit = TransformMatrix.MapRect(imageBounds, bounds);
        if (!fit.IsIdentity())
        {
            group.Transform().Multiply(fit, MatrixOrder.Append);
            group.set_Clip(ImageNode.CreateClip(imageBounds));
        }

        return group;
    }

    private ImageNode RenderRaster(PictureShape picture)
    {
        ImageReference reference = picture.ImageData();
        ImageNode image = NodeFactory().CreateImage(picture);
        if (image == null)
        {
            // Returning null here makes Render skip inserting an image.
            return null;
        }

        // The current ForceLoad value is saved and restored in finally, so the resolver keeps its
        // setting even if LoadImage throws.
        bool forceLoad = Resolver().ForceLoad();
        try
        {
            Resolver().set_ForceLoad(true);
            image.set_Image(Resolver().LoadImage(reference));
        }
        finally
        {
            Resolver().set_ForceLoad(forceLoad);
        }

        return image;
    }
}
