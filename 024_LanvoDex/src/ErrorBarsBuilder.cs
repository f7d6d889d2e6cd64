/*
 * Computes the plus and minus error-bar lines for one chart series and holds the settings that
 * drive them: bar type, direction, value kind, amount, custom values and shape options. SetOwner
 * must be called before PlusSeries, MinusSeries or SummaryPoint, because those read the owner's
 * data series and grouping. The first call to PlusSeries or MinusSeries runs BuildSeries, which
 * fills and caches both result series together, as SummaryPoint caches the mean; settings changed
 * afterwards do not rebuild them. ComputeErrorAmount and the mean, deviation and percentage
 * helpers supply the offset that BuildSeries applies to each point.
 */
using System;

internal class ErrorBarsBuilder
{
   /// <summary>
   /// Defaults to Y, so BuildSeries and SummaryPoint read the Y-direction sources unless
   /// SetDirection is called first.
   /// </summary>
   private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection direction = LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.Y;
   /// <summary>
   /// Cached mean of the direction's values; null until SummaryPoint first runs.
   /// </summary>
   private DataPoint summaryPoint;
   private DataSeries customMinusValues;
   /// <summary>
   /// Both result series are assigned by the same BuildSeries call and stay null until then.
   /// </summary>
   private DataSeries minusSeries;
   private DataSeries customPlusValues;
   private DataSeries plusSeries;
   private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType barType;
   private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType valueType;
   private bool isEnabled;
   private double amount;
   private DataPoint2 owner;
   private ShapeProperties options;

   internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType BarType()
   {
      return this.barType;
   }

   internal void SetBarType(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType value)
   {
      this.barType = value;
   }

   internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection Direction()
   {
      return this.direction;
   }

   internal void SetDirection(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection value)
   {
      this.direction = value;
   }

   internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType ValueType()
   {
      return this.valueType;
   }

   internal void SetValueType(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType value)
   {
      this.valueType = value;
   }

   /// <summary>
   /// Created empty on first access so callers can fill it in place; BuildSeries reads it by index
   /// and treats a null entry as zero error.
   /// </summary>
   internal DataSeries CustomMinusValues()
   {
      return this.customMinusValues == null
         ? (this.customMinusValues = new DataSeries())
         : this.customMinusValues;
   }

   internal DataSeries CustomPlusValues()
   {
      return this.customPlusValues == null
         ? (this.customPlusValues = new DataSeries())
         : this.customPlusValues;
   }

   internal bool IsEnabled()
   {
      return this.isEnabled;
   }

   internal void SetIsEnabled(bool value)
   {
      this.isEnabled = value;
   }

   internal ShapeProperties Options()
   {
      return this.options == null
         ? (this.options = new ShapeProperties())
         : this.options;
   }

   internal double Amount()
   {
      return this.amount;
   }

   internal void SetAmount(double value)
   {
      this.amount = value;
   }

   /// <summary>
   /// Once either accessor has run BuildSeries, both fields are set, so the other accessor skips
   /// the rebuild.
   /// </summary>
   internal DataSeries PlusSeries()
   {
      if (this.plusSeries == null)
      {
         this.BuildSeries();
      }
      return this.plusSeries;
   }

   internal DataSeries MinusSeries()
   {
      if (this.minusSeries == null)
      {
         this.BuildSeries();
      }
      return this.minusSeries;
   }

   internal DataPoint SummaryPoint()
   {
      if (this.summaryPoint == null)
      {
         // X averages the owner's aqnp series and any other direction the aqnq series, the same
         // values BuildSeries uses; the mean is fixed for the direction current at the first call.
         this.summaryPoint = ComputeMean(this.Direction() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.X
            ? this.owner.aqnp()
            : this.owner.aqnq());
      }
      return this.summaryPoint;
   }

   internal bool IncludesPlus()
   {
      return this.BarType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType.Both || this.BarType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType.Plus;
   }

   internal bool IncludesMinus()
   {
      return this.BarType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType.Both || this.BarType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarType.Minus;
   }

   internal bool IsStandardDeviation()
   {
      return this.ValueType() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.StandardDeviation;
   }

