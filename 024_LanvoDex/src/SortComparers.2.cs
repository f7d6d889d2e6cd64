/*
 * Builds non-generic IComparer objects that order ChildNode items by one measure taken from the
 * value each node's nfb() returns: a rectangle edge, a point coordinate, width, height, area,
 * aspect ratio, the __n5f9c4ab08cac7457e9111a30 value, or a Y-then-X point order. CreateComparer
 * and CreateFallbackComparer turn a PageElementSortDimensionEnum value into a new comparer
 * instance, and each of the seven dimensions the fallback factory accepts sorts in the opposite
 * direction to CreateComparer's comparer for that dimension. Every Compare runs the same steps:
 * check both operands with ChildNode.ney, return 0 if either nfb() result is a ContainerElement,
 * return 0 when ElementMath.anjk holds for the two measured values, and otherwise return -1 or 1
 * from a strict less-than test.
 */
using System;
using System.Collections;
using System.Drawing;

/// <summary>
/// Holds only static factories and private comparer classes; no comparer has fields, so each
/// instance is stateless and its result depends only on the two nodes passed in.
/// </summary>
internal class SortComparers
{
    /// <summary>
    /// Maps every one of the thirteen listed dimensions to a comparer; for the size-like ones
    /// (Height, Width, Area, Compactness) the result is smallest first, and for AspectRatio it is
    /// largest first.
    /// </summary>
    internal static IComparer CreateComparer(
      LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum A_0)
    {
      // Assigned in exactly one case branch, so a value that reaches the return has always come
      // from a matched case.
      IComparer comparer;
      switch (A_0)
      {
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top:
          comparer = new SortComparers.TopComparer();
          break;
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Bottom:
          comparer = new SortComparers.BottomComparer();
          break;
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left:
          comparer = new SortComparers.LeftComparer();
          break;
        // Center orders by the X of kpp(), not by the X of __n670671cd97404156226e5079(); that
        // second point is what MassCenterX uses.
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Center:
          comparer = new SortComparers.CenterXComparer();
          break;
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.MassCenterY:
          comparer = new SortComparers.MassCenterYComparer();
          break;
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Right:
          comparer = new SortComparers.RightComparer();
          break;
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.MassCenterX:
          comparer = new SortComparers.MassCenterXComparer();
          break;
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Height:
          comparer = new SortComparers.HeightComparer();
          break;
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Width:
          comparer = new SortComparers.WidthComparer();
          break;
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Area:
          comparer = new SortComparers.AreaComparer();
          break;
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.AspectRatio:
          comparer = new SortComparers.AspectRatioComparer();
          break;
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Compactness:
          comparer = new SortComparers.CompactnessComparer();
          break;
        // Default sorts by a reading-style order, comparing Y first and X only on a tie, so it is
        // not the same as any single-axis dimension.
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default:
          comparer = new SortComparers.CenterDistanceComparer();
          break;
        // Any other enum value, including one added to the enum later without a case here, fails
        // at creation time rather than during a sort.
        default:
          throw new InvalidOperationException();
      }
      return comparer;
    }

    /// <summary>
    /// Accepts only Bottom, Right, Width, Height, Area, AspectRatio and Compactness, and returns
    /// each one reversed compared with CreateComparer; Top, Left, Center, MassCenterX, MassCenterY
    /// and Default reach the throw below.
    /// </summary>
    internal static IComparer CreateFallbackComparer(
      LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum A_0)
    {
      IComparer comparer;
      switch (A_0)
      {
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Bottom:
          comparer = new SortComparers.BottomEdgeComparer();
          break;
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Right:
          comparer = new SortComparers.RightEdgeComparer();
          break;
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Width:
          comparer = new SortComparers.WidthOrderComparer();
          break;
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Height:
          comparer = new SortComparers.HeightOrderComparer();
          break;
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Area:
          comparer = new SortComparers.AreaOrderComparer();
          break;
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.AspectRatio:
          comparer = new SortComparers.AspectRatioOrderComparer();
          break;
        case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Compactness:
          comparer = new SortComparers.CompactnessOrderComparer();
          break;
        // Callers must only pass one of the seven dimensions above, or catch
        // InvalidOperationException.
        default:
          throw new InvalidOperationException();
      }
      return comparer;
    }

