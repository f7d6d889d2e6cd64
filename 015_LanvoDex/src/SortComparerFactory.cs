/*
 * Turns a sort dimension into an IComparer that orders Cursor objects by one number taken from the
 * page element each cursor points to. CreateSortComparer covers every named dimension, while
 * CreateAlternateSortComparer covers only the seven dimensions that have a fallback class, and
 * each fallback orders the same value in the opposite direction to its primary counterpart. Every
 * nested comparer follows one pattern: cast both arguments to Cursor and reject missing ones,
 * treat any EmptyElement as equal, read a value from Element(), then compare with
 * GeometryUtil.AreClose so near-equal values give 0. None of the comparers holds fields, so a
 * returned instance carries no state between calls.
 */
using System;
using System.Collections;
using System.Drawing;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

/// <summary>
/// Builds an <see cref="IComparer"/> for the specified <see cref="PageElementSortDimensionEnum"/>.
/// </summary>
internal class SortComparerFactory
{

    /// <summary>
    /// Returns a new comparer for any named dimension. Default maps to the origin comparer that
    /// orders by Y and then X, and Center sorts only on the X coordinate of Center(). Any value
    /// outside the listed cases, such as an integer cast to the enum, reaches the default branch
    /// and throws InvalidOperationException, so a caller never receives a null comparer.
    /// </summary>
    internal static IComparer CreateSortComparer( PageElementSortDimensionEnum dimension )
    {
        IComparer comparer;

        switch( dimension )
        {
            case PageElementSortDimensionEnum.Default:
                comparer = new PointPositionComparer();
                break;

            case PageElementSortDimensionEnum.Top:
                comparer = new TopEdgeComparer();
                break;

            case PageElementSortDimensionEnum.Bottom:
                comparer = new BottomEdgeComparer();
                break;

            case PageElementSortDimensionEnum.Left:
                comparer = new LeftEdgeComparer();
                break;

            case PageElementSortDimensionEnum.Right:
                comparer = new RightEdgeComparer();
                break;

            case PageElementSortDimensionEnum.Center:
                comparer = new CenterXComparer();
                break;

            case PageElementSortDimensionEnum.MassCenterX:
                comparer = new MassCenterXComparer();
                break;

            case PageElementSortDimensionEnum.MassCenterY:
                comparer = new MassCenterYComparer();
                break;

            case PageElementSortDimensionEnum.Height:
                comparer = new HeightComparer();
                break;

            case PageElementSortDimensionEnum.Width:
                comparer = new WidthComparer();
                break;

            case PageElementSortDimensionEnum.Area:
                comparer = new AreaComparer();
                break;

            case PageElementSortDimensionEnum.AspectRatio:
                comparer = new AspectRatioComparer();
                break;

            case PageElementSortDimensionEnum.Compactness:
                comparer = new CompactnessComparer();
                break;

            // Thrown for any value the cases above do not name; comparer is definitely assigned
            // only because every other path either sets it or throws.
            default:
                throw new InvalidOperationException( PdfNamedAction.DecodeString( "", 8 ) );
        }

        return comparer;
    }

    /// <summary>
    /// Picks the fallback comparer for a dimension, which sorts the same quantity as
    /// CreateSortComparer but in reverse. For Bottom, Right, Height, Width, Area and Compactness
    /// that means descending, while for AspectRatio it means ascending because the primary aspect
    /// comparer is already descending. Default, Top, Left, Center, MassCenterX and MassCenterY have
    /// no fallback here and throw, so ask for an alternate only when the dimension is one of the
    /// seven listed.
    /// </summary>
    internal static IComparer CreateAlternateSortComparer( PageElementSortDimensionEnum dimension )
    {
        IComparer comparer;

        switch( dimension )
        {
            case PageElementSortDimensionEnum.Bottom:
                comparer = new BottomEdgeFallbackComparer();
                break;

            case PageElementSortDimensionEnum.Right:
                comparer = new RightEdgeFallbackComparer();
                break;

            case PageElementSortDimensionEnum.Height:
                comparer = new HeightFallbackComparer();
                break;

            case PageElementSortDimensionEnum.Width:
                comparer = new WidthFallbackComparer();
                break;

            case PageElementSortDimensionEnum.Area:
                comparer = new AreaFallbackComparer();
                break;

            case PageElementSortDimensionEnum.AspectRatio:
                comparer = new AspectRatioFallbackComparer();
                break;

            case PageElementSortDimensionEnum.Compactness:
                comparer = new CompactnessFallbackComparer();
                break;

            // Reached by every dimension without a fallback class, including ones that
            // CreateSortComparer accepts.
            default:
                throw new InvalidOperationException( PdfNamedAction.DecodeString( "", 8 ) );
        }

        return comparer;
    }

