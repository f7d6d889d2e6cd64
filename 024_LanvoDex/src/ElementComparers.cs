/*
 * Provides IComparer objects that order ElementWrapper items by one measure of each wrapper's
 * current element, such as an edge of its bounds, a point, a size, an area, a width-to-height
 * ratio or its Margin() value. A caller picks the measure through GetComparer or GetAltComparer,
 * passing a PageElementSortDimensionEnum value, and gets back a new comparer to use with a
 * non-generic sort. Every comparer follows the same steps: check the argument types, treat any
 * pair with a placeholder as tied, read one value from each side, and return 0 when
 * GeometryHelper3.AreEqual matches the two values, otherwise -1 or 1.
 */
using System;
using System.Collections;
using System.Drawing;

	/// <summary>
	/// Static factory holding the private comparer classes; none of the comparers keep state, so
	/// each instance it returns can be reused.
	/// </summary>
	internal class ElementComparers
	{
/// <summary>
/// Maps a sort dimension to a new comparer; for every measure except AspectRatio, smaller values
/// sort first.
/// </summary>
internal static IComparer GetComparer(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum dimension)
{
IComparer result;
switch(dimension)
{
// Default sorts by Location(), comparing Y first and then X.
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Default:
result=new DefaultComparer();
break;
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Top:
result=new TopComparer();
break;
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Bottom:
result=new BottomComparer();
break;
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Left:
result=new LeftComparer();
break;
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Right:
result=new RightComparer();
break;
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Center:
result=new CenterComparer();
break;
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.MassCenterX:
result=new MassCenterXComparer();
break;
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.MassCenterY:
result=new MassCenterYComparer();
break;
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Width:
result=new WidthComparer();
break;
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Height:
result=new HeightComparer();
break;
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Area:
result=new AreaComparer();
break;
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.AspectRatio:
result=new AspectRatioComparer();
break;
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Compactness:
result=new CompactnessComparer();
break;
// A dimension with no case here throws rather than returning null.
default:
throw new System.InvalidOperationException();
}
return result;
}

/// <summary>
/// Gives the opposite direction for the seven dimensions listed below.
/// </summary>
internal static IComparer GetAltComparer(LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum dimension)
{
IComparer result;
switch(dimension)
{
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Bottom:
result=new BottomAltComparer();
break;
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Right:
result=new RightOrderComparer();
break;
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Width:
result=new WidthAltComparer();
break;
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Height:
result=new HeightAltComparer();
break;
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Area:
result=new AreaAltComparer();
break;
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.AspectRatio:
result=new AspectRatioAltComparer();
break;
case LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement.PageElementSortDimensionEnum.Compactness:
result=new CompactnessAltComparer();
break;
// Default, Top, Left, Center, MassCenterX and MassCenterY have no case here, so they throw
// InvalidOperationException.
default:
throw new System.InvalidOperationException();
}
return result;
}

	/// <summary>
	/// Orders by the left edge of Bounds(), smaller values first.
	/// </summary>
	private class LeftComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
// A null argument, or one that is not an ElementWrapper, makes the `as` cast yield null, which
// throws ArgumentException.
if(first==null||second==null)
throw new ArgumentException();
// When either side wraps a PlaceholderElement the pair counts as equal, so placeholders add no
// ordering of their own and their bounds are never read.
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
RectangleF firstBounds=first.GetCurrent().Bounds();
RectangleF secondBounds=second.GetCurrent().Bounds();
// Values that GeometryHelper3.AreEqual accepts as equal count as tied; only then is the strict
// less-than test used to choose -1 or 1.
if(GeometryHelper3.AreEqual(firstBounds.Left,secondBounds.Left))
return 0;
return firstBounds.Left<secondBounds.Left?-1:1;
}
	}

	/// <summary>
	/// Orders by the right edge of Bounds(), smaller values first.
	/// </summary>
	private class RightComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
RectangleF firstBounds=first.GetCurrent().Bounds();
RectangleF secondBounds=second.GetCurrent().Bounds();
if(GeometryHelper3.AreEqual(firstBounds.Right,secondBounds.Right))
return 0;
return firstBounds.Right<secondBounds.Right?-1:1;
}
	}

	/// <summary>
	/// Reverse of RightComparer, returned by GetAltComparer for Right: the element with the larger
	/// right edge sorts first.
	/// </summary>
	private class RightOrderComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
RectangleF firstBounds=first.GetCurrent().Bounds();
RectangleF secondBounds=second.GetCurrent().Bounds();
if(GeometryHelper3.AreEqual(firstBounds.Right,secondBounds.Right))
return 0;
// Example: Right values of 50 and 80 give 1, so the element with 80 comes first.
return firstBounds.Right<secondBounds.Right?1:-1;
}
	}

	/// <summary>
	/// Compares only the X coordinate of Center(); the Y coordinate is ignored.
	/// </summary>
	private class CenterComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
