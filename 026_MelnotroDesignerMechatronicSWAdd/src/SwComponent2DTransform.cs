/*
 * Reduces a SolidWorks 12-element component transform to 2D. Elements 0, 1, 3 and 4 give the X and
 * Y axis directions of the rotation block, and 9 and 10 give the translation. Rotation and
 * placement come from the shared component helper.
 */
namespace Melnotro.Designer.Mechatronic.SWAddIn
{
    public class SwComponent2DTransform
    {
        public double AxisXx { get; private set; }
        public double AxisXy { get; private set; }
        public double AxisYx { get; private set; }
        public double AxisYy { get; private set; }
        public double TranslationX { get; private set; }
        public double TranslationY { get; private set; }
        public double Rotation { get; private set; }
        public Contracts.BoardComponentPlacement Placement { get; private set; }

        public SwComponent2DTransform(double[] matrixData)
        {
            TranslationX = matrixData[9];
            TranslationY = matrixData[10];
            AxisXx = matrixData[0];
            AxisXy = matrixData[1];
            AxisYx = matrixData[3];
            AxisYy = matrixData[4];
            SwComponents.ComponentRotationRadians(matrixData, out var rotation, out var placement);
            Rotation = rotation;
            Placement = placement;
        }

        /// <summary>
        /// Subtracts the translation, then projects onto each axis. For example, take a translation
        /// of (10,0), an X axis of (0,1) and a Y axis of (-1,0). The world point (10,1) gives a
        /// delta of (0,1), which maps to local (1,0).
        /// </summary>
        public double[] WorldToLocal(double[] worldPoint2d)
        {
            var deltaX = worldPoint2d[0] - TranslationX;
            var deltaY = worldPoint2d[1] - TranslationY;

            var localX = deltaX * AxisXx + deltaY * AxisXy;
            var localY = deltaX * AxisYx + deltaY * AxisYy;

            return new[] { localX, localY };
        }

        /// <summary>
        /// Undoes WorldToLocal when the axes are orthonormal. With the same numbers, local (1,0)
        /// maps back to world (10+0, 0+1) = (10,1).
        /// </summary>
        public double[] LocalToWorld(double[] localPoint2d)
        {
            var localX = localPoint2d[0];
            var localY = localPoint2d[1];

            var worldX = TranslationX + localX * AxisXx + localY * AxisYx;
            var worldY = TranslationY + localX * AxisXy + localY * AxisYy;

            return new[] { worldX, worldY };
        }
    }
}
