/*
 * Static WPF helpers that read mouse button state, build, clip and clamp rectangles, points and
 * sizes, test and clear integer bit flags, convert strings through type converters, and search up
 * the element tree for locally set dependency property values. The tree walks go to the visual
 * parent for Visual nodes and to the logical parent otherwise, so one walk can cross both trees.
 * The only shared state is a cached reflection field used when changing the client-area animation
 * setting.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

internal class WpfHelper
{
    #region 字段
    /// <summary>
    /// Filled on the first call to SetClientAreaAnimationEnabled that needs a change, then reused;
    /// it is static and not locked.
    /// </summary>
    private static FieldInfo clientAreaAnimationField;
    #endregion

    #region 方法

    /// <summary>
    /// Buttons are checked in a fixed order (left, middle, right, X1, X2) and the first pressed one
    /// is returned, so with left and right both down the result is Left; null when none is pressed.
    /// </summary>
    public static MouseButton? GetPressedButton(MouseEventArgs e)
    {
        if ((e.LeftButton == MouseButtonState.Pressed))
        {
            return MouseButton.Left;
        }
        if ((e.MiddleButton == MouseButtonState.Pressed))
        {
            return MouseButton.Middle;
        }
        if ((e.RightButton == MouseButtonState.Pressed))
        {
            return MouseButton.Right;
        }
        if ((e.XButton1 == MouseButtonState.Pressed))
        {
            return MouseButton.XButton1;
        }
        if ((e.XButton2 == MouseButtonState.Pressed))
        {
            return MouseButton.XButton2;
        }
        return null;
    }

    public static MouseButton? GetCurrentPressedButton()
    {
        if ((Mouse.LeftButton == MouseButtonState.Pressed))
        {
            return MouseButton.Left;
        }
        if ((Mouse.MiddleButton == MouseButtonState.Pressed))
        {
            return MouseButton.Middle;
        }
        if ((Mouse.RightButton == MouseButtonState.Pressed))
        {
            return MouseButton.Right;
        }
        if ((Mouse.XButton1 == MouseButtonState.Pressed))
        {
            return MouseButton.XButton1;
        }
        if ((Mouse.XButton2 == MouseButtonState.Pressed))
        {
            return MouseButton.XButton2;
        }
        return null;
    }

    /// <summary>
    /// Size is a half-extent: center (10,10) with size (3,2) gives a rect at (7,8) that is 6 by 4.
    /// </summary>
    public static Rect CreateCenteredRect(Point center, Size size)
    {
        return new Rect((center.X - size.Width), (center.Y - size.Height), (size.Width*2), (size.Height*2));
    }

    /// <summary>
    /// The geometry is frozen so it cannot change once handed to the drawing context; each call
    /// pushes one clip, which the caller must balance with DrawingContext.Pop.
    /// </summary>
    public static void PushRectClip(DrawingContext drawingContext, Rect rect)
    {
        RectangleGeometry rectangleGeometry = new RectangleGeometry(rect);
        rectangleGeometry.Freeze();
        drawingContext.PushClip(rectangleGeometry);
    }

    /// <summary>
    /// Both tests must pass: the ticks elapsed since lastClickTime must not exceed
    /// DoubleClickSettings.b(), and point must lie in the rectangle CreateCenteredRect builds
    /// around lastClickPoint from DoubleClickSettings.a(), which doubles that size.
    /// </summary>
    public static bool IsWithinDoubleClick(Point point, int lastClickTime, Point lastClickPoint)
    {
        return ((Environment.TickCount - lastClickTime) <= DoubleClickSettings.b()) && WpfHelper.CreateCenteredRect(lastClickPoint, DoubleClickSettings.a()).Contains(point);
    }

    public static void PositionElement(UIElement element, Rect rect)
    {
        Canvas.SetLeft(element, rect.Left);
        Canvas.SetTop(element, rect.Top);
        Canvas.SetRight(element, rect.Right);
        Canvas.SetBottom(element, rect.Bottom);
    }

    /// <summary>
    /// Returns null when the clip is already a RectangleGeometry with the same rect, leaving it
    /// untouched; otherwise installs a new frozen clip and returns the old one, which is also null
    /// when there was none or it was not a RectangleGeometry.
    /// </summary>
    public static RectangleGeometry SetElementClip(UIElement element, Rect rect)
    {
        RectangleGeometry rectangleGeometry1 = element.Clip as RectangleGeometry;
        if (((rectangleGeometry1 != null) && (rectangleGeometry1.Rect == rect)))
        {
            return null;
        }
        RectangleGeometry rectangleGeometry2 = new RectangleGeometry(rect);
        rectangleGeometry2.Freeze();
        element.Clip = rectangleGeometry2;
        return rectangleGeometry1;
    }

    public static RectangleGeometry SetVisualClip(DrawingVisual drawingVisual, Rect rect)
    {
        RectangleGeometry rectangleGeometry1 = drawingVisual.Clip as RectangleGeometry;
        if (((rectangleGeometry1 != null) && (rectangleGeometry1.Rect == rect)))
        {
            return null;
        }
        RectangleGeometry rectangleGeometry2 = new RectangleGeometry(rect);
        rectangleGeometry2.Freeze();
        drawingVisual.Clip = rectangleGeometry2;
        return rectangleGeometry1;
    }

    public static bool IsClientAreaAnimationEnabled()
    {
        return SystemParameters.ClientAreaAnimation;
    }

    /// <summary>
    /// Returns early when the setting already matches, so reflection runs only for a real change;
    /// the value is written to a static non-public member of SystemParameters.
    /// </summary>
    public static void SetClientAreaAnimationEnabled(bool value)
    {
        if ((value == WpfHelper.IsClientAreaAnimationEnabled()))
        {
            return;
        }
        if ((clientAreaAnimationField == null))
        {
            clientAreaAnimationField = typeof(SystemParameters).GetField("", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.SetField);
        }
        clientAreaAnimationField.SetValue(null, value);
    }

    /// <summary>
    /// Edges may come in any order: CreateRectFromBounds(10, 0, 4, 5) swaps to (4, 0, 10, 5) and
    /// yields width 6, height 5; each swap recurses once, so at most two recursive calls happen
    /// before the rect is built.
    /// </summary>
    public static Rect CreateRectFromBounds(double left, double top, double right, double bottom)
    {
        if ((right < left))
        {
            return WpfHelper.CreateRectFromBounds(right, top, left, bottom);
        }
        if ((bottom < top))
        {
            return WpfHelper.CreateRectFromBounds(left, bottom, right, top);
        }
        // Checked after the edges are ordered, so an infinite left edge gives Rect.Empty instead
        // of a rect with an infinite origin.
        if ((double.IsInfinity(left)))
        {
            return Rect.Empty;
        }
        return new Rect(left, top, (right - left), (bottom - top));
    }

    /// <summary>
    /// With value 0b0110 and flags 0b0101 the masked result is 0b0100, so this returns true while
    /// HasAllFlags and HasNoFlags both return false.
    /// </summary>
    public static bool HasAnyFlag(int value, int flags)
    {
        return ((value & flags) != 0);
    }

    public static bool HasNoFlags(int value, int flags)
    {
        return ((value & flags) == 0);
    }

    public static bool HasAllFlags(int value, int flags)
    {
        return ((value & flags) == flags);
    }

    public static void ClearFlags(ref int value, int flags)
    {
        value &= ~flags;
    }

    /// <summary>
    /// The lower bound is applied first, so when min exceeds max the result is max: ClampInt(5, 10,
    /// 3) gives Max(5,10)=10, then Min(10,3)=3.
    /// </summary>
    public static int ClampInt(int value, int min, int max)
    {
        return Math.Min(Math.Max(value, min), max);
    }

    public static float ClampFloat(float value, float min, float max)
    {
        return Math.Min(Math.Max(value, min), max);
    }

    public static double ClampDouble(double value, double min, double max)
    {
        return Math.Min(Math.Max(value, min), max);
    }

    /// <summary>
    /// Point is a struct, so the caller's point is left unchanged; each axis is clamped on its own
    /// in the same min-then-max order as ClampInt.
    /// </summary>
    public static Point ClampPoint(Point point, Point min, Point max)
    {
        point.X = Math.Min(Math.Max(point.X, min.X), max.X);
        point.Y = Math.Min(Math.Max(point.Y, min.Y), max.Y);
        return point;
    }

    public static Point ClampPointToRect(Point point, Rect rect)
    {
        return WpfHelper.ClampPoint(point, rect.Location, new Point(rect.Right, rect.Bottom));
    }

    public static Point MinPoint(Point point1, Point point2)
    {
        point1.X = Math.Min(point1.X, point2.X);
        point1.Y = Math.Min(point1.Y, point2.Y);
        return point1;
    }

    public static Point MaxPoint(Point point1, Point point2)
    {
        point1.X = Math.Max(point1.X, point2.X);
        point1.Y = Math.Max(point1.Y, point2.Y);
        return point1;
    }

    public static Size MinSize(Size size1, Size size2)
    {
        size1.Width = Math.Min(size1.Width, size2.Width);
        size1.Height = Math.Min(size1.Height, size2.Height);
        return size1;
    }

    public static Size MaxSize(Size size1, Size size2)
    {
        size1.Width = Math.Max(size1.Width, size2.Width);
        size1.Height = Math.Max(size1.Height, size2.Height);
        return size1;
    }

    /// <summary>
    /// Starts at element itself and returns the first value set locally (ReadLocalValue not
    /// UnsetValue), so styled or inherited values do not count; defaultValue is returned once the
    /// root is passed without a match.
    /// </summary>
    public static object FindInheritedValue(DependencyObject element, DependencyProperty property, object defaultValue)
    {
        do
        {
            if (element.ReadLocalValue(property) != DependencyProperty.UnsetValue)
            {
                return element.GetValue(property);
            }
            element = ((element is Visual) ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element));
        }
        while ((element != null));
        return defaultValue;
    }

    /// <summary>
    /// An element matches only when both property and fallbackProperty are set locally on it, and
    /// then the value of property is returned; elements with only one of the two set are skipped.
    /// </summary>
    public static object FindInheritedValueWithFallback(DependencyObject element, DependencyProperty property, DependencyProperty fallbackProperty, object defaultValue)
    {
        do
        {
            if ((element.ReadLocalValue(property) != DependencyProperty.UnsetValue) && (element.ReadLocalValue(fallbackProperty) != DependencyProperty.UnsetValue))
            {
                return element.GetValue(property);
            }
            element = ((element is Visual) ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element));
        }
        while ((element != null));
        return defaultValue;
    }

    /// <summary>
    /// On a match owner is the element holding the local value; when none is found the loop ends
    /// with owner null and defaultValue is returned.
    /// </summary>
    public static object FindValueOwner(DependencyObject element, DependencyProperty property, object defaultValue, out DependencyObject owner)
    {
        owner = element;
        do
        {
            if (owner.ReadLocalValue(property) != DependencyProperty.UnsetValue)
            {
                return owner.GetValue(property);
            }
            if (((owner as Visual) != null))
            {
                owner = VisualTreeHelper.GetParent(owner);
            }
            else
            {
                owner = LogicalTreeHelper.GetParent(owner);
            }
        }
        while ((owner != null));
        return defaultValue;
    }

    /// <summary>
    /// An element counts as its own ancestor, because it is compared before the walk moves to its
    /// parent.
    /// </summary>
    public static bool IsAncestorOf(DependencyObject ancestor, DependencyObject element)
    {
        while ((element != null))
        {
            if ((element == ancestor))
            {
                return true;
            }
            if (((element as Visual) != null))
            {
                element = VisualTreeHelper.GetParent(element);
            }
            else
            {
                element = LogicalTreeHelper.GetParent(element);
            }
        }
        return (element == ancestor);
    }

    /// <summary>
    /// For a FrameworkElement the logical Parent is preferred over TemplatedParent; a
    /// FrameworkContentElement yields only its Parent, and any other DependencyObject yields null.
    /// </summary>
    public static DependencyObject GetTemplateOrLogicalParent(DependencyObject current)
    {
        if ((current == null))
        {
            throw new ArgumentNullException("current");
        }
        FrameworkElement frameworkElement = current as FrameworkElement;
        if ((frameworkElement != null))
        {
            if ((frameworkElement.Parent != null))
            {
                return frameworkElement.Parent;
            }
            if ((frameworkElement.TemplatedParent != null))
            {
                return frameworkElement.TemplatedParent;
            }
        }
        else
        {
            FrameworkContentElement frameworkContentElement = current as FrameworkContentElement;
            if ((frameworkContentElement != null))
            {
                return frameworkContentElement.Parent;
            }
        }
        return null;
    }

    /// <summary>
    /// Parses with the invariant culture; Brush targets go through a new BrushConverter instead of
    /// the descriptor's converter, and a missing converter yields default(T).
    /// </summary>
    public static T ConvertFromString<T>(string text)
    {
        TypeConverter converter = TypeDescriptor.GetConverter(typeof(T));
        if ((converter == null))
        {
            return default(T);
        }
        if (!typeof(T).Equals(typeof(Brush)))
        {
            return (T)converter.ConvertFromInvariantString(text);
        }
        return (T)new BrushConverter().ConvertFromInvariantString(text);
    }

    public static Size GetRectSize(Rect rect)
    {
        return rect.Size;
    }
    #endregion
}
