/// <summary>
/// Wraps a ShapeCore built from the document's __n4e07408562bedb8b60ce05c1 result and the parent
/// filter, and hands that core out as the render context through IContextProvider.
/// </summary>
internal class ShapeWrapper : ShapeBase, IContextProvider
    {
        #region Private Fields

        private readonly ShapeCore _core;

        #endregion

        #region Construction and destruction

        public ShapeWrapper(ShadingResource pptxDocument, ResourceFilter parent)
        {
            _core = new ShapeCore(pptxDocument.__n4e07408562bedb8b60ce05c1(), parent);
        }

        #endregion

        #region Properties

        IRenderContext IContextProvider.GetAnchoring()
        {
            return _core;
        }

        #endregion
    }
