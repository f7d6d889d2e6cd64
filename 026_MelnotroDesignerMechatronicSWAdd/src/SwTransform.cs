/*
 * Converts between the 16-value array of a SolidWorks MathTransform and a 4x4 DoubleMatrix, and
 * builds transforms from rotations, translations or board points. Rotation sits in the top-left
 * 3x3 and translation in row 3, so points are treated as row vectors. Paths from board coordinates
 * call the SwUnitConverter delegates, which must be assigned first.
 */
namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    using LinearAlgebra.Matricies;
    using Melnotro.Designer.Mechatronic.Contracts.Utilities;
    using SolidWorks.Interop.sldworks;
    using System;

    internal static class SwTransform
    {
        /// <summary>
        /// Reads the first nine entries row by row into the 3x3 rotation, and entries 9–11 into the
        /// translation row. Later entries, including the scale at index 12, are ignored. Starting
        /// from identity keeps the last column at 0, 0, 0, 1.
        /// </summary>
        public static DoubleMatrix ConvertMathTransformArrayToDoubleMatrix(double[] transformArray)
        {
            DoubleMatrix matrix = DoubleMatrix.Identity(4);
            matrix[0, 0] = transformArray[0];
            matrix[0, 1] = transformArray[1];
            matrix[0, 2] = transformArray[2];
            matrix[1, 0] = transformArray[3];
            matrix[1, 1] = transformArray[4];
            matrix[1, 2] = transformArray[5];
            matrix[2, 0] = transformArray[6];
            matrix[2, 1] = transformArray[7];
            matrix[2, 2] = transformArray[8];
            matrix[3, 0] = transformArray[9];
            matrix[3, 1] = transformArray[10];
            matrix[3, 2] = transformArray[11];
            return matrix;
        }

        public static DoubleMatrix ConvertMathTransformToDoubleMatrix(this MathTransform mathTransform) => 
            ConvertMathTransformArrayToDoubleMatrix(mathTransform.ArrayData as double[]);

        public static Melnotro.Designer.Mechatronic.Contracts.Design.Board.BodyTransformation ConvertMathTransformToTransformation(this MathTransform mathTransform) =>
            Melnotro.Designer.Mechatronic.Contracts.Design.Board.BodyTransformation.FromTransformationMatrix(ConvertMathTransformToDoubleMatrix(mathTransform));

        public static MathTransform ConvertDoubleMatrixToMathTransform(this DoubleMatrix transformationMatrix, double scale = 1.0)
        {
            // Writes the same layout back, with the scale at index 12 and zeros in the last three
            // entries.
            double[] dataArray = new double[] { transformationMatrix[0, 0], transformationMatrix[0, 1], transformationMatrix[0, 2], transformationMatrix[1, 0], transformationMatrix[1, 1], transformationMatrix[1, 2], transformationMatrix[2, 0], transformationMatrix[2, 1], transformationMatrix[2, 2], transformationMatrix[3, 0], transformationMatrix[3, 1], transformationMatrix[3, 2], scale, 0.0, 0.0, 0.0 };
            return SwHostingService.SwHostApp.MathUtility.UnsafeObject.CreateTransform(dataArray) as MathTransform;
        }

        public static DoubleMatrix TranslationPcbToSw(this DoubleMatrix transformationMatrix)
        {
            DoubleMatrix matrix = transformationMatrix.Copy;
            // Convert.ToInt32 rounds to the nearest integer, with halves going to even, so 2.5
            // becomes 2 and fractional board units are lost. Editing a copy leaves the caller's
            // matrix unchanged.
            matrix[3, 0] = SwUnitConverter.PcbToSw(Convert.ToInt32(matrix[3, 0]));
            matrix[3, 1] = SwUnitConverter.PcbToSw(Convert.ToInt32(matrix[3, 1]));
            matrix[3, 2] = SwUnitConverter.PcbToSw(Convert.ToInt32(matrix[3, 2]));
            return matrix;
        }

        public static double[] NormalizeVector3(double[] vector)
        {
            // A zero-length vector gives NaN components, since each division is then 0/0.
            double length = Math.Sqrt((vector[0] * vector[0]) + (vector[1] * vector[1]) + (vector[2] * vector[2]));
            return new double[] { vector[0] / length, vector[1] / length, vector[2] / length };
        }

        /// <summary>
        /// The getter runs on each access, so every read creates a new identity transform.
        /// </summary>
        public static MathTransform EmptyMathTransform =>
            ConvertDoubleMatrixToMathTransform(DoubleMatrix.Identity(4), 1.0);

        public static MathTransform GetMathTransform(double rotationX, double rotationY, double rotationZ, double translateX, double translateY, double translateZ, double scale = 1.0) => 
            ConvertDoubleMatrixToMathTransform(MathUtilities.GetTransformationMatrix(rotationX, rotationY, rotationZ, translateX, translateY, translateZ, 1.0, 1.0, 1.0), scale);

        public static MathTransform GetSWMatrixTransformFromBoardPoint(Melnotro.Designer.Mechatronic.Contracts.BoardPoint point)
        {
            double x = SwUnitConverter.PcbToSw(point.X);
            double y = SwUnitConverter.PcbToSw(point.Y);
            double z = SwUnitConverter.PcbToSw(point.Z);
            // The translations are negated, so the result moves the given point to the origin.
            return GetMathTransform(0.0, 0.0, 0.0, -x, -y, -z, 1.0);
        }
    }
}
