/*
 * Converts EMF+ unit values either to points (ToWorldUnits) or to pixels (ToPixels), using
 * instance DPI settings. Every DPI-based conversion in both methods uses dpiX. Rectangles are
 * converted one edge at a time.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class UnitConverter2
{
  public double DpiX(){
return dpiX ;
}
public void DpiX(double value){
dpiX=value ;
}
public double DpiY(){
return dpiY ;
}
public void DpiY(double value){
dpiY=value ;
}
/// <summary>
/// Both default to 96 until a caller sets DpiX or DpiY.
/// </summary>
private double dpiX=96 ;
private double dpiY=96 ;
public double ToWorldUnits(double value,EmfPlusUnitType unit){
switch(unit) {
case EmfPlusUnitType.UnitTypeInch:
return UnitConverter.InchesToPoints(value) ;
case EmfPlusUnitType.UnitTypePoint:
return value ;
case EmfPlusUnitType.UnitTypeWorld:
return value ;
case EmfPlusUnitType.UnitTypeMillimeter:
return UnitConverter.CentimetersToPoints(value) ;
case EmfPlusUnitType.UnitTypeDocument:
// The value is divided by 300 here, so 600 becomes 2.
return value /300 ;
case EmfPlusUnitType.UnitTypePixel:
// Scales the pixel count using the horizontal DPI.
return UnitConverter.ScaleToPoints(value ,dpiX) ;
case EmfPlusUnitType.UnitTypeDisplay:
return value ;
}
// Any unit not handled above, such as a cast integer outside the enum, throws.
throw new ArgumentOutOfRangeException(spr3034.conv.aflr("SDxqWitsRVpFUw=="));
}
public double ToPixels(double value,EmfPlusUnitType unit){
switch(unit) {
case EmfPlusUnitType.UnitTypeInch:
return UnitConverter.ScaleByFactor(value ,dpiX) ;
case EmfPlusUnitType.UnitTypePoint:
return UnitConverter.PointsToPixels(value ,dpiX) ;
case EmfPlusUnitType.UnitTypeWorld:
return value ;
case EmfPlusUnitType.UnitTypeMillimeter:
return UnitConverter.MillimetersToPixelsAtDpi(value ,dpiX) ;
case EmfPlusUnitType.UnitTypeDocument:
// The value is divided by 300 first and then converted as points at dpiX, so 600 becomes 2 points
// before scaling.
return UnitConverter.PointsToPixels(value /300 ,dpiX) ;
case EmfPlusUnitType.UnitTypePixel:
return value ;
case EmfPlusUnitType.UnitTypeDisplay:
return value ;
}
throw new ArgumentOutOfRangeException(spr3034.conv.aflr("SDxqWitsRVpFUw=="));
}
public System.Drawing.RectangleF ToPixels(System.Drawing.RectangleF rect,EmfPlusUnitType unit){
// Each edge is converted separately and the rectangle is rebuilt with FromLTRB, so width and
// height come from the converted right minus left and bottom minus top.
return System.Drawing.RectangleF.FromLTRB((float)ToPixels(rect .Left,unit),(float)ToPixels(rect .Top,unit),(float)ToPixels(rect .Right,unit),(float)ToPixels(rect .Bottom,unit)) ;
}
}
