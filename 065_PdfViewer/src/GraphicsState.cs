   
    /// <summary>
    /// Declares no members; GraphicsRenderer's draw and fill methods take it as an argument.
    /// </summary>
    class GraphicsState
    {
   
    }