   /// <summary>
   /// Reads the grouping attribute through owner.aqnl().jhn(); when true, BuildSeries divides most
   /// offsets by the category total, so an offset of 2 with total 10 adds 0.2.
   /// </summary>
   private bool IsPercentStacked()
   {
      return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping)this.owner.aqnl().jhn().anjc(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.DmlChartAttrs.Grouping) == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.Grouping.PercentStacked;
   }

   internal void SetOwner(DataPoint2 value)
   {
      this.owner = value;
   }

   private void BuildSeries()
   {
      DataSeries values;
      DataSeries percentBase;
      // X takes its values from aqnp, Y from aqnq.
      if (Direction() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.X)
      {
         values = owner.aqnp();
      }
      else
      {
         values = owner.aqnq();
      }
      LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection errorBarDirection = this.Direction();
      // Percentage errors use a separate base: aqnr for Y, and for X the same aqnp series used as
      // values.
      if (errorBarDirection == LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorBarDirection.Y)
      {
         percentBase = owner.aqnr();
      }
      else
      {
         percentBase = owner.aqnp();
      }
      // Per-category totals indexed by the same i as the values; only read when the grouping is
      // percent stacked.
      float[] totals = ChartDrawing.aizz(owner.aqnl());
      plusSeries = CreateSeries(values);
      minusSeries = CreateSeries(values);
      // Computed once before the loop; for CustomErrorBars and Percentage it is 0 here, and
      // Percentage overwrites it per point below.
      float errorAmount = ComputeErrorAmount(values);
      for (int i = 0; i < values.atgh().ahpf(); i++)
      {
         DataPoint point = values.atgi(i);
         // A null point adds no entry to either result series, so the output can hold fewer points
         // than the source.
         if (point == null)
         {
            continue;
         }
         // Both ends start at the point's own reading and are then shifted up and down.
         float plus = point.__n6b86b273ff34fce19d6b804e();
         float minus = point.__n6b86b273ff34fce19d6b804e();
         switch (ValueType())
         {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.CustomErrorBars:
            {
               DataPoint plusPoint = CustomPlusValues().atgi(i);
               DataPoint minusPoint = CustomMinusValues().atgi(i);
               float plusError;
               if (plusPoint != null)
               {
                  plusError = plusPoint.__n6b86b273ff34fce19d6b804e();
               }
               else
               {
                  plusError = 0.0f;
               }
               float minusError;
               if (minusPoint != null)
               {
                  minusError = minusPoint.__n6b86b273ff34fce19d6b804e();
               }
               else
               {
                  minusError = 0.0f;
               }
               // Custom example: reading 5 with plus 1 and minus 2 gives 6 and 3; a null custom
               // entry leaves that end at 5.
               plus += this.IsPercentStacked() ? plusError / totals[i] : plusError;
               minus -= this.IsPercentStacked() ? minusError / totals[i] : minusError;
               break;
            }
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.FixedValue:
            {
               // Fixed example: amount 2 and reading 5 give 7 and 3; when percent stacked with
               // total 10 they give 5.2 and 4.8.
               plus += this.IsPercentStacked() ? errorAmount / totals[i] : errorAmount;
               minus -= this.IsPercentStacked() ? errorAmount / totals[i] : errorAmount;
               break;
            }
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.Percentage:
            {
               // Percentage example: amount 10 and a base reading of 50 give an offset of 5; a
               // null base point gives 0.
               errorAmount = PercentOf(percentBase.atgi(i), (float)this.Amount());
               plus += this.IsPercentStacked() ? errorAmount / totals[i] : errorAmount;
               minus -= this.IsPercentStacked() ? errorAmount / totals[i] : errorAmount;
               break;
            }
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.StandardDeviation:
            {
               // Both ends are centred on the series mean rather than on the point, so every point
               // gets the same pair, with no percent-stacked scaling; mean 4 and deviation 1.633
               // give about 5.633 and 2.367.
               plus = this.SummaryPoint().__n6b86b273ff34fce19d6b804e() + errorAmount;
               minus = this.SummaryPoint().__n6b86b273ff34fce19d6b804e() - errorAmount;
               break;
            }
            // StandardError and any type not listed above shift by the precomputed amount without
            // percent-stacked scaling.
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.StandardError:
            default:
            {
               plus += errorAmount;
               minus -= errorAmount;
               break;
            }
         }
         // The new points keep the source point's wuj() value as their first argument.
         plusSeries.atgh().ahpb(new ChartPoint(point.wuj(), (double)plus, (string)null));
         minusSeries.atgh().ahpb(new ChartPoint(point.wuj(), (double)minus, (string)null));
      }
   }

   /// <summary>
   /// FixedValue returns Amount unchanged; StandardDeviation and StandardError apply Amount inside
   /// their helpers; every other type returns 0.
   /// </summary>
   private float ComputeErrorAmount(DataSeries series)
   {
      float result = 0.0f;
      switch (ValueType())
      {
         case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.FixedValue:
            result = (float)this.Amount();
            break;
         case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.StandardDeviation:
            result = ComputeStandardDeviation(series, this.SummaryPoint(), (float)this.Amount());
            break;
         case LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.ErrorValueType.StandardError:
            result = ComputeStandardError(series, this.SummaryPoint(), (float)this.Amount());
            break;
         default:
            break;
      }
      return result;
   }

   /// <summary>
   /// Null entries are skipped in the sum but still counted in the divisor: 2, null, 4 gives 6 / 3
   /// = 2. An empty series divides 0 by 0 in float and yields NaN.
   /// </summary>
   private static DataPoint ComputeMean(DataSeries series)
   {
      float sum = 0.0f;
      for (int i = 0; i < series.atgh().ahpf(); i++)
      {
         DataPoint point = series.atgi(i);
         if (point == null)
         {
            continue;
         }
         sum += point.__n6b86b273ff34fce19d6b804e();
      }
      return new ChartPoint(0, (double)(sum / series.atgh().ahpf()), series.atgh().ahpa());
   }

   /// <summary>
   /// Population deviation, meaning squared differences from the mean divided by the full count,
   /// null slots included. For 2, 4, 6 with mean 4 it is (4 + 0 + 4) / 3 ≈ 2.667, with square root
   /// ≈ 1.633.
   /// </summary>
   private static float ComputeStandardDeviation(DataSeries series, DataPoint mean, float factor)
   {
      int count = series.atgh().ahpf();
      float deviation;
      float sumOfSquares = 0.0f;
      for (int i = 0; i < count; i++)
      {
         DataPoint point = series.atgi(i);
         if (point == null)
         {
            continue;
         }
         sumOfSquares += (float)Math.Pow((double)(point.__n6b86b273ff34fce19d6b804e() - mean.__n6b86b273ff34fce19d6b804e()),
            2.0);
      }
      deviation = (float)Math.Sqrt((double)(sumOfSquares / count));
      // When AngleMath.ajsi reports true for the factor, the deviation stays unscaled; otherwise
      // it is multiplied, so factor 2 turns 1.633 into 3.266.
      if (!AngleMath.ajsi((double)factor))
      {
         deviation *= factor;
      }
      else
      {
         deviation *= 1f;
      }
      return deviation;
   }

   private static float ComputeStandardError(DataSeries series, DataPoint mean, float factor)
   {
      int count = series.atgh().ahpf();
      float deviation = ComputeStandardDeviation(series, mean, factor);
      // Divides the already factor-scaled deviation by the square root of the count: 1.633 / √3 ≈
      // 0.943 for the example above.
      return (float)((double)deviation / Math.Sqrt((double)count));
   }

   /// <summary>
   /// Returns the given percent of the point's reading, so 10 percent of 50 is 5; a null point
   /// yields 0.
   /// </summary>
   private static float PercentOf(DataPoint point, float percent)
   {
      float result;
      if (point == null)
      {
         result = 0.0f;
      }
      else
      {
         result = point.__n6b86b273ff34fce19d6b804e() * percent / 100f;
      }
      return result;
   }

   /// <summary>
   /// Starts a numeric series and passes the source's ahpf() count and ahpa() value to ahpb, before
   /// BuildSeries appends one ChartPoint per non-null source point.
   /// </summary>
   private static DataSeries CreateSeries(DataSeries source)
   {
      DataSeries series = new DataSeries();
      series.atgi(new DataSeriesValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.Numeric, false));
      series.atgh().ahpb(source.atgh().ahpf());
      series.atgh().ahpb(source.atgh().ahpa());
      return series;
   }
}
