/// <summary>
/// Computes the axis-aligned bounding rectangle of one item or of a list of nodes, measured after
/// each item's rectangle is mapped through its scaled matrix. Each item adds its four corners
/// (top-left, top-right, bottom-right, bottom-left) to a shared point array, and the matrix is
/// applied to those four points. The minimum and maximum over all points then give the result. An
/// empty list gives a default rectangle.
/// </summary>
internal class BoundsCalculator : sprỿ
{
    public System.Drawing.RectangleF MeasureBounds(sprឪ item)
    {
        System.Drawing.PointF[] corners = new System.Drawing.PointF[4];
        // A single item uses the whole four-slot array, starting at offset 0.
        FillCorners(corners, 0, item);
        return this.GetBounds(corners);
    }
    
    public System.Drawing.RectangleF GetBoundsOfItems(System.Collections.ArrayList items)
    {
        if(items.Count == 0)
        {
            return default(System.Drawing.RectangleF);
        }
        
        System.Drawing.PointF[] corners = this.CollectCorners(items);
        return this.GetBounds(corners);
    }
    
    /// <summary>
    /// Writes four corners into corners[offset] through corners[offset + 3] and hands exactly those
    /// four slots to the matrix, so the caller must leave room for them.
    /// </summary>
    private static void FillCorners(System.Drawing.PointF[] corners, int offset, sprឪ item)
    {
        corners[offset] = new System.Drawing.PointF((float)item.Left, (float)item.Top);
        corners[offset + 1] = new System.Drawing.PointF((float)(item.Left + item.Width), (float)item.Top);
        corners[offset + 2] = new System.Drawing.PointF((float)(item.Left + item.Width), (float)(item.Top + item.Height));
        corners[offset + 3] = new System.Drawing.PointF((float)item.Left, (float)(item.Top + item.Height));
        TransformMatrix matrix = item.GetScaledMatrix();
        matrix.ᜀ(corners, offset, 4);
    }
    
    private System.Drawing.PointF[] CollectCorners(System.Collections.ArrayList items)
    {
        // Four slots per item: with 3 items the array holds 12 points, and item 2 fills indices 8
        // to 11.
        System.Drawing.PointF[] corners = new System.Drawing.PointF[items.Count * 4];
        for(int index = 0; index < items.Count; index++)
        {
            // Every entry must be a ParentedNode; any other type makes the cast throw.
            ParentedNode node = (ParentedNode)items[index];
            FillCorners(corners, index * 4, node.CreateState());
        }
        
        return corners;
    }
    
    private System.Drawing.RectangleF GetBounds(System.Drawing.PointF[] points)
    {
        if(points.Length == 0)
        {
            return default(System.Drawing.RectangleF);
        }
        
        // Seeding from the first point means the loop's first pass compares that point with
        // itself, which changes nothing.
        float minX = points[0].X;
        float maxX = points[0].X;
        float minY = points[0].Y;
        float maxY = points[0].Y;
        for(int index = 0; index < points.Length; index++)
        {
            System.Drawing.PointF point = points[index];
            if(point.X < minX)
            {
                minX = point.X;
            }
            
            if(point.X > maxX)
            {
                maxX = point.X;
            }
            
            if(point.Y < minY)
            {
                minY = point.Y;
            }
            
            if(point.Y > maxY)
            {
                maxY = point.Y;
            }
        }
        
        // For example, points (2,5) and (10,1) give minX 2, minY 1, width 8 and height 4.
        return new System.Drawing.RectangleF(minX, minY, maxX - minX, maxY - minY);
    }

}