PointF firstCenter=first.GetCurrent().Center();
PointF secondCenter=second.GetCurrent().Center();
if(GeometryHelper3.AreEqual(firstCenter.X,secondCenter.X))
return 0;
return firstCenter.X<secondCenter.X?-1:1;
}
	}

	/// <summary>
	/// Orders by the top edge of Bounds(), smaller values first.
	/// </summary>
	private class TopComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
RectangleF firstBounds=first.GetCurrent().Bounds();
RectangleF secondBounds=second.GetCurrent().Bounds();
if(GeometryHelper3.AreEqual(firstBounds.Top,secondBounds.Top))
return 0;
return firstBounds.Top<secondBounds.Top?-1:1;
}
	}

	/// <summary>
	/// Orders by the bottom edge of Bounds(), smaller values first.
	/// </summary>
	private class BottomComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
RectangleF firstBounds=first.GetCurrent().Bounds();
RectangleF secondBounds=second.GetCurrent().Bounds();
if(GeometryHelper3.AreEqual(firstBounds.Bottom,secondBounds.Bottom))
return 0;
return firstBounds.Bottom<secondBounds.Bottom?-1:1;
}
	}

	/// <summary>
	/// Reverse of BottomComparer: the larger bottom edge sorts first.
	/// </summary>
	private class BottomAltComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
RectangleF firstBounds=first.GetCurrent().Bounds();
RectangleF secondBounds=second.GetCurrent().Bounds();
if(GeometryHelper3.AreEqual(firstBounds.Bottom,secondBounds.Bottom))
return 0;
return firstBounds.Bottom<secondBounds.Bottom?1:-1;
}
	}

	/// <summary>
	/// Sorts on the X coordinate of Origin(), smaller first.
	/// </summary>
	private class MassCenterXComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
PointF firstOrigin=first.GetCurrent().Origin();
PointF secondOrigin=second.GetCurrent().Origin();
if(GeometryHelper3.AreEqual(firstOrigin.X,secondOrigin.X))
return 0;
return firstOrigin.X<secondOrigin.X?-1:1;
}
	}

	/// <summary>
	/// Sorts on the Y coordinate of Origin(), smaller first.
	/// </summary>
	private class MassCenterYComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
PointF firstOrigin=first.GetCurrent().Origin();
PointF secondOrigin=second.GetCurrent().Origin();
if(GeometryHelper3.AreEqual(firstOrigin.Y,secondOrigin.Y))
return 0;
return firstOrigin.Y<secondOrigin.Y?-1:1;
}
	}

	/// <summary>
	/// Orders by bounds area, smaller first.
	/// </summary>
	private class AreaComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
RectangleF firstBounds=first.GetCurrent().Bounds();
RectangleF secondBounds=second.GetCurrent().Bounds();
// Area is Width times Height. Example: 10x20 gives 200 and 15x15 gives 225, so the result is -1.
float firstArea=firstBounds.Width*firstBounds.Height;
float secondArea=secondBounds.Width*secondBounds.Height;
if(GeometryHelper3.AreEqual(firstArea,secondArea))
return 0;
return firstArea<secondArea?-1:1;
}
	}

	/// <summary>
	/// Reverse of AreaComparer: the larger area sorts first.
	/// </summary>
	private class AreaAltComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
RectangleF firstBounds=first.GetCurrent().Bounds();
RectangleF secondBounds=second.GetCurrent().Bounds();
float firstArea=firstBounds.Width*firstBounds.Height;
float secondArea=secondBounds.Width*secondBounds.Height;
if(GeometryHelper3.AreEqual(firstArea,secondArea))
return 0;
return firstArea<secondArea?1:-1;
}
	}

	/// <summary>
	/// Orders by bounds height, smaller first.
	/// </summary>
	private class HeightComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
RectangleF firstBounds=first.GetCurrent().Bounds();
RectangleF secondBounds=second.GetCurrent().Bounds();
if(GeometryHelper3.AreEqual(firstBounds.Height,secondBounds.Height))
return 0;
return firstBounds.Height<secondBounds.Height?-1:1;
}
	}

	/// <summary>
	/// Reverse of HeightComparer: the taller element sorts first.
	/// </summary>
	private class HeightAltComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
RectangleF firstBounds=first.GetCurrent().Bounds();
RectangleF secondBounds=second.GetCurrent().Bounds();
if(GeometryHelper3.AreEqual(firstBounds.Height,secondBounds.Height))
return 0;
return firstBounds.Height<secondBounds.Height?1:-1;
}
	}

	/// <summary>
	/// Orders by bounds width, smaller first.
	/// </summary>
	private class WidthComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