    /// <summary>
    /// Sorts by left
    /// </summary>
    private class LeftEdgeComparer :
        IComparer
    {

        /// <summary>
        /// Orders two cursors by the Left of their element's Area(), ascending: lefts 12 and 30
        /// give -1, so the element at 12 comes first.
        /// </summary>
        public int Compare( object x, object y )
        {
            // The as casts turn any argument that is not a Cursor into null. That result is then
            // tested with Cursor.AreEqual against null, and ArgumentException is thrown when the
            // test holds for either side.
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 14 ) );

            // An EmptyElement on either side makes the pair compare equal whatever the other
            // element's geometry is, so where empty elements land after sorting depends on the
            // sort algorithm rather than on any value.
            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            float firstValue = first.Element().Area().Left;
            float secondValue = second.Element().Area().Left;

            // The AreClose test comes first, so two values within GeometryUtil's tolerance return
            // 0 even if one is strictly smaller; only values it does not treat as close reach the
            // -1 or 1 branches.
            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? -1 :
                         1;
        }

    } // class

    /// <summary>
    /// Sorts by right
    /// </summary>
    private class RightEdgeComparer :
        IComparer
    {

        /// <summary>
        /// Same pattern as the left comparer but on Area().Right, ascending: rights 50 and 40 give
        /// 1, which places the element ending at 40 first.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 3 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            float firstValue = first.Element().Area().Right;
            float secondValue = second.Element().Area().Right;

            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? -1 :
                         1;
        }

    } // class

    /// <summary>
    /// Sorts by right, descending
    /// </summary>
    private class RightEdgeFallbackComparer :
        IComparer
    {

        /// <summary>
        /// Reverses RightEdgeComparer so that the element whose right edge lies further along comes
        /// first: rights 50 and 40 give -1 here.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 17 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            float firstValue = first.Element().Area().Right;
            float secondValue = second.Element().Area().Right;

            // Swapping the -1 and 1 results relative to RightEdgeComparer is the only difference;
            // a tie still returns 0.
            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? 1 :
                         -1;
        }

    } // class

    /// <summary>
    /// Sorts by center X
    /// </summary>
    private class CenterXComparer :
        IComparer
    {

        /// <summary>
        /// Orders by the X coordinate of the element's Center(), ascending. The center's Y plays no
        /// part, so elements with different center Y but close center X compare equal.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 14 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            float firstValue = first.Element().Center().X;
            float secondValue = second.Element().Center().X;

            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? -1 :
                         1;
        }

    } // class

    /// <summary>
    /// Sorts by top
    /// </summary>
    private class TopEdgeComparer :
        IComparer
    {

        /// <summary>
        /// Orders by Area().Top, ascending: with tops 5 and 20 the element at 5 comes first.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 16 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            float firstValue = first.Element().Area().Top;
            float secondValue = second.Element().Area().Top;

            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? -1 :
                         1;
        }

    } // class

    /// <summary>
    /// Sorts by bottom
    /// </summary>
    private class BottomEdgeComparer :
        IComparer
    {

        /// <summary>
        /// Orders by Area().Bottom, ascending. CreateSortComparer uses it for Bottom, while the
        /// alternate factory uses BottomEdgeFallbackComparer instead.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 16 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            float firstValue = first.Element().Area().Bottom;
            float secondValue = second.Element().Area().Bottom;

            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? -1 :
                         1;
        }

    } // class

    /// <summary>
    /// Sorts by bottom, descending
    /// </summary>
    private class BottomEdgeFallbackComparer :
        IComparer
    {

        /// <summary>
        /// Descending counterpart of BottomEdgeComparer: bottoms 80 and 60 return -1, so the
        /// element whose bottom is at 80 sorts first.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 7 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            float firstValue = first.Element().Area().Bottom;
            float secondValue = second.Element().Area().Bottom;

            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? 1 :
                         -1;
        }

    } // class

    /// <summary>
    /// Sorts by mass center X
    /// </summary>
    private class MassCenterXComparer :
        IComparer
    {

        /// <summary>
        /// Orders by the X of the element's Anchor() point, ascending, rather than by the Area()
        /// bounds that the edge comparers use.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 6 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            float firstValue = first.Element().Anchor().X;
            float secondValue = second.Element().Anchor().X;

            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? -1 :
                         1;
        }

    } // class

    /// <summary>
    /// Sorts by mass center Y
    /// </summary>
    private class MassCenterYComparer :
        IComparer
    {

        /// <summary>
        /// Same as MassCenterXComparer but on Anchor().Y. Neither anchor dimension has a fallback
        /// class, so the alternate factory throws for both.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 14 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            float firstValue = first.Element().Anchor().Y;
            float secondValue = second.Element().Anchor().Y;

            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? -1 :
                         1;
        }

    } // class

    /// <summary>
    /// Sorts by element area
    /// </summary>
    private class AreaComparer :
        IComparer
    {

        /// <summary>
        /// Orders by bounds area, ascending: a 4 by 3 box gives 12 and a 2 by 5 box gives 10, so
        /// the result is 1 and the smaller box comes first.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 18 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            // Width and Height are multiplied without a sign check, so a zero-height box gives 0
            // and compares equal to any other zero-area box within the AreClose tolerance.
            RectangleF firstBounds = first.Element().Area();
            float firstValue = firstBounds.Width * firstBounds.Height;
            RectangleF secondBounds = second.Element().Area();
            float secondValue = secondBounds.Width * secondBounds.Height;

            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? -1 :
                         1;
        }

    } // class

    /// <summary>
    /// Sorts by element area, descending
    /// </summary>
    private class AreaFallbackComparer :
        IComparer
    {

        /// <summary>
        /// Descending counterpart of AreaComparer: the 12 and 10 boxes above return -1 here, which
        /// puts the larger box first.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 12 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            RectangleF firstBounds = first.Element().Area();
            float firstValue = firstBounds.Width * firstBounds.Height;
            RectangleF secondBounds = second.Element().Area();
            float secondValue = secondBounds.Width * secondBounds.Height;

            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? 1 :
                         -1;
        }

    } // class

    /// <summary>
    /// Sorts by bounds height
    /// </summary>
    private class HeightComparer :
        IComparer
    {

        /// <summary>
        /// Orders by Area().Height, ascending: heights 14 and 9 return 1.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 10 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            float firstValue = first.Element().Area().Height;
            float secondValue = second.Element().Area().Height;

            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? -1 :
                         1;
        }

    } // class

    /// <summary>
    /// Sorts by bounds height, descending
    /// </summary>
    private class HeightFallbackComparer :
        IComparer
    {

        /// <summary>
        /// Descending by height, the reverse of HeightComparer: heights 14 and 9 return -1.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 4 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            float firstValue = first.Element().Area().Height;
            float secondValue = second.Element().Area().Height;

            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? 1 :
                         -1;
        }

    } // class

    /// <summary>
    /// Sorts by bounds width
    /// </summary>
    private class WidthComparer :
        IComparer
    {

        /// <summary>
        /// Orders by Area().Width, ascending.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 2 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            float firstValue = first.Element().Area().Width;
            float secondValue = second.Element().Area().Width;

            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? -1 :
                         1;
        }

    } // class

    /// <summary>
    /// Sorts by bounds width, descending
    /// </summary>
    private class WidthFallbackComparer :
        IComparer
    {

        /// <summary>
        /// Descending by width: widths 100 and 40 return -1, so the wider element sorts first.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 11 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            float firstValue = first.Element().Area().Width;
            float secondValue = second.Element().Area().Width;

            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? 1 :
                         -1;
        }

    } // class

    /// <summary>
    /// Sorts by bounds aspect ratio, descending
    /// </summary>
    private class AspectRatioComparer :
        IComparer
    {

        /// <summary>
        /// Orders by Width divided by Height, descending, so boxes that are wider than tall come
        /// first. This is the primary comparer for AspectRatio even though it sorts from high to
        /// low.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 10 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            // RectangleF.IsEmpty is true when Width or Height is zero or negative, so this check
            // keeps the division below from running on a zero height; such an element throws
            // ArgumentException instead of being placed.
            RectangleF firstBounds = first.Element().Area();
            if( firstBounds.IsEmpty )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 10 ) );

            RectangleF secondBounds = second.Element().Area();
            if( secondBounds.IsEmpty )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 10 ) );

            // Worked case: a 40 by 20 box gives 2 and a 30 by 30 box gives 1.
            float firstValue = firstBounds.Width / firstBounds.Height;
            float secondValue = secondBounds.Width / secondBounds.Height;

            // Because 2 is not less than 1 the result is -1, so the 40 by 20 box sorts ahead of
            // the square one; the 1 and -1 branches are swapped relative to the ascending
            // comparers.
            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? 1 :
                         -1;
        }

    } // class

    /// <summary>
    /// Sorts by bounds aspect ratio
    /// </summary>
    private class AspectRatioFallbackComparer :
        IComparer
    {

        /// <summary>
        /// Ascending aspect ratio, the alternate for AspectRatio. With the 40 by 20 and 30 by 30
        /// boxes it returns 1, so the square box comes first. It applies the same IsEmpty checks
        /// before dividing.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 19 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            RectangleF firstBounds = first.Element().Area();
            if( firstBounds.IsEmpty )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 19 ) );

            RectangleF secondBounds = second.Element().Area();
            if( secondBounds.IsEmpty )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 19 ) );

            float firstValue = firstBounds.Width / firstBounds.Height;
            float secondValue = secondBounds.Width / secondBounds.Height;

            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? -1 :
                         1;
        }

    } // class

    /// <summary>
    /// Sorts by origin, Y first, then X
    /// </summary>
    private class PointPositionComparer :
        IComparer
    {

        /// <summary>
        /// Orders by the element's Origin(), first by Y ascending, and falls back to X only when
        /// the two Y values are close.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 19 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            PointF firstOrigin = first.Element().Origin();
            PointF secondOrigin = second.Element().Origin();

            // Y decides the order unless AreClose treats the two Y values as equal: origins (10,
            // 5) and (2, 8) give 5 - 8 < 0 and return -1 without looking at X.
            if( !GeometryUtil.AreClose( firstOrigin.Y, secondOrigin.Y ) )
            {
                if( firstOrigin.Y - secondOrigin.Y < 0f )
                    return -1;

                return 1;
            } // if

            // Reached only on a Y tie: origins (10, 5) and (2, 5) give 10 - 2, which is not
            // negative, so the result is 1 and the origin at X 2 comes first.
            if( !GeometryUtil.AreClose( firstOrigin.X, secondOrigin.X ) )
            {
                if( firstOrigin.X - secondOrigin.X < 0f )
                    return -1;

                return 1;
            } // if

            // Both coordinates close means the two positions count as equal.
            return 0;
        }

    } // class

    /// <summary>
    /// Sorts by compactness
    /// </summary>
    private class CompactnessComparer :
        IComparer
    {

        /// <summary>
        /// Orders by the float returned by the element's Margin(), ascending; the value is compared
        /// as is, with no further arithmetic.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 10 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            float firstValue = first.Element().Margin();
            float secondValue = second.Element().Margin();

            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? -1 :
                         1;
        }

    } // class

    /// <summary>
    /// Sorts by compactness, descending
    /// </summary>
    private class CompactnessFallbackComparer :
        IComparer
    {

        /// <summary>
        /// Descending counterpart of CompactnessComparer, on the same Margin() value.
        /// </summary>
        public int Compare( object x, object y )
        {
            Cursor first = x as Cursor;
            Cursor second = y as Cursor;
            if( Cursor.AreEqual( first, null ) || Cursor.AreEqual( second, null ) )
                throw new ArgumentException( PdfNamedAction.DecodeString( "", 1 ) );

            if( first.Element() is EmptyElement || second.Element() is EmptyElement )
                return 0;

            float firstValue = first.Element().Margin();
            float secondValue = second.Element().Margin();

            // Margins 3 and 7 make 3 < 7 true and return 1, so the element with margin 7 sorts
            // first.
            return
                GeometryUtil.AreClose( firstValue, secondValue ) ? 0 :
                firstValue < secondValue                         ? 1 :
                         -1;
        }

    } // class

} // class
