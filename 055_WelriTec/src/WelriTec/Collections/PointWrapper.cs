/*
 * Pairs a horizontal and a vertical sprᩮ value, fixed at construction because the fields are
 * readonly. The parameterless and integer constructors all chain through the Point constructor.
 * The parameterless one wraps the (0,0) coordinates of Point.Empty. ToString2 passes the text of
 * both parts to string.Format.
 */
namespace WelriTec.Collections
{
    using System.Drawing;

    internal class PointWrapper
    {
        private readonly sprᩮ horizontal;
        private readonly sprᩮ vertical;

        internal PointWrapper() : this(Point.Empty)
        {
        }

        internal PointWrapper(int x, int y) : this(new Point(x, y))
        {
        }

        /// <summary>
        /// Every integer-based construction path wraps each coordinate with false as the second
        /// sprᩮ argument. Only the two-sprᩮ constructor lets a caller choose otherwise.
        /// </summary>
        internal PointWrapper(Point point) : this(new sprᩮ(point.X, false), new sprᩮ(point.Y, false))
        {
        }

        internal PointWrapper(sprᩮ horizontalValue, sprᩮ verticalValue)
        {
            this.horizontal = horizontalValue;
            this.vertical = verticalValue;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal sprᩮ Horizontal()
        {
            return this.horizontal;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal sprᩮ Vertical()
        {
            return this.vertical;
        }

        public string ToString2()
        {
            // The parts appear in horizontal-then-vertical order as the format's first and second
            // arguments.
            return string.Format(ColumnCollection.b("", 2), this.Horizontal().ToString(), this.Vertical().ToString());
        }
    }
}
