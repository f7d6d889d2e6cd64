/*
 * Applies a preset dash type to an execution context. Solid and the System presets become built-in
 * DashStyle values passed to zwl. The other dashed presets pass one of six fixed float patterns to
 * zwo. The patterns are static arrays shared by every instance, and nothing here copies them
 * before handing them to zwo.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines;
internal class PresetDashLine:DashLineBase
{
 /// <summary>
 /// The Large variants lengthen the first segment from 4 to 8 and keep the 3 and 1 values for the
 /// rest.
 /// </summary>
 private static float[] DashDotPattern=new float[]
 {
  4f,
  3f,
  1f,
  3f
 };
 private static float[] DashPattern=new float[]
 {
  4f,
  3f
 };
 private static float[] DotPattern=new float[]
 {
  1f,
  3f
 };
 private static float[] LargeDashDotDotPattern=new float[]
 {
  8f,
  3f,
  1f,
  3f,
  1f,
  3f
 };
 private static float[] LargeDashDotPattern=new float[]
 {
  8f,
  3f,
  1f,
  3f
 };
 private static float[] LargeDashPattern=new float[]
 {
  8f,
  3f
 };
 /// <summary>
 /// The parameterless constructor leaves this at default(DmlPresetDashType).
 /// </summary>
 private DmlPresetDashType dashType;
 public DmlPresetDashType DashType
 {
  get
  {
   return this.dashType;
  }
  set
  {
   this.dashType=value;
  }
 }
 public override void ApplyStyle(ExecutionContext context)
 {
  switch (this.DashType)
  {
  case DmlPresetDashType.Solid:
   context.zwl(DashStyle.Solid);
   return;
  case DmlPresetDashType.Dash:
   context.zwo(DashPattern);
   return;
  case DmlPresetDashType.DashDot:
   context.zwo(DashDotPattern);
   return;
  case DmlPresetDashType.Dot:
   context.zwo(DotPattern);
   return;
  case DmlPresetDashType.LargeDash:
   context.zwo(LargeDashPattern);
   return;
  case DmlPresetDashType.LargeDashDot:
   context.zwo(LargeDashDotPattern);
   return;
  case DmlPresetDashType.LargeDashDotDot:
   context.zwo(LargeDashDotDotPattern);
   return;
  case DmlPresetDashType.SystemDash:
   context.zwl(DashStyle.Dash);
   return;
  case DmlPresetDashType.SystemDashDot:
   context.zwl(DashStyle.DashDot);
   return;
  case DmlPresetDashType.SystemDashDotDot:
   context.zwl(DashStyle.DashDotDot);
   return;
  case DmlPresetDashType.SystemDot:
   context.zwl(DashStyle.Dot);
   return;
  default:
   // Any value outside the eleven listed cases, such as a cast integer, throws instead of applying
   // a style.
   throw new ArgumentOutOfRangeException();
  }
 }
 public override DashLineBase Clone()
 {
  // Only DashType is carried over, because it is the only instance field this class declares.
  PresetDashLine presetDashLine=new PresetDashLine();
  presetDashLine.DashType=this.DashType;
  return presetDashLine;
 }
 public PresetDashLine()
 {
 }
}
