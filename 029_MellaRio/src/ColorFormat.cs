/*
 * Wraps a lazily created CellFormat2 and exposes its fill as a background color, a foreground
 * color, a color kind and a brightness. Each value goes to the font, alignment, border or fill
 * handler that matches the current FillKind. Every access through ColorInfo() and every setter
 * calls ClearColor, which resets the attached ViewNode or ViewState2 target. The color setters
 * call ColorType(Custom) first, so a None or Automatic fill becomes Solid before a color is
 * stored.
 */
using System;
using System.Drawing;

internal partial class ShapeColorFormat
{
   private SheetContext context;
   /// <summary>
   /// ClearColor acts only when this is a ViewNode or a ViewState2. It ignores null and any other
   /// type.
   /// </summary>
   internal object target;
   private bool isDirty;
   /// <summary>
   /// Created on the first ColorInfo() call. IsResolved, ColorCode, SetColorCode and
   /// CurrentColorInfo read it without creating it.
   /// </summary>
   private CellFormat2 colorInfo;

   internal SheetContext Owner()
   {
      return this.context;
   }

   internal ShapeColorFormat(SheetContext context, object target)
   {
      this.context = context;
      this.target = target;
   }

   /// <summary>
   /// Does not create colorInfo. Returns false until it exists, then true only for the Texture,
   /// Pattern and Gradient modes.
   /// </summary>
   internal bool IsResolved()
   {
      if (this.colorInfo == null)
      {
         return false;
      }
      if (this.colorInfo.GetMode() == FillKind.Texture)
      {
         return true;
      }
      if (this.colorInfo.GetMode() == FillKind.Pattern)
      {
         return true;
      }
      if (this.colorInfo.GetMode() == FillKind.Gradient)
      {
         return true;
      }
      return false;
   }

   internal void ClearColor()
   {
      if (this.target == null)
      {
         return;
      }
      if (this.target is ViewNode)
      {
         ((ViewNode)this.target).ResetRefreshPending(null);
         return;
      }
      if (this.target is ViewState2)
      {
         ((ViewState2)this.target).Disable(null);
         return;
      }
   }

   /// <summary>
   /// Only resets the target. colorInfo and isDirty are kept.
   /// </summary>
   internal void Reset()
   {
      this.ClearColor();
   }

   /// <summary>
   /// Solid fills read the font handler and Pattern fills read the alignment handler. Any other
   /// mode yields Color.Empty. This call creates colorInfo if it does not exist yet.
   /// </summary>
   public Color Color()
   {
      if (this.ColorInfo().GetMode() == FillKind.Solid)
      {
         return this.ColorInfo().GetFontHandler().BackgroundColor();
      }
      if (this.ColorInfo().GetMode() == FillKind.Pattern)
      {
         return this.ColorInfo().GetAlignmentHandler().BackgroundRgb;
      }
      return System.Drawing.Color.Empty;
   }

   /// <summary>
   /// After ColorType(Custom) the mode is Solid, Pattern, Texture or Gradient. Only Solid and
   /// Pattern store the value; Texture and Gradient leave the fill as it was.
   /// </summary>
   public void Color(Color value)
   {
      this.ColorType(ColorKind.Custom);
      if (this.ColorInfo().GetMode() == FillKind.Solid)
      {
         this.ColorInfo().GetFontHandler().SetBackgroundColor(value);
      }
      else
      {
         if (this.ColorInfo().GetMode() == FillKind.Pattern)
         {
            this.ColorInfo().GetAlignmentHandler().BackgroundRgb = value;
         }
      }
      this.ClearColor();
   }

   public Color DisplayColor()
   {
      if (this.ColorInfo().GetMode() == FillKind.Solid)
      {
         return this.ColorInfo().GetFontHandler().ForegroundColor();
      }
      if (this.ColorInfo().GetMode() == FillKind.Pattern)
      {
         return this.ColorInfo().GetAlignmentHandler().ForegroundRgb;
      }
      return System.Drawing.Color.Empty;
   }

   public void DisplayColor(Color value)
   {
      this.ColorType(ColorKind.Custom);
      if (this.ColorInfo().GetMode() == FillKind.Solid)
      {
         this.ColorInfo().GetFontHandler().SetForegroundColor(value);
      }
      else
      {
         if (this.ColorInfo().GetMode() == FillKind.Pattern)
         {
            this.ColorInfo().GetAlignmentHandler().ForegroundRgb = value;
         }
      }
      this.ClearColor();
   }

   /// <summary>
   /// Solid, Pattern, Texture and Gradient all report Custom.
   /// </summary>
   public ColorKind ColorType()
   {
      if (this.ColorInfo().GetMode() == FillKind.None)
      {
         return ColorKind.None;
      }
      if (this.ColorInfo().GetMode() == FillKind.Automatic)
      {
         return ColorKind.Automatic;
      }
      return ColorKind.Custom;
   }

