/*
 * Exposes shape preprocessing as the MEF export for IDesignShapeService, handing each shape to the
 * Correct extension.
 */
using System.ComponentModel.Composition;

using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.SWAddIn;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    [Export(typeof(IDesignShapeService))]
    internal class SwDesignShapeService : IDesignShapeService
    {
        public GeometricShape PreprocessShape(GeometricShape shape)
        {
            return shape.Correct();
        }
    }
}
