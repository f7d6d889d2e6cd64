using System.Linq;
using Melnotro.Designer.Mechatronic.Contracts;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    /// <summary>
    /// Class for holes.
    /// Connects board and SolidWorks objects.
    /// </summary>
    class SwHole
    {
        /// <summary>
        /// Board objects designator.
        /// </summary>
        public string Designator { get; set; }

        /// <summary>
        /// SW hole info.
        /// </summary>
        public SwHoleInfo Info { get; set; }

        /// <summary>
        /// SW hole geometry.
        /// </summary>
        public SwHoleGeometry Geometry { get; set; }

        public bool IsCavity { get; set; }

        /// <summary>
        /// Create from Board Hole.
        /// </summary>
        /// <param name="boardHole">Board hole.</param>
        /// <returns>Created SwHole instance.</returns>
        public static SwHole CreateFromBoardHole(BoardHole boardHole)
        {
            // Board holes carry an ID and a size, so they normally do not satisfy IsBoardCutout.
            return new SwHole
            {
                Designator = boardHole.Designator,
                Info = SwHoleInfo.CreateFromBoardHole(boardHole),
                Geometry = SwHoleGeometry.CreateFromBoardHole(boardHole)
            };
        }

        /// <summary>
        /// Create from Board Cutout.
        /// </summary>
        /// <param name="cutout">Board cutout.</param>
        /// <returns>Created SwHole instance.</returns>
        public static SwHole CreateFromBoardCutout(BoardCutout cutout)
        {
            // Only the shape is taken from the cutout, so geometry sizes stay zero.
            return new SwHole
            {
                Designator = cutout.Designator,
                Info = SwHoleInfo.CreateFromBoardCutout(cutout),
                Geometry = SwHoleGeometry.CreateFromBoardCutout(cutout)
            };
        }

        /// <summary>
        /// Determine does the hole represents a board cutout.
        /// </summary>
        /// <returns></returns>
        public bool IsBoardCutout()
        {
            // A hole counts as a cutout only when it is too large to be a free pad and carries no
            // unique ID; an empty or null ID both qualify.
            return !SwHoleGeometry.RecognizeFreePad(Geometry) && string.IsNullOrEmpty(Info.UniqueID);
        }
    }
}
