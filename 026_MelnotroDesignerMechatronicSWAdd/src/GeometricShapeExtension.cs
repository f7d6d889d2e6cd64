/*
 * Cleans up geometric shapes before later use: in a complex shape with several parts, each part is
 * checked and removed if it is null or its start and end points lie too close together. Spline and
 * polyline parts go to ShapeChecker for validation; they may come back replaced, or as null, which
 * also drops them. The Preprocessed flag is set on the result so that repeated calls return at
 * once.
 */
namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Melnotro.Designer.Mechatronic.Contracts;
    using Melnotro.Designer.Mechatronic.Plugin.Common;

    using SolidWorks.Interop.sldworks;
    using SolidWorks.Interop.swconst;

    public static class GeometricShapeExtension
    {
        /// <summary>
        /// Closeness threshold in the same units as BoardPoint X and Y. A part is dropped only when
        /// both its X and its Y distance between ends are below it: ends (0,0) and (150,199) are
        /// dropped, while (0,0) and (150,200) are kept.
        /// </summary>
        private const int Epsilon = 200;

        /// <summary>
        /// Returns corrected shape
        /// </summary>
        public static GeometricShape Correct(this GeometricShape shape)
        {
            if (shape.Preprocessed)
            {
                return shape;
            }

            // Simple shapes and complex shapes with a single part are only marked, never filtered.
            if (!(shape is ComplexShape complexShape))
            {
                shape.Preprocessed = true;

                return shape;
            }

            if (complexShape.Shapes.Length == 1)
            {
                shape.Preprocessed = true;

                return shape;
            }

            var shapeList = new List<GeometricShape>();

            foreach (GeometricShape subShape in complexShape.Shapes)
            {
                GeometricShape correctedShape = CorrectShape(subShape, new List<PolylineShape>(), out bool isShapeCorrected);
                if (correctedShape != null)
                {
                    correctedShape.Preprocessed = true;
                    shapeList.Add(correctedShape);
                }
            }

            // The complex shape is changed in place, so the caller's instance loses the dropped
            // parts.
            complexShape.Shapes = shapeList.ToArray();

            shape.Preprocessed = true;

            return shape;
        }

        private static GeometricShape CorrectShape(GeometricShape shape, List<PolylineShape> correctedPoints, out bool isShapeCorrected)
        {
            isShapeCorrected = false;
            if (shape == null)
            {
                return null;
            }

            BoardPoint startPoint = shape.GetStartPoint();
            BoardPoint endPoint = shape.GetEndPoint();

            var modelLenthX = Math.Abs(startPoint.X - endPoint.X);
            var modelLenthY = Math.Abs(startPoint.Y - endPoint.Y);
            if (modelLenthX < Epsilon && modelLenthY < Epsilon)
            {
                return null;
            }

            switch (shape.ShapeType)
            {
                case GeometricShapeType.BSpline:
                    return ShapeChecker.ValidBSpline(shape as BSplineShape, correctedPoints, ref isShapeCorrected);
                case GeometricShapeType.Polyline:
                    return ShapeChecker.ValidPolyline(shape as PolylineShape, true, correctedPoints, ref isShapeCorrected);
            }

            return shape;
        }
    }
}
