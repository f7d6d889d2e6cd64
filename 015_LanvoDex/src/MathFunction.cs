/*
 * Delegate that maps x, y, an argument array and a state object to a Canvas3 result.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal delegate Canvas3 MathFunction(double x, double y, object[] arguments, object state);
