/*
 * Groups lowercase string constants for points, sizes, angles, fill, line and transform values
 * under one type, so code can name each string once. As in DocumentNames, every member is a const
 * copied into callers at compile time.
 */
using System;

internal class ShapeNames
{
    /// <summary>
    /// The numbered coordinate names come in x and y sets, x1 to x4 and y1 to y4, listed out of
    /// numeric order, and each value appears once.
    /// </summary>
    public const string X1 = "x1";
    public const string X2 = "x2";
    public const string Y1 = "y1";
    public const string Y2 = "y2";
    public const string X3 = "x3";
    public const string X4 = "x4";
    public const string Y3 = "y3";
    public const string Y4 = "y4";
    public const string Type = "type";
    public const string X = "x";
    public const string Y = "y";
    public const string Width = "width";
    public const string Height = "height";
    public const string StartAngle = "startangle";
    public const string SweepAngle = "sweepangle";
    public const string FillMode = "fillmode";
    public const string Items = "items";
    public const string Item = "item";
    public const string Points = "points";
    public const string Point = "point";
    public const string Style = "style";
    public const string Text = "text";
    public const string Shapes = "shapes";
    public const string BorderColor = "bordercolor";
    public const string Format = "format";
    public const string ShapeFormat = "shape-format";
    public const string NoFill = "nofill";
    public const string Color = "color";
    public const string GradientFill = "gradientfill";
    public const string GradientColorStart = "gradientcolorstart";
    public const string GradientColorEnd = "gradientcolorend";
    public const string GradientMode = "gradientmode";
    public const string NoLine = "noline";
    public const string DashStyle = "dashstyle";
    public const string Line = "line";
    public const string Fill = "fill";
    public const string Transform = "transform";
    public const string M11 = "m11";
    public const string M12 = "m12";
    public const string M21 = "m21";
    public const string M22 = "m22";
    public const string D1 = "d1";
    public const string D2 = "d2";

    /// <summary>
    /// The private constructor stops code outside the class from creating instances, leaving the
    /// constants reachable only through the type name.
    /// </summary>
    private ShapeNames() { }
}
