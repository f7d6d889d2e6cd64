/*
 * Lays out and draws a chart plane with two axes: it maps axis values to plot coordinates, sizes
 * the margins from measured label sizes, and draws grid lines, axis lines, ticks and tick labels.
 * MapToPlane is the core every drawing method uses. The value taken from VerticalAxis becomes the
 * returned X, and the HorizontalAxis value becomes Y. Label sizes are measured once and cached in
 * two fields. LayoutElements sets the margins jzw, jzy, jzz and jzv, which MapToPlane then adds as
 * offsets.
 */
using System;
using System.Linq;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;
using System.Drawing;
internal class CartesianPlaneRenderer : sprᪿ
{
private SizeF verticalLabelSize;
private SizeF horizontalLabelSize;

/// <summary>
/// Both size caches start Empty, so the first call to GetVerticalLabelSize or
/// GetHorizontalLabelSize measures the labels.
/// </summary>
internal CartesianPlaneRenderer(Axis verticalAxis,Axis horizontalAxis,ChartLayout layout,RectangleF bounds,bool layoutFlag):base(verticalAxis, horizontalAxis, layout, bounds)
     {
      verticalLabelSize = SizeF.Empty;
      horizontalLabelSize = SizeF.Empty;
      ᜂ(layoutFlag);
     }
 public override DmlChartPlaneType GetPlaneType()
{
 return DmlChartPlaneType.Cartesian;
}

/// <summary>
/// Divides ᜤ() by HorizontalAxis.gev() to get units per axis value; for example, 300 over a range
/// of 10 gives 30 per unit.
/// </summary>
private float GetHorizontalScale()
    {
 return ᜤ()/HorizontalAxis.gev();
}

private float GetVerticalScale()
    {
 return ᜢ()/VerticalAxis.gev();
}

/// <summary>
/// Distance from the range end to ᜆ() when gey() is true, or from ᜋ() to ᜆ() otherwise, taken as an
/// absolute value. FitMargins uses it and its remainder to decide how far a margin can shrink.
/// </summary>
private float GetHorizontalCrossOffset()
    {
 return Math.Abs((HorizontalAxis.gey()?(HorizontalAxis.gew()-HorizontalAxis.ᜆ()):(HorizontalAxis.ᜆ()-HorizontalAxis.ᜋ())));
}

private float GetHorizontalRemainder()
    {
 return HorizontalAxis.gev()-GetHorizontalCrossOffset();
}

private float GetVerticalCrossOffset()
    {
 return Math.Abs((VerticalAxis.gey()?( VerticalAxis.gew()- VerticalAxis.ᜆ()):( VerticalAxis.ᜆ()- VerticalAxis.ᜋ())));
}

private float GetVerticalRemainder()
    {
 return VerticalAxis.gev()-GetVerticalCrossOffset();
}

/// <summary>
/// Labels are tilted when the widest vertical label exceeds the room for one label. For example,
/// width 50 against spacing 20 times interval 2 (40) gives true.
/// </summary>
private bool AreLabelsRotated()
{
  return  GetVerticalLabelWidth() >GetVerticalSpacing()*GetVerticalLabelInterval();
}

private float GetHorizontalLabelWidth()
  {
    return GetHorizontalLabelSize().Width;
  }
private float GetVerticalLabelWidth()
  {
    return GetVerticalLabelSize().Width;
  }
/// <summary>
/// A rotated label is sized by its 45-degree projection, an unrotated one by its height.
/// </summary>
private float GetVerticalLabelExtent()
  {
  return AreLabelsRotated()?GetRotatedExtent(GetVerticalLabelSize()):GetVerticalLabelSize().Height;
  }
/// <summary>
/// Spacing between adjacent labels, so n labels give n-1 gaps; five labels over 300 give 75.
/// </summary>
private float GetHorizontalSpacing()
    {
  return ᜤ()/(HorizontalAxis.geu().Length-1);
}

private int GetHorizontalLabelInterval()
    {
 return ChartMath.ᜀ(GetHorizontalSpacing(),HorizontalAxis.ger(),jzl);
}

private float GetVerticalSpacing()
    {
  return ᜢ()/(VerticalAxis.geu().Length-1);
}

private int GetVerticalLabelInterval()
    {
   return ChartMath.ᜀ(GetVerticalSpacing(),VerticalAxis.ger(),jzl);
}

/// <summary>
/// Half a step is added only when ᜪ() is set, which moves points from tick positions to the middle
/// of the gaps.
/// </summary>
private float GetVerticalHalfSpacing()
  {
   return VerticalAxis.ᜪ()?GetVerticalSpacing()/2:0;
}

private float GetHorizontalHalfSpacing()
  {
 return HorizontalAxis.ᜪ()?GetHorizontalSpacing()/2:0;
}
/// <summary>
/// An all-zero measurement stays IsEmpty, so it is measured again on every call.
/// </summary>
private SizeF GetVerticalLabelSize()
   {
   if(verticalLabelSize.IsEmpty)
    {
    verticalLabelSize = MeasureLabels(VerticalAxis.geu(),VerticalAxis);
    }
    return verticalLabelSize;
}

private SizeF GetHorizontalLabelSize()
    {
    if(horizontalLabelSize.IsEmpty)
    {
    horizontalLabelSize = MeasureLabels(HorizontalAxis.geu(),HorizontalAxis);
    }
      return horizontalLabelSize;
}
public override PointF GetOrigin()
    {
 return MapToPlane(VerticalAxis.ᜆ(),HorizontalAxis.ᜆ());
}

/// <summary>
/// When jzr is set, the x and y values trade axes before mapping. The half-step shifts then go in
/// opposite directions: plus on X, minus on Y.
/// </summary>
public override PointF TransformPoint(float valueX,float valueY)
    {
  float verticalValue=jzr?valueX:valueY;
  float horizontalValue=jzr?valueY:valueX;
  PointF point=MapToPlane(verticalValue,horizontalValue);
 return new PointF(point.X+GetVerticalHalfSpacing(),point.Y-GetHorizontalHalfSpacing());
}

/// <summary>
/// Values become offsets from ᜋ(). gey() picks whether the vertical value grows from 0 or counts
/// back from ᜢ(); the horizontal branches are the other way around. The margins jzw and jzz are
/// added last. The vertical-based coordinate is returned as X.
/// </summary>
private PointF MapToPlane(float verticalValue,float horizontalValue)
    {
    verticalValue-=VerticalAxis.ᜋ();
    horizontalValue-=HorizontalAxis.ᜋ();
    float y=(VerticalAxis.gey()?ᜢ()-verticalValue*GetVerticalScale():verticalValue*GetVerticalScale());y+=jzw;
    float x=(HorizontalAxis.gey()?horizontalValue*GetHorizontalScale():ᜤ()-horizontalValue*GetHorizontalScale());
    x+=jzz;
    return new PointF(y,x);
    }
   

protected override void DrawPrimaryGridLines()
    {
     PointF start=this.MapToPlane(VerticalAxis.ᜆ(),HorizontalAxis.ᜋ());
     PointF end=this.MapToPlane(VerticalAxis.ᜆ(),HorizontalAxis.gew());
     if(VerticalAxis.ᜩ()!=null)
      {
      this.DrawGridLines(VerticalAxis,start,end,true,false);
      }
     if(VerticalAxis.gem()!=null)
      {
      this.DrawGridLines(VerticalAxis,start,end,true,true);
      }
}

protected override void DrawSecondaryGridLines()
    {
     PointF start=this.MapToPlane(VerticalAxis.ᜋ(),HorizontalAxis.ᜆ());
     PointF end=this.MapToPlane(VerticalAxis.gew(),HorizontalAxis.ᜆ());
     if(HorizontalAxis.ᜩ()!=null)
      {
      this.DrawGridLines(HorizontalAxis,start,end,false,false);
      }
     if(HorizontalAxis.gem()!=null)
      {
      this.DrawGridLines(HorizontalAxis,start,end,false,true);
      }
}
/// <summary>
/// Each item is mapped with its value on both axes. Only the coordinate for this axis is kept, and
/// the other end comes from start and end, so each line spans the whole plane.
/// </summary>
private void DrawGridLines(Axis axis,PointF start,PointF end,bool isVertical,bool isMajor)
  {
    ChartSeriesItem[] items=isMajor?axis.geu():axis.ᜥ();
    ChartLabelCollection lines=isMajor?axis.gem():axis.ᜩ();
      foreach(ChartSeriesItem item in items)
        {
        PointF point=this.MapToPlane(item.ᜀ(),item.ᜀ());
        PointF lineStart;
        PointF lineEnd;
        if(isVertical)
          {
           lineStart=new PointF(point.X,start.Y);
           lineEnd=new PointF(point.X,end.Y);
          }
       else
           {
           lineStart=new PointF(start.X,point.Y);
           lineEnd=new PointF(end.X,point.Y);
           }
        this.ᜀ(lineStart,lineEnd,lines,isMajor);
        }
   }

/// <summary>
/// Draws the axis line along the VerticalAxis range at HorizontalAxis.ᜆ(), then one tick per item.
/// A tick is offset jzk on Y, flipped for AxisPosition.Top. A label is drawn every interval-th
/// item, so an interval of 3 labels items 0, 3 and 6.
/// </summary>
protected override void DrawAxisTicks()
    {
     PointF start=this.MapToPlane(VerticalAxis.ᜋ(),HorizontalAxis.ᜆ());
     PointF end=this.MapToPlane(VerticalAxis.gew(),HorizontalAxis.ᜆ());
     this.ᜀ(start,end,VerticalAxis.ᜊ());
    for(int index=0;index<VerticalAxis.geu().Length;index++)
       {
       ChartSeriesItem item=VerticalAxis.geu()[index];
       PointF tickEnd=this.MapToPlane(item.ᜀ(),HorizontalAxis.ᜆ());
       PointF tickStart=new PointF(tickEnd.X,tickEnd.Y+(jzk*(VerticalAxis.ᜬ()==AxisPosition.Top?-1:1)));
         this.ᜀ(tickStart,tickEnd,VerticalAxis.ᜊ());
       if(index%GetVerticalLabelInterval()==0)
        {
       ᜁ(item,false);
       }
       }
    }

/// <summary>
/// Mirror of DrawAxisTicks for HorizontalAxis, with ticks offset jzs on X and flipped for
/// AxisPosition.Left.
/// </summary>
protected override void DrawSecondaryAxisTicks()
    {
     PointF start=this.MapToPlane(VerticalAxis.ᜆ(),HorizontalAxis.ᜋ());
     PointF end=this.MapToPlane(VerticalAxis.ᜆ(),HorizontalAxis.gew());
     this.ᜀ(start,end,HorizontalAxis.ᜊ());
    for(int index=0;index<HorizontalAxis.geu().Length;index++)
       {
       ChartSeriesItem item=HorizontalAxis.geu()[index];
       PointF tickEnd=this.MapToPlane(VerticalAxis.ᜆ(),item.ᜀ());
       PointF tickStart=new PointF(tickEnd.X+(jzs*(HorizontalAxis.ᜬ()==LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.AxisPosition.Left?-1:1)),tickEnd.Y);
         this.ᜀ(tickStart,tickEnd,HorizontalAxis.ᜊ());
        if(index%GetHorizontalLabelInterval()==0)
         {
        ᜁ(item,true);
        }
       }
    }
/// <summary>
/// A label is anchored at its item value on its own axis and at ᜐ() of the other axis. It is then
/// moved by gaps jzn or jzm to the side chosen by ᜮ(). Rotated vertical labels turn -45 degrees
/// about a corner, which is the right edge when ᜮ() is set and the bottom-left otherwise.
/// </summary>
protected override void DrawSeriesLabel(ChartSeriesItem item,bool isHorizontal)
    {
  float verticalValue=isHorizontal?VerticalAxis.ᜐ():item.ᜀ();
   float horizontalValue=isHorizontal?item.ᜀ():HorizontalAxis.ᜐ();
     PointF anchor=this.MapToPlane(verticalValue,horizontalValue);
     Axis axis=isHorizontal?HorizontalAxis:VerticalAxis;
   sprḼ label=item.ᜀ(jzl.ᜆ(),axis.ger(),axis.ᜊ(),jzl);
   float top=anchor.Y;
    float left=anchor.X;
 if(isHorizontal)
    {
      top+=(-GetHorizontalHalfSpacing()-label.ᜁ().Height/2);
      left+=(!axis.ᜮ()?jzn:-(label.ᜁ().Width+jzn));
    }
   else
   {
   top+=(!axis.ᜮ()?-(label.ᜁ().Height+jzm):jzm);
   if(AreLabelsRotated())
    {
  left+=(!axis.ᜮ()?GetVerticalHalfSpacing():-label.ᜁ().Width+GetVerticalHalfSpacing());
     }
    else
    {
    left+=(GetVerticalHalfSpacing()-label.ᜁ().Width/2);
    }

  }
   PointF newLoc=new PointF(left,top);
     label.ᜀ().ᜀ().ᜀ(newLoc.X,newLoc.Y);
     ChartElementBuilder builder =new ChartElementBuilder();
     builder.ᜁ(label.ᜀ());
  if(!isHorizontal&&AreLabelsRotated())
   {
   float pivotX=axis.ᜮ()?newLoc.X+label.ᜁ().Width:newLoc.X;
    float pivotY=axis.ᜮ()?newLoc.Y:newLoc.Y+label.ᜁ().Height;
      builder.ᜀ(new sprᰩ());
      builder.ᜀ().ᜀ(-45,new PointF(pivotX,pivotY));
  } 
   jzl.ᜄ().ᜁ(builder);
}
 /// <summary>
 /// Splits one category step among the bars plus the gap, given in percent. A spacing of 30 with 2
 /// bars and a gap of 150 gives 30/(2+1.5), about 8.57.
 /// </summary>
 internal float GetBarScale(int barCount,int gapWidth)
   {
 float spacing=jzr?GetVerticalSpacing():GetHorizontalSpacing();
  return spacing/(barCount+gapWidth/100f);
}

/// <summary>
/// The order matters: label-based margins are set first, then FitMargins reduces them using the
/// cross offsets and raises them back to the minimums.
/// </summary>
protected override void LayoutElements()
    {
   AdjustHorizontalMargins();
   AdjustVerticalMargins();
   FitMargins();
   }private void FitMargins()
   {
    if(VerticalAxis.gex())
     {
      if(VerticalAxis.ᜮ())
        {
          jzv=FitMargin(jzv,jzt.Height,GetHorizontalCrossOffset(),HorizontalAxis.gev(),jzp);
        }
       else
         {
          jzz=FitMargin(jzz,jzt.Height,GetHorizontalRemainder(),HorizontalAxis.gev(),jzp);
         }
     }
    if(HorizontalAxis.gex())
     {
      if(HorizontalAxis.ᜮ())
        {
          jzw=FitMargin(jzw,jzt.Width,GetVerticalCrossOffset(),VerticalAxis.gev(),GetEdgeOverhang(true));
        }
       else
         {
          jzy=FitMargin(jzy,jzt.Width,GetVerticalRemainder(),VerticalAxis.gev(),GetEdgeOverhang(false));
         }
     }
       ApplyMinimumMargins();
    }private void ApplyMinimumMargins()
      {
      jzw= Math.Max(jzw, jzo);
      jzy=Math.Max(jzy,jzo);
      jzz=Math.Max(jzz,jzp);
      jzv=Math.Max(jzv,jzp);
    }
/// <summary>
/// If the margin's share of the extent is no larger than the offset's share of the range, the
/// margin falls back to the minimum. For example, 40/400=0.1 against 2/10=0.2 returns the minimum.
/// Otherwise the margin is scaled down: with an offset of 0, 40 stays 40.
/// </summary>
private static float FitMargin(float margin,float extent,float offset,float range,float minimum)
     {
     float marginRatio=margin/extent;
     float offsetRatio=offset/range;
      if(marginRatio<=offsetRatio)
        {
      return minimum;
        }
      else
           {
      return (1-offsetRatio)*margin;
      }
     }

/// <summary>
/// Skipped when gek() or ᜄ() is set. Otherwise one side gets the label extent plus jzm and the
/// other gets jzp, with ᜮ() choosing which side.
/// </summary>
private void AdjustVerticalMargins()
   {
    if(!VerticalAxis.gek()&&!VerticalAxis.ᜄ())
     {
    jzz=VerticalAxis.ᜮ()?jzp:jzm+GetVerticalLabelExtent();
    jzv=VerticalAxis.ᜮ()?jzm+GetVerticalLabelExtent():jzp;
      }
   }
private void AdjustHorizontalMargins()
    {
     if(!HorizontalAxis.gek()&&!HorizontalAxis.ᜄ())
     {
    jzw=HorizontalAxis.ᜮ()?jzn+GetHorizontalLabelWidth():jzo;
    jzy=HorizontalAxis.ᜮ()?jzo:jzn+GetHorizontalLabelWidth();
      }
    float startOverhang =GetEdgeOverhang(true);
    float endOverhang =GetEdgeOverhang(false);

    // Raises jzw and jzy until both cover the overhang of the first and last vertical labels,
    // reading the overhangs again after each pass.
    while((jzw<startOverhang || jzy<endOverhang))
{
    jzw=Math.Max(jzw,startOverhang);
    jzy=Math.Max(jzy,endOverhang); 
    startOverhang=GetEdgeOverhang(true);
     endOverhang=GetEdgeOverhang(false);

}
   }
/// <summary>
/// Checks whether the end labels reach past the plane. Unrotated labels stick out by half their
/// width unless ᜪ() centres them between ticks. Rotated labels stick out only on the side matching
/// ᜮ(), by their full rotated extent less half a step when centred.
/// </summary>
private float GetEdgeOverhang(bool isStart)
        {
      if(VerticalAxis.gek()||VerticalAxis.ᜄ())
       {
      return 0;
       }
      bool fromFirst=isStart?!VerticalAxis.gey():VerticalAxis.gey();
         SizeF labelSize=this.GetEdgeLabelSize(fromFirst);
       if(!AreLabelsRotated())
           {
           return VerticalAxis.ᜪ()?0:labelSize.Width/2;
           }
      float rotatedExtent=GetRotatedExtent(labelSize);
     if(VerticalAxis.ᜮ()!=isStart)
       {
      return 0;
       }
      return VerticalAxis.ᜪ()?rotatedExtent-GetVerticalSpacing()/2:rotatedExtent;
}
/// <summary>
/// Starts at the first or last item and steps inward past items whose ᜈ() is 0, so the measured
/// label comes from an item where ᜈ() is non-zero.
/// </summary>
private SizeF GetEdgeLabelSize(bool fromFirst)
    {
   int index;
   if(fromFirst)
   {
     index=0;
   }
   else
   {
   index=VerticalAxis.geu().Length-1;
   }
     ChartSeriesItem item=VerticalAxis.geu()[index];
   if(fromFirst)
   {
     while(item.ᜈ()==0&&index<VerticalAxis.geu().Length)
     {
       item=VerticalAxis.geu()[index++];
     }
   }
   else
   {
     while(item.ᜈ()==0&&index>=0)
     {
       item=VerticalAxis.geu()[index--];
     }
   }
     sprḼ label=item.ᜀ(jzl.ᜆ(),VerticalAxis.ger(),VerticalAxis.ᜊ(),jzl);
     RectangleF bounds=label.ᜁ();
     return bounds.Size;
  }
/// <summary>
/// Returns the largest width and the largest height separately, so the result can combine two
/// different labels; it is 0x0 for no items.
/// </summary>
private SizeF MeasureLabels(ChartSeriesItem[] items,Axis axis)
     {
      float maxWidth=0;
      float maxHeight=0;
       for(int index=0;index <items.Length;index ++)
      {
        ChartSeriesItem item=items[index];
      sprḼ label=item.ᜀ(jzl.ᜆ(),axis.ger(),axis.ᜊ(),jzl);
     maxWidth=Math.Max(maxWidth,label.ᜁ().Width);
       maxHeight=Math.Max(maxHeight,label.ᜁ().Height);
    }
     return new SizeF(maxWidth,maxHeight);
}
/// <summary>
/// Each side contributes side divided by √2, its projection at 45 degrees; a 40 by 10 label gives
/// about 28.3 plus 7.1, or 35.4.
/// </summary>
private static float GetRotatedExtent(SizeF size)
    {
    float widthPart=(float)Math.Sqrt(size.Width*size.Width/2);
    float heightPart=(float)Math.Sqrt(size.Height*size.Height/2);
     return widthPart+heightPart;

 }
}
