/// <summary>
/// Renders image data once into a node at a 1000x1000 render size, caches that node by a hash of
/// the bytes, and places clones at each image's location and size. When limitExtent is set, any
/// rendered node whose largest absolute vertical extent reaches 32767 is scaled down. An inverse
/// scale on its transform then keeps its placed size.
/// </summary>
internal class RecordScaler
{
    internal const float MaxExtent = 32767f;
    
    private readonly sprἽ renderOptions;
    
    private readonly bool limitExtent;
    
    private readonly System.Collections.Hashtable cache = new System.Collections.Hashtable();
    
    public RecordScaler(sprἽ renderOptions, bool limitExtent)
    {
        this.renderOptions = renderOptions;
        this.limitExtent = limitExtent;
    }
    
    public DocumentNode BuildCachedRecord(ImageElement image, sprᢅ options)
    {
        int key = CropMargins.ComputeHash(image.Data, (CropMargins)null);
        if(!this.cache.ContainsKey(key))
        {
            byte[] data = image.Data;
            System.Drawing.SizeF renderSize = new System.Drawing.SizeF(1000f, 1000f);
            sprḇ source = sprḇ.Create(data, options);
            DocumentNode rendered = source.RenderWithFallback(renderSize, this.renderOptions);
            if(this.limitExtent)
            {
                NormalizeExtent(rendered);
            }
            
            // A null render is cached too, so later calls with the same data return null without
            // rendering again.
            this.cache.Add(key, rendered);
        }
        
        DocumentNode cached = (DocumentNode)this.cache[key];
        if(cached == null)
        {
            return null;
        }
        
        // Callers get a clone, so they can change it without altering the cached node.
        cached = (DocumentNode)cached.Clone();
        DocumentNode result = new DocumentNode();
        result.Add3(cached);
        System.Drawing.RectangleF bounds = new System.Drawing.RectangleF(0f, 0f, 1000f, 1000f);
        // Crop margins, when present, reshape the 1000x1000 bounds and clip the result to them.
        if(!CropMargins.IsNullOrZero(image.Parent))
        {
            bounds = image.Parent.ApplyTo(bounds);
            result.SetHandle(sprḖ.FromRectangleSegment(bounds));
        }
        
        result.SetParent(new TransformMatrix());
        System.Drawing.PointF location = image.Location;
        // With prepended order, a point maps by translate(-bounds), then scale, then
        // translate(location). With bounds 0 to 1000 and size 200, scale 0.2 puts (500,500) at
        // location plus (100,100).
        result.GetParent().ᜀ(location.X, location.Y, System.Drawing.Drawing2D.MatrixOrder.Prepend);
        System.Drawing.SizeF size = image.Size;
        result.GetParent().ᜁ(size.Width / bounds.Width, size.Height / bounds.Height, System.Drawing.Drawing2D.MatrixOrder.Prepend);
        result.GetParent().ᜀ(-bounds.X, -bounds.Y, System.Drawing.Drawing2D.MatrixOrder.Prepend);
        result.SetSettings(image.Context);
        return result;
    }
    
    private static void NormalizeExtent(DocumentNode node)
    {
        if(node == null)
        {
            return;
        }
        
        float factor = GetExtentScale(node);
        // A factor of 1 means the extent is below MaxExtent, so the node is left untouched.
        if(factor >= 1f)
        {
            return;
        }
        
        sprṡ scaler = new sprṡ();
        scaler.ScaleStrokes = true;
        scaler.ApplyScale(node, (double)factor);
        if(TransformMatrix.ᜁ(node.GetParent(), (TransformMatrix)null))
        {
            node.SetParent(new TransformMatrix());
        }
        
        // The content was shrunk by factor, and prepending 1/factor restores its original drawn
        // size.
        node.GetParent().ᜁ(1f / factor, 1f / factor, System.Drawing.Drawing2D.MatrixOrder.Prepend);
    }
    
    private static float GetExtentScale(DocumentNode node)
    {
        ExtentCalculator calculator = new ExtentCalculator();
        calculator.MeasureNode(node);
        float extent = calculator.MaxAbsVertical;
        if(extent < MaxExtent)
        {
            return 1f;
        }
        
        // For example, an extent of 65532 gives 0.5, which brings the largest extent to 32766,
        // below MaxExtent.
        return 32766f / extent;
    }

}