   public void ColorType(ColorKind colorType)
   {
      if (colorType == ColorKind.None)
      {
         this.ColorInfo().SetMode(FillKind.None);
      }
      else
      {
         if (colorType == ColorKind.Automatic)
         {
            this.ColorInfo().SetMode(FillKind.Automatic);
         }
         else
         {
            // Custom keeps an existing Solid, Pattern, Texture or Gradient mode. It only switches
            // None or Automatic to Solid.
            if (colorType == ColorKind.Custom)
            {
               if (this.ColorInfo().GetMode() == FillKind.None || this.ColorInfo().GetMode() == FillKind.Automatic)
               {
                  this.ColorInfo().SetMode(FillKind.Solid);
               }
            }
         }
      }
      this.ClearColor();
   }

   public bool IsDirty()
   {
      return this.isDirty;
   }

   public void IsDirty(bool value)
   {
      this.isDirty = value;
   }

   /// <summary>
   /// ClearColor runs on every call, not only when colorInfo is created. A getter that calls this
   /// several times therefore resets the target each time.
   /// </summary>
   public CellFormat2 ColorInfo()
   {
      if (this.colorInfo == null)
      {
         this.colorInfo = new CellFormat2(this, this.context.Workbook.rgl());
      }
      this.ClearColor();
      return this.colorInfo;
   }

   /// <summary>
   /// Returns 100 when colorInfo is missing or its mode is None, Automatic or Gradient, which
   /// Brightness maps to 0.0.
   /// </summary>
   internal int ColorCode()
   {
      int result = 100;
      if (this.colorInfo != null)
      {
         if (this.colorInfo.GetMode() == FillKind.Solid)
         {
            result = this.colorInfo.GetFontHandler().Transparency();
         }
         else
         {
            if (this.colorInfo.GetMode() == FillKind.Pattern)
            {
               result = this.colorInfo.GetAlignmentHandler().TintLevel;
            }
            else
            {
               if (this.colorInfo.GetMode() == FillKind.Texture)
               {
                  result = this.colorInfo.GetBorderHandler().GetSpinCountInThousands();
               }
            }
         }
      }
      return result;
   }

   /// <summary>
   /// Has no effect until colorInfo exists, and none for the None, Automatic or Gradient modes.
   /// </summary>
   internal void SetColorCode(int code)
   {
      if (this.colorInfo != null)
      {
         if (this.colorInfo.GetMode() == FillKind.Solid)
         {
            this.colorInfo.GetFontHandler().SetTransparency(code);
         }
         else
         {
            if (this.colorInfo.GetMode() == FillKind.Pattern)
            {
               this.colorInfo.GetAlignmentHandler().TintLevel = code;
            }
            else
            {
               if (this.colorInfo.GetMode() == FillKind.Texture)
               {
                  this.colorInfo.GetBorderHandler().SetSpinCountInThousands(code);
               }
            }
         }
      }
   }

   /// <summary>
   /// Inverts the code into a fraction. Code 25 gives (100 - 25) / 100 = 0.75, and code 100 gives
   /// 0.0.
   /// </summary>
   public double Brightness()
   {
      return Math.Round((100 - this.ColorCode()) / 100.0, 2);
   }

   public void Brightness(double value)
   {
      if (value < 0.0 || value > 1.0)
      {
         throw new CriteriaException(StatusCode.OutOfRange, "value");
      }
      // The cast truncates. 0.333 becomes 33.3 and then 33, so the stored code is 67 and
      // Brightness reads back 0.33.
      int colorCode = 100 - (int)(value * 100.0);
      this.SetColorCode(colorCode);
      // SetColorCode has no slot for Gradient fills, so the same code is written as the percent of
      // each stop instead.
      if (this.colorInfo != null && this.colorInfo.GetMode() == FillKind.Gradient)
      {
         GradientFill fill = this.colorInfo.GetFillHandler();
         if (fill.Stops() != null && fill.Stops().Count > 0)
         {
            for (int i = 0; i < fill.Stops().Count; i++)
            {
               fill.Stops().ampd(i).SetPercent(colorCode);
            }
         }
      }
   }

   /// <summary>
   /// Unlike ColorInfo, returns null when nothing has been created yet and does not touch the
   /// target.
   /// </summary>
   internal CellFormat2 CurrentColorInfo()
   {
      return this.colorInfo;
   }

   /// <summary>
   /// Builds a new CellFormat2 owned by this instance rather than sharing the source's object. It
   /// does not call ClearColor.
   /// </summary>
   internal void CopyFrom(ShapeColorFormat source)
   {
      this.isDirty = source.isDirty;
      if (source.colorInfo != null)
      {
         this.colorInfo = new CellFormat2(this, this.context.Workbook.rgl());
         this.colorInfo.CopyFrom(source.colorInfo);
      }
      else
      {
         this.colorInfo = null;
      }
   }
}
