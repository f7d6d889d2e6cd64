/*
 * Extends the shared board design data with the SolidWorks board context it was built from. The
 * component types, holes, cutouts and areas pass straight through to the base class.
 */
using System.Collections.Generic;
using Melnotro.Designer.Mechatronic.Contracts;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public class SwBoardDesignData : BoardDesignData
    {
        public SwBoardDesignData(SwBoardContext context, IEnumerable<BoardComponentType> componentTypes, IEnumerable<BoardHole> holes, IEnumerable<BoardCutout> cutouts, IEnumerable<BoardArea> boardareas, IErrorHandlingService errorHandlingService)
            : base(componentTypes, holes, cutouts, boardareas, false, errorHandlingService, false, null) { SwContext = context; }
        public SwBoardContext SwContext { get; }
    }
}
