/*
 * Stores a colored 3D point whose IsEmpty returns false; DirectionTo writes the unit vector from a
 * given point toward this one into a caller's array of at least three elements.
 */
#pragma warning disable 1591

using System;using System.Collections.Generic;using System.Drawing;using System.Collections;using System.Linq;using System.Text;using LanvoDex;using LanvoDex.Graphics;internal class ColoredPoint:ColorBase,IImageFilter{private float x;private float y;private float z;
public ColoredPoint(float
x,float y,float z,System.Drawing.Color color):base(color){this.x=x;this.y=y;this.z=z;}[System.Runtime.CompilerServices.SpecialName]public override bool IsEmpty(){return false;}[System.Runtime.CompilerServices.SpecialName]public virtual float X(){return x;}[System.Runtime.CompilerServices.SpecialName]public virtual float Y(){return y;}[System.Runtime.CompilerServices.SpecialName]public virtual float Z(){return z;}public void DirectionTo(float
px,float py,float pz,float[]direction){
// Example: from (0,0,0) to (3,0,4), length is 5, giving (0.6,0,0.8); coincident points skip
// normalizing and write zeros.
float dx=x-px;float dy=y-py;float dz=z-pz;
// normalize dir
float length=(float)System.Math.Sqrt(dx*dx+dy*dy+dz*dz);if(length>0){float inverse=1/length;
// unit vector
dx*=inverse;dy*=inverse;dz*=inverse;}direction[0]=dx;direction[1]=dy;direction[2]=dz;}}