    /// <summary>
    /// Sorts by the Left of the __n7902699be42c8a8e46fbbb45() rectangle, smallest first: Left 10
    /// against Left 25 returns -1.
    /// </summary>
    private class LeftComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        // Using as means an operand that is not a ChildNode becomes null here instead of failing
        // with a cast exception, so the check below sees it.
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        // Raises ArgumentException when ChildNode.ney holds for either operand against null,
        // before any nfb() call is made.
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        // A ContainerElement on either side is reported as equal to everything, so containers keep
        // no defined position relative to other elements.
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        float left1 = first.nfb().__n7902699be42c8a8e46fbbb45().Left;
        float left2 = second.nfb().__n7902699be42c8a8e46fbbb45().Left;
        // When ElementMath.anjk holds, the pair is reported equal and the less-than test is
        // skipped.
        if (ElementMath.anjk(left1, left2))
          return 0;
        // Never returns 0 from here; any pair not ordered by less-than, including equal values
        // that anjk did not match, yields 1.
        return left1 < left2 ? -1 : 1;
      }
    }

    /// <summary>
    /// Sorts by the Right of the __n7902699be42c8a8e46fbbb45() rectangle, smallest first; this is
    /// what CreateComparer returns for Right.
    /// </summary>
    private class RightComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        float right1 = first.nfb().__n7902699be42c8a8e46fbbb45().Right;
        float right2 = second.nfb().__n7902699be42c8a8e46fbbb45().Right;
        if (ElementMath.anjk(right1, right2))
          return 0;
        return right1 < right2 ? -1 : 1;
      }
    }

    /// <summary>
    /// Same measure as RightComparer with the signs swapped, so Right 40 before Right 30: comparing
    /// 30 against 40 returns 1.
    /// </summary>
    private class RightEdgeComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        float right1 = first.nfb().__n7902699be42c8a8e46fbbb45().Right;
        float right2 = second.nfb().__n7902699be42c8a8e46fbbb45().Right;
        if (ElementMath.anjk(right1, right2))
          return 0;
        // The swapped ternary is the only difference from RightComparer; everything above it is
        // identical.
        return right1 < right2 ? 1 : -1;
      }
    }

    /// <summary>
    /// Orders by the X of kpp(), smallest first, with the same guards as the edge comparers.
    /// </summary>
    private class CenterXComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        float x1 = first.nfb().kpp().X;
        float x2 = second.nfb().kpp().X;
        if (ElementMath.anjk(x1, x2))
          return 0;
        return x1 < x2 ? -1 : 1;
      }
    }

    /// <summary>
    /// Sorts by Top ascending; no reversed form exists, so CreateFallbackComparer rejects Top.
    /// </summary>
    private class TopComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        float top1 = first.nfb().__n7902699be42c8a8e46fbbb45().Top;
        float top2 = second.nfb().__n7902699be42c8a8e46fbbb45().Top;
        if (ElementMath.anjk(top1, top2))
          return 0;
        return top1 < top2 ? -1 : 1;
      }
    }

    /// <summary>
    /// Sorts by Bottom ascending; CreateComparer returns this for Bottom.
    /// </summary>
    private class BottomComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        float bottom1 = first.nfb().__n7902699be42c8a8e46fbbb45().Bottom;
        float bottom2 = second.nfb().__n7902699be42c8a8e46fbbb45().Bottom;
        if (ElementMath.anjk(bottom1, bottom2))
          return 0;
        return bottom1 < bottom2 ? -1 : 1;
      }
    }

    /// <summary>
    /// Reversed Bottom order from CreateFallbackComparer: the element whose Bottom is larger is
    /// placed first.
    /// </summary>
    private class BottomEdgeComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        float bottom1 = first.nfb().__n7902699be42c8a8e46fbbb45().Bottom;
        float bottom2 = second.nfb().__n7902699be42c8a8e46fbbb45().Bottom;
        if (ElementMath.anjk(bottom1, bottom2))
          return 0;
        return bottom1 < bottom2 ? 1 : -1;
      }
    }

    /// <summary>
    /// Orders by the X of __n670671cd97404156226e5079(), smallest first.
    /// </summary>
    private class MassCenterXComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        float x1 = first.nfb().__n670671cd97404156226e5079().X;
        float x2 = second.nfb().__n670671cd97404156226e5079().X;
        if (ElementMath.anjk(x1, x2))
          return 0;
        return x1 < x2 ? -1 : 1;
      }
    }

    /// <summary>
    /// Orders by the Y of __n670671cd97404156226e5079(), smallest first; the X of that point is not
    /// consulted even on a tie.
    /// </summary>
    private class MassCenterYComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        float y1 = first.nfb().__n670671cd97404156226e5079().Y;
        float y2 = second.nfb().__n670671cd97404156226e5079().Y;
        if (ElementMath.anjk(y1, y2))
          return 0;
        return y1 < y2 ? -1 : 1;
      }
    }

    /// <summary>
    /// Sorts by Width times Height, smallest first: a 4 by 5 rectangle (20) precedes a 3 by 8 one
    /// (24).
    /// </summary>
    private class AreaComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        RectangleF rectangleF1 = first.nfb().__n7902699be42c8a8e46fbbb45();
        RectangleF rectangleF2 = second.nfb().__n7902699be42c8a8e46fbbb45();
        // The product is computed in float, so anjk receives the rounded result rather than the
        // exact area.
        float f1 = rectangleF1.Width * rectangleF1.Height;
        float f2 = rectangleF2.Width * rectangleF2.Height;
        if (ElementMath.anjk(f1, f2))
          return 0;
        return f1 < f2 ? -1 : 1;
      }
    }

    /// <summary>
    /// Reversed area order: with areas 20 and 24, comparing the 20 against the 24 returns 1,
    /// putting the larger first.
    /// </summary>
    private class AreaOrderComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        RectangleF rectangleF1 = first.nfb().__n7902699be42c8a8e46fbbb45();
        RectangleF rectangleF2 = second.nfb().__n7902699be42c8a8e46fbbb45();
        float f1 = rectangleF1.Width * rectangleF1.Height;
        float f2 = rectangleF2.Width * rectangleF2.Height;
        if (ElementMath.anjk(f1, f2))
          return 0;
        return f1 < f2 ? 1 : -1;
      }
    }

    /// <summary>
    /// Sorts by rectangle Height, smallest first.
    /// </summary>
    private class HeightComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        float height1 = first.nfb().__n7902699be42c8a8e46fbbb45().Height;
        float height2 = second.nfb().__n7902699be42c8a8e46fbbb45().Height;
        if (ElementMath.anjk(height1, height2))
          return 0;
        return height1 < height2 ? -1 : 1;
      }
    }

    /// <summary>
    /// Sorts by rectangle Height, largest first; only the ternary differs from HeightComparer.
    /// </summary>
    private class HeightOrderComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        float height1 = first.nfb().__n7902699be42c8a8e46fbbb45().Height;
        float height2 = second.nfb().__n7902699be42c8a8e46fbbb45().Height;
        if (ElementMath.anjk(height1, height2))
          return 0;
        return height1 < height2 ? 1 : -1;
      }
    }

    /// <summary>
    /// Sorts by rectangle Width, smallest first.
    /// </summary>
    private class WidthComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        float width1 = first.nfb().__n7902699be42c8a8e46fbbb45().Width;
        float width2 = second.nfb().__n7902699be42c8a8e46fbbb45().Width;
        if (ElementMath.anjk(width1, width2))
          return 0;
        return width1 < width2 ? -1 : 1;
      }
    }

    /// <summary>
    /// Sorts by rectangle Width, largest first; only the ternary differs from WidthComparer.
    /// </summary>
    private class WidthOrderComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        float width1 = first.nfb().__n7902699be42c8a8e46fbbb45().Width;
        float width2 = second.nfb().__n7902699be42c8a8e46fbbb45().Width;
        if (ElementMath.anjk(width1, width2))
          return 0;
        return width1 < width2 ? 1 : -1;
      }
    }

    /// <summary>
    /// Sorts by Width divided by Height, largest first even though CreateComparer returns it: ratio
    /// 2.0 (8 by 4) against 0.5 (2 by 4) gives num1 greater, so it returns -1 and the wide element
    /// comes first.
    /// </summary>
    private class AspectRatioComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        // RectangleF.IsEmpty is true when Width or Height is zero or negative, so this throw keeps
        // the division below from using a zero or negative Height.
        if (first.nfb().__n7902699be42c8a8e46fbbb45().IsEmpty || second.nfb().__n7902699be42c8a8e46fbbb45().IsEmpty)
          throw new ArgumentException();
        // The rectangle is fetched again after the IsEmpty test, so the ratio uses a second call
        // to __n7902699be42c8a8e46fbbb45() rather than the value already checked.
        RectangleF rectangleF1 = first.nfb().__n7902699be42c8a8e46fbbb45();
        RectangleF rectangleF2 = second.nfb().__n7902699be42c8a8e46fbbb45();
        float num1 = rectangleF1.Width / rectangleF1.Height;
        float num2 = rectangleF2.Width / rectangleF2.Height;
        if (ElementMath.anjk(num1, num2))
          return 0;
        return num1 < num2 ? 1 : -1;
      }
    }

    /// <summary>
    /// Aspect ratio in ascending order, the reverse of AspectRatioComparer; CreateFallbackComparer
    /// returns this for AspectRatio.
    /// </summary>
    private class AspectRatioOrderComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        // Same empty-rectangle guard as AspectRatioComparer, raised after the ContainerElement
        // check, so a container with an empty rectangle still yields 0 instead of throwing.
        if (first.nfb().__n7902699be42c8a8e46fbbb45().IsEmpty || second.nfb().__n7902699be42c8a8e46fbbb45().IsEmpty)
          throw new ArgumentException();
        RectangleF rectangleF1 = first.nfb().__n7902699be42c8a8e46fbbb45();
        RectangleF rectangleF2 = second.nfb().__n7902699be42c8a8e46fbbb45();
        float num1 = rectangleF1.Width / rectangleF1.Height;
        float num2 = rectangleF2.Width / rectangleF2.Height;
        if (ElementMath.anjk(num1, num2))
          return 0;
        return num1 < num2 ? -1 : 1;
      }
    }

    /// <summary>
    /// Orders by the __nd4735e3a265e16eee03f5971() point, by Y first and then by X. With (5, 10)
    /// against (3, 10), Y ties under anjk, X differs by 2, so it returns 1 and (3, 10) sorts first.
    /// </summary>
    private class CenterDistanceComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        PointF pointF1 = first.nfb().__nd4735e3a265e16eee03f5971();
        PointF pointF2 = second.nfb().__nd4735e3a265e16eee03f5971();
        // Y decides whenever anjk does not match the two Y values; only a Y tie falls through to
        // X.
        if (!ElementMath.anjk(pointF1.Y, pointF2.Y))
        {
          float num2 = pointF1.Y - pointF2.Y;
          // The sign of the difference gives the order; a zero difference that anjk did not match
          // still returns 1.
          return num2 < 0f ? -1 : 1;
        }
        if (!ElementMath.anjk(pointF1.X, pointF2.X))
        {
          float num1 = pointF1.X - pointF2.X;
          return num1 < 0f ? -1 : 1;
        }
        // Reached only when anjk holds for both coordinates, meaning the two points compare equal.
        return 0;
      }
    }

    /// <summary>
    /// Orders by the __n5f9c4ab08cac7457e9111a30() value of each nfb() result, smallest first.
    /// </summary>
    private class CompactnessComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        // The value is computed again for the less-than test below, so each Compare calls it up to
        // four times.
        if (ElementMath.anjk(first.nfb().__n5f9c4ab08cac7457e9111a30(), second.nfb().__n5f9c4ab08cac7457e9111a30()))
          return 0;
        return first.nfb().__n5f9c4ab08cac7457e9111a30() < second.nfb().__n5f9c4ab08cac7457e9111a30() ? -1 : 1;
      }
    }

    /// <summary>
    /// Reversed form of CompactnessComparer: larger __n5f9c4ab08cac7457e9111a30() values come
    /// first.
    /// </summary>
    private class CompactnessOrderComparer : IComparer
    {
      public int Compare(object A_0, object A_1)
      {
        ChildNode first = A_0 as ChildNode;
        ChildNode second = A_1 as ChildNode;
        if (ChildNode.ney(first, (ChildNode) null) || ChildNode.ney(second, (ChildNode) null))
          throw new ArgumentException();
        if ((object) first.nfb() is ContainerElement || (object) second.nfb() is ContainerElement)
          return 0;
        if (ElementMath.anjk(first.nfb().__n5f9c4ab08cac7457e9111a30(), second.nfb().__n5f9c4ab08cac7457e9111a30()))
          return 0;
        // Only this ternary differs from CompactnessComparer; the guards and the anjk tie test are
        // the same.
        return first.nfb().__n5f9c4ab08cac7457e9111a30() < second.nfb().__n5f9c4ab08cac7457e9111a30() ? 1 : -1;
      }
    }
}