RectangleF firstBounds=first.GetCurrent().Bounds();
RectangleF secondBounds=second.GetCurrent().Bounds();
if(GeometryHelper3.AreEqual(firstBounds.Width,secondBounds.Width))
return 0;
return firstBounds.Width<secondBounds.Width?-1:1;
}
	}

	/// <summary>
	/// Reverse of WidthComparer: the wider element sorts first.
	/// </summary>
	private class WidthAltComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
RectangleF firstBounds=first.GetCurrent().Bounds();
RectangleF secondBounds=second.GetCurrent().Bounds();
if(GeometryHelper3.AreEqual(firstBounds.Width,secondBounds.Width))
return 0;
return firstBounds.Width<secondBounds.Width?1:-1;
}
	}

	/// <summary>
	/// Sorts by width divided by height, and unlike the other plain comparers the larger ratio
	/// comes first.
	/// </summary>
	private class AspectRatioComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
RectangleF firstBounds=first.GetCurrent().Bounds();
// RectangleF.IsEmpty is true when width or height is zero or negative, so this check keeps the
// division below from using a zero height; such bounds throw instead.
if(firstBounds.IsEmpty)
throw new ArgumentException();
RectangleF secondBounds=second.GetCurrent().Bounds();
if(secondBounds.IsEmpty)
throw new ArgumentException();
// Example: 200x100 gives 2 and 100x100 gives 1.
float firstRatio=firstBounds.Width/firstBounds.Height;
float secondRatio=secondBounds.Width/secondBounds.Height;
if(GeometryHelper3.AreEqual(firstRatio,secondRatio))
return 0;
// With the ratios 2 and 1 from the example above, 2 is not less than 1, so the result is -1 and
// the wider shape sorts first.
return firstRatio<secondRatio?1:-1;
}
	}

	/// <summary>
	/// Same checks and ratio as AspectRatioComparer but in the opposite direction: the smaller
	/// width-to-height ratio sorts first.
	/// </summary>
	private class AspectRatioAltComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
RectangleF firstBounds=first.GetCurrent().Bounds();
if(firstBounds.IsEmpty)
throw new ArgumentException();
RectangleF secondBounds=second.GetCurrent().Bounds();
if(secondBounds.IsEmpty)
throw new ArgumentException();
float firstRatio=firstBounds.Width/firstBounds.Height;
float secondRatio=secondBounds.Width/secondBounds.Height;
if(GeometryHelper3.AreEqual(firstRatio,secondRatio))
return 0;
return firstRatio<secondRatio?-1:1;
}
	}

	/// <summary>
	/// Orders by Location(), by Y first and then by X, smaller first on each.
	/// </summary>
	private class DefaultComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
PointF firstLocation=first.GetCurrent().Location();
PointF secondLocation=second.GetCurrent().Location();
// The X coordinates are consulted only when the Y values match. Example: locations (5,10) and
// (3,10) share Y, so X decides and 5 - 3 > 0 returns 1.
if(!GeometryHelper3.AreEqual(firstLocation.Y,secondLocation.Y))
return firstLocation.Y-secondLocation.Y<0f?-1:1;
if(!GeometryHelper3.AreEqual(firstLocation.X,secondLocation.X))
return firstLocation.X-secondLocation.X<0f?-1:1;
// Both coordinates match, so the pair counts as tied.
return 0;
}
	}

	/// <summary>
	/// Orders by the value of Margin(), smaller first; Margin() is called again for the less-than
	/// test after the equality check.
	/// </summary>
	private class CompactnessComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
if(GeometryHelper3.AreEqual(first.GetCurrent().Margin(),second.GetCurrent().Margin()))
return 0;
return first.GetCurrent().Margin()<second.GetCurrent().Margin()?-1:1;
}
	}

	/// <summary>
	/// Reverse of CompactnessComparer: the larger Margin() value sorts first.
	/// </summary>
	private class CompactnessAltComparer : IComparer
	{
public int Compare(object x, object y)
{
ElementWrapper first=x as ElementWrapper;
ElementWrapper second=y as ElementWrapper;
if(first==null||second==null)
throw new ArgumentException();
if(first.GetCurrent() is PlaceholderElement||second.GetCurrent() is PlaceholderElement)
return 0;
if(GeometryHelper3.AreEqual(first.GetCurrent().Margin(),second.GetCurrent().Margin()))
return 0;
// Returns 1 when the first value is smaller, so larger values come first.
return first.GetCurrent().Margin()<second.GetCurrent().Margin()?1:-1;
}
	}
	}
