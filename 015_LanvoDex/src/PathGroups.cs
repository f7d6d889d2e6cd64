#pragma warning disable 1591

using System;using System.Collections.Generic;using System.Text;using System.Linq;using System.IO;using System.Diagnostics;using System.Xml;using System.Resources;using System.Collections;using LanvoDex.Graphics;internal class PathGroups:IRangeCheck{private ParsedElementList[]strokes;private ParsedElementList[]fills;public PathGroups(double[][]strokeData,double[][]fillData){strokes=new ParsedElementList[strokeData.Length];fills=new ParsedElementList[fillData.Length];for(int
i=0,strokeCount=strokeData.Length;i<strokeCount;i++){strokes[i]=new ParsedElementList();for(int j=0,length=strokeData[i].Length;j<length;j++){strokes[i].AddElement(new BoxElement(strokeData[i][j],strokeData[i][j+1]));j++;}}for(int
k=0,fillCount=fillData.Length;k<fillCount;k++){fills[k]=new ParsedElementList();for(int j=0,length=fillData[k].Length;j<length;j++){fills[k].AddElement(new Bounds3(fillData[k][j],fillData[k][j+1]));j++;}}}[System.Runtime.CompilerServices.SpecialName]public ParsedElementList[]Strokes(){return strokes;}[System.Runtime.CompilerServices.SpecialName]public ParsedElementList[]Fills(){return fills;}public bool Contains(double
value){foreach(ParsedElementList group in strokes)foreach(BoxElement element in group)if(element.Contains(value))return true;foreach(ParsedElementList
fillGroup in fills)foreach(BoxElement fillElement in fillGroup)if(fillElement.Contains(value))return true;return false;}public double Adjust(double
value){foreach(ParsedElementList group in strokes)foreach(BoxElement element in group)if(element.Contains(value))return element.Adjust(value);foreach(ParsedElementList
fillGroup in fills)foreach(BoxElement fillElement in fillGroup)if(fillElement.Contains(value))return fillElement.Adjust(value);return value;}}
