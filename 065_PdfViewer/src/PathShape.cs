  
    /// <summary>
    /// Declares no members; GraphicsRenderer's AppendSegment and AppendRectangle take it as their
    /// shape argument.
    /// </summary>
    class PathShape
    {
   
    
    }
