// Missing part of the program (LinearAlgebra.Matricies): the dense matrix the add-in keeps transformations in,
// written from its callers. Transformations use row vectors: rows 0-2 hold rotation and scale, row 3 the translation.
using System;

namespace LinearAlgebra.Matricies
{
    public class DoubleMatrix
    {
        private readonly double[,] values;

        public DoubleMatrix(int rows, int columns)
        {
            values = new double[rows, columns];
        }

        public int Rows => values.GetLength(0);

        public int Columns => values.GetLength(1);

        public double this[int row, int column]
        {
            get => values[row, column];
            set => values[row, column] = value;
        }

        public DoubleMatrix Copy
        {
            get
            {
                var copy = new DoubleMatrix(Rows, Columns);
                Array.Copy(values, copy.values, values.Length);
                return copy;
            }
        }

        public static DoubleMatrix Identity(int size)
        {
            var matrix = new DoubleMatrix(size, size);
            for (int i = 0; i < size; i++)
                matrix[i, i] = 1.0;
            return matrix;
        }

        /// <summary>The values row by row.</summary>
        public static implicit operator double[](DoubleMatrix matrix)
        {
            var result = new double[matrix.values.Length];
            int i = 0;
            foreach (var value in matrix.values)
                result[i++] = value;
            return result;
        }

        /// <summary>A 4x4 matrix from 16 values row by row.</summary>
        public static implicit operator DoubleMatrix(double[] values)
        {
            var matrix = new DoubleMatrix(4, 4);
            for (int i = 0; i < 16 && i < values.Length; i++)
                matrix[i / 4, i % 4] = values[i];
            return matrix;
        }

        public static DoubleMatrix operator *(DoubleMatrix a, DoubleMatrix b)
        {
            if (a.Columns != b.Rows)
                throw new ArgumentException("Matrix sizes do not match.");
            var result = new DoubleMatrix(a.Rows, b.Columns);
            for (int i = 0; i < a.Rows; i++)
                for (int j = 0; j < b.Columns; j++)
                {
                    double sum = 0;
                    for (int k = 0; k < a.Columns; k++)
                        sum += a[i, k] * b[k, j];
                    result[i, j] = sum;
                }
            return result;
        }
    }
}
