using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Utilities;
using SolidWorks.Interop.sldworks;
using System;

namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    /// <summary>
    /// Geometry of hole. Connects SW hole and board hole.
    /// </summary>
    public class SwHoleGeometry
    {
        /// <summary>
        /// PhysicalPad or VirtualPad or Cutout
        /// </summary>
        public HoleType ShapeType { get; set; }
        public int EntityId { get; set; }

        public double LocationX { get; set; }
        public double LocationY { get; set; }

        public double SizeX { get; set; }
        public double SizeY { get; set; }

        public double RotationRad { get; set; }

        public GeometricShape Shape { get; set; }

        /// <summary>
        /// Create data from board hole.
        /// </summary>
        /// <param name="boardHole">Board hole.</param>
        /// <returns>Data from board hole.</returns>
        public static SwHoleGeometry CreateFromBoardHole(BoardHole boardHole)
        {
            return new SwHoleGeometry
            {
                ShapeType = boardHole.HoleType,
                LocationX = SwUnitConverter.PcbToSw(boardHole.Location.X),
                LocationY = SwUnitConverter.PcbToSw(boardHole.Location.Y),
                SizeX = SwUnitConverter.PcbToSw(boardHole.Size.X),
                SizeY = SwUnitConverter.PcbToSw(boardHole.Size.Y),
                RotationRad = MathUtilities.DegreesToRadians(boardHole.Rotation)
            };
        }

        /// <summary>
        /// Create data from board cutout.
        /// </summary>
        /// <param name="boardCutout">Board cutout.</param>
        /// <returns>Data from board cutout.</returns>
        public static SwHoleGeometry CreateFromBoardCutout(BoardCutout boardCutout)
        {
            // Location, size and rotation stay at their zero defaults, so code reading them must
            // not treat a cutout like a positioned hole.
            return new SwHoleGeometry
            {
                ShapeType = HoleType.Cutout,
                Shape = boardCutout.Shape

                // Cutout doesn't have rotation in PCB Geometric model,
                // all offsets are specified inside Contour, so we use zero rotation.
            };
        }

        /// <summary>
        /// Determines does such geometric model represents free pad hole.
        /// </summary>
        /// <param name="geometry">Geomatric model.</param>
        /// <returns>Determination is free pad.</returns>
        public static bool RecognizeFreePad(SwHoleGeometry geometry)
        {
            // Sizes are converted back to board units before comparison, so the limit is checked
            // in the same units as MaxRecognizeFreePadSize.
            int pcbSizeX = SwUnitConverter.SwToPcb(geometry.SizeX);
            int pcbSizeY = SwUnitConverter.SwToPcb(geometry.SizeY);

            // Round holes are judged by SizeX alone, taken as the diameter; SizeY is ignored.
            if (geometry.ShapeType == HoleType.Round)
            {
                return SwHoleCollector.MaxRecognizeFreePadSize >= pcbSizeX;
            }

            // Pads qualify only if both sides are within the limit, so a pad that is long in one
            // direction is not a free pad.
            if ((geometry.ShapeType == HoleType.PhysicalPad || geometry.ShapeType == HoleType.VirtualPad)
                && (SwHoleCollector.MaxRecognizeFreePadSize >= pcbSizeX)
                && (SwHoleCollector.MaxRecognizeFreePadSize >= pcbSizeY))
            {
                return true;
            }
            else
            {
                // Cutouts and any other shape type are never free pads, whatever their size.
                return false;
            }
        }

        /// <summary>
        /// Update geometric data of board hole.
        /// </summary>
        /// <param name="hole">Board hole.</param>
        public void UpdateBoardHole(BoardHole hole)
        {
            hole.Location = new BoardPoint(
                SwUnitConverter.SwToPcb(LocationX),
                SwUnitConverter.SwToPcb(LocationY));

            // Rotation is stored in radians here and in degrees on the board hole, so round trips
            // convert in both directions.
            hole.Rotation = MathUtilities.RadiansToDegrees(RotationRad);

            // Important fix to support Oval holes, where size is not equal Diameter
            hole.Size = new BoardPoint(SwUnitConverter.SwToPcb(SizeX), SwUnitConverter.SwToPcb(SizeY));
            // For ovals Diameter is the larger side, e.g. a 40 by 100 size gives diameter 100.
            hole.Diameter = Math.Max(hole.Size.X, hole.Size.Y);

            // The shape type is written back unchanged, so a cutout geometry would turn the board
            // hole into a Cutout.
            hole.HoleType = ShapeType;
        }
    }
}
