// Missing part of the program (Melnotro.Designer.Mechatronic.Contracts.Design.Board), written from the add-in's callers.
using System.Linq;
using SolidWorks.Interop.sldworks;
using LinearAlgebra.Matricies;
using Melnotro.Designer.Mechatronic.Contracts;
using Melnotro.Designer.Mechatronic.Contracts.Harness;
using Melnotro.Designer.Mechatronic.SWAddIn;
using Melnotro.Designer.Mechatronic.SWAddIn.Design.RigidFlex;
using Melnotro.Designer.Mechatronic.SWAddIn.Serialization;
using System;
using System.Collections.Generic;

namespace Melnotro.Designer.Mechatronic.Contracts.Design.Board
{
    /// <summary>
    /// A placement as a 4x4 matrix for row vectors (rows 0-2 rotation, row 3 translation), with the
    /// translation and the rotation angles (degrees) read from it.
    /// </summary>
    public class BodyTransformation
    {
        public BodyTransformation(DoubleMatrix transformationMatrix)
        {
            TransformationMatrix = transformationMatrix;
        }

        /// <summary>Rotation about X, Y and Z (degrees), then translation and scale, as MathUtilities builds it.</summary>
        public BodyTransformation(double rotationX, double rotationY, double rotationZ, double translationX, double translationY, double translationZ,
            double scaleX, double scaleY, double scaleZ)
            : this(Melnotro.Designer.Mechatronic.Contracts.Utilities.MathUtilities.GetTransformationMatrix(rotationX, rotationY, rotationZ,
                translationX, translationY, translationZ, scaleX, scaleY, scaleZ))
        {
        }

        public DoubleMatrix TransformationMatrix { get; }

        public double TranslationX => TransformationMatrix[3, 0];

        public double TranslationY => TransformationMatrix[3, 1];

        public double TranslationZ => TransformationMatrix[3, 2];

        /// <summary>Rotation about Z in degrees, from the first row.</summary>
        public double RotationZ => Math.Atan2(TransformationMatrix[0, 1], TransformationMatrix[0, 0]) * 180 / Math.PI;

        public static BodyTransformation FromTransformationMatrix(DoubleMatrix matrix)
        {
            return new BodyTransformation(matrix.Copy);
        }

        /// <summary>The inverse of a rotation and translation: the rotation transposed, the translation moved back.</summary>
        public BodyTransformation Inversed
        {
            get
            {
                var m = TransformationMatrix;
                var inverse = DoubleMatrix.Identity(4);
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++)
                        inverse[i, j] = m[j, i];
                for (int j = 0; j < 3; j++)
                    inverse[3, j] = -(m[3, 0] * inverse[0, j] + m[3, 1] * inverse[1, j] + m[3, 2] * inverse[2, j]);
                return new BodyTransformation(inverse);
            }
        }

        /// <summary>a then b, for row vectors.</summary>
        public static BodyTransformation operator *(BodyTransformation a, BodyTransformation b)
        {
            return new BodyTransformation(a.TransformationMatrix * b.TransformationMatrix);
        }

        /// <summary>The same placement with the translation passed through the conversion, such as a unit change.</summary>
        public BodyTransformation ConvertTranslation(Func<double, double> conversion)
        {
            var matrix = TransformationMatrix.Copy;
            for (int j = 0; j < 3; j++)
                matrix[3, j] = conversion(matrix[3, j]);
            return new BodyTransformation(matrix);
        }

        public BodyTransformation ConvertTranslation(Melnotro.Designer.Mechatronic.SWAddIn.MetersToCoords conversion)
        {
            return ConvertTranslation(d => (double)conversion(d));
        }
    }

    /// <summary>The regions of a multi-region board as a tree joined by split lines.</summary>
    public static class MultiRegionUtils
    {
        public class RegionInfo
        {
            public BoardRegion BoardRegion { get; set; }

            /// <summary>The split line to the parent region; null for the root.</summary>
            public SplitLine SplitLineToParent { get; set; }
        }

        /// <summary>
        /// The regions in breadth-first order from the first rigid region (or the first region), each joined to
        /// its parent by a split line. Regions that no split line reaches follow as roots.
        /// </summary>
        public static List<RegionInfo> GetFlattenRegionTree(BoardDesignData design)
        {
            var result = new List<RegionInfo>();
            var regions = design.BoardRegions?.Values.ToList() ?? new List<BoardRegion>();
            var splitLines = design.BoardSplitLines ?? new List<SplitLine>();
            var visited = new HashSet<string>();
            foreach (var root in regions.OrderBy(r => r.IsFlex))
            {
                if (!visited.Add(root.Name))
                    continue;
                var queue = new Queue<RegionInfo>();
                queue.Enqueue(new RegionInfo { BoardRegion = root });
                while (queue.Count > 0)
                {
                    var info = queue.Dequeue();
                    result.Add(info);
                    foreach (var line in splitLines.Where(l => l.LeftRegionName == info.BoardRegion.Name || l.RightRegionName == info.BoardRegion.Name))
                    {
                        var otherName = line.LeftRegionName == info.BoardRegion.Name ? line.RightRegionName : line.LeftRegionName;
                        var other = regions.FirstOrDefault(r => r.Name == otherName);
                        if (other != null && visited.Add(other.Name))
                            queue.Enqueue(new RegionInfo { BoardRegion = other, SplitLineToParent = line });
                    }
                }
            }
            return result;
        }

        public static string GetParentRegionName(RegionInfo region)
        {
            var line = region.SplitLineToParent;
            if (line == null)
                return null;
            return line.LeftRegionName == region.BoardRegion.Name ? line.RightRegionName : line.LeftRegionName;
        }

        public static bool IsMultiRegion(BoardDesignData design)
        {
            return design.BoardRegions != null && design.BoardRegions.Count > 1;
        }

        public static bool IsRf20Model(BoardDesignData design)
        {
            return design.IsRF20Design;
        }
    }

}
