/*
 * Callback that receives one Rasterizer and returns nothing.
 */
using System.Windows;

internal delegate void VisitHandler(Rasterizer rasterizer);
