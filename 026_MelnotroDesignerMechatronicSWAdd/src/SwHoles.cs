/*
 * SwHoleInfo holds the identity, type and plating of a board hole or cutout, and its derived
 * properties pick different keys depending on whether a UniqueID is set. SwHoleTransform compares
 * an existing SolidWorks hole with a new board hole and returns the translation, plus an optional
 * rotation, needed to move the old hole onto the new one.
 */
namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    using global::Melnotro.Designer.Mechatronic.Contracts;
    using global::Melnotro.Designer.Mechatronic.Core;
    using global::Melnotro.Designer.Mechatronic.SWAddIn.Design;
    using System;
    using Melnotro.Designer.Mechatronic.Contracts.Utilities;
    using global::Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;

    public class SwHoleInfo
    {
        public string Designator { get; set; }
        public string UniqueID { get; set; }
        public string OriginalDesignator { get; set; }
        public int Id { get; set; }
        public HoleType HoleType { get; set; }
        /// <summary>
        /// Stored as an int, and the factory methods below set it only to 1 or 0.
        /// </summary>
        public int IsPlated { get; set; }

        public string AssociatedComponentDesignator { get; set; }

        /// <summary>
        /// With a UniqueID, the original designator names the hole and the UniqueID keys it; with a
        /// null or empty UniqueID, Designator serves for both.
        /// </summary>
        public string ActualDesignator => string.IsNullOrEmpty(UniqueID) ? Designator : OriginalDesignator;
        public string UniqueKey => string.IsNullOrEmpty(UniqueID) ? Designator : UniqueID;
        /// <summary>
        /// For example, Designator "H2", OriginalDesignator "H1" and UniqueID "U" give "H2@H1@U".
        /// If both designators are "H1", the result is "H1@U", and an empty UniqueID gives just the
        /// Designator.
        /// </summary>
        public string FullDesignator => string.IsNullOrEmpty(UniqueID) ? Designator :
            Designator == OriginalDesignator ? OriginalDesignator + "@" + UniqueID : Designator + "@" + OriginalDesignator + "@" + UniqueID;
        public static SwHoleInfo CreateFromBoardHole(BoardHole boardHole)
        {
            return new SwHoleInfo
            {
                Designator = boardHole.Designator,
                HoleType = boardHole.HoleType,
                IsPlated = boardHole.IsPlated ? 1 : 0,
                Id = boardHole.MultiHoleSketchId,
                UniqueID = boardHole.UniqueID,               
                OriginalDesignator = boardHole.OriginalDesignator,
            };
        }

        /// <summary>
        /// Cutouts are always recorded as unplated polygons, and Id keeps its default of 0.
        /// </summary>
        public static SwHoleInfo CreateFromBoardCutout(BoardCutout boardCutout)
        {
            return new SwHoleInfo
            {
                Designator = boardCutout.Designator,
                HoleType = HoleType.Polygon,
                IsPlated = 0,
                UniqueID = boardCutout.UniqueID,
                OriginalDesignator = boardCutout.OriginalDesignator,
            };
        }
    }

    internal class SwHoleTransform
    {
        public SwHoleInfo Info { get; set; }
        public double OffsetX { get; set; }
        public double OffsetY { get; set; }
        public double? RotateRad { get; set; }
        /// <summary>
        /// Offsets are the new board location, converted to SolidWorks units, minus the current
        /// hole location.
        /// </summary>
        public static SwHoleTransform Create(SwHole currentHole, BoardHole newHole)
        {
            SwHoleTransform swHoleTransform = new SwHoleTransform
            {
                OffsetX = SwUnitConverter.PcbToSw(newHole.Location.X) - currentHole.Geometry.LocationX,
                OffsetY = SwUnitConverter.PcbToSw(newHole.Location.Y) - currentHole.Geometry.LocationY
            };
            // Round holes always get a zero rotation difference. For other holes, the board
            // rotation in degrees is converted to radians before the current rotation is
            // subtracted.
            var rotationDiff = newHole.HoleType == HoleType.Round ?
                0 : MathUtilities.DegreesToRadians(newHole.Rotation) - currentHole.Geometry.RotationRad;

            // A difference of 0.001 rad or less (about 0.057 degrees) is stored as null, which
            // means no rotation.
            if (Math.Abs(rotationDiff) > 0.001)
            {
                swHoleTransform.RotateRad = rotationDiff;
            }
            else
            {
                swHoleTransform.RotateRad = null;
            }
            return swHoleTransform;
        }
    }
}
