/*
 * Holds four floating-point corner positions, an integer X/Y offset pair and an active flag, each
 * read through its own get method and changed through a matching set method. No method relates one
 * field to another, and each setter stores its value as given, so nothing keeps the corners
 * consistent with each other or with the offsets. Until set, the corners are (0,0), the offsets
 * are 0 and the flag is false.
 */
namespace WelriTec.Collections
{
    using System.Drawing;

    internal class CornerPoints
    {
        private PointF topLeft;
        private PointF topRight;
        private PointF bottomLeft;
        private PointF bottomRight;
        /// <summary>
        /// The offsets are whole numbers while the corners are floats, so any code combining them
        /// has to convert between the two.
        /// </summary>
        private int offsetX;
        private int offsetY;
        /// <summary>
        /// A newly built instance starts inactive, because a bool field defaults to false.
        /// </summary>
        private bool isActive;

        [System.Runtime.CompilerServices.SpecialName]
        internal PointF TopLeft()
        {
            return this.topLeft;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetTopLeft(PointF value)
        {
            this.topLeft = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal PointF TopRight()
        {
            return this.topRight;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetTopRight(PointF value)
        {
            this.topRight = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal PointF BottomLeft()
        {
            return this.bottomLeft;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetBottomLeft(PointF value)
        {
            this.bottomLeft = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal PointF BottomRight()
        {
            return this.bottomRight;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetBottomRight(PointF value)
        {
            this.bottomRight = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal int OffsetX()
        {
            return this.offsetX;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetOffsetX(int value)
        {
            this.offsetX = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal int OffsetY()
        {
            return this.offsetY;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetOffsetY(int value)
        {
            this.offsetY = value;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal bool IsActive()
        {
            return this.isActive;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetIsActive(bool value)
        {
            this.isActive = value;
        }
    }
}
