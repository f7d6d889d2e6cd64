   
    /// <summary>
    /// Declares no members; GraphicsRenderer.DrawPath and AppendSegment take it as their segment
    /// argument.
    /// </summary>
    class PathSegment
    {
    
    }
