/*
 * Holds a color scale's settings: a list of threshold values (cfValues) and a lazily built list of
 * color stops, one per threshold. Setting ValueType drops the stops. When the threshold count for
 * the new type differs from the current count, it also replaces the thresholds with evenly spaced
 * percent defaults. While stops exist and are non-empty, ValueType reports Custom whatever type is
 * stored.
 */
using System;

internal class ColorScaleFormat
{
   private bool showValue = true;

   private bool isCustom;

   /// <summary>
   /// Null until Colors() builds it. ValueType(BorderKind) sets it back to null.
   /// </summary>
   internal CellEntryList2 colorStops;

   private BorderKind valueType = BorderKind.Default;

   private EntryList cfValues;

   private bool isEnabled = true;

   private FormulaCell3 owner;

   internal ColorScaleFormat(FormulaCell3 owner)
   {
      this.owner = owner;
      // requireUnique is set before any entries are added.
      this.cfValues = new EntryList(owner);
      this.cfValues.requireUnique = true;
   }

   /// <summary>
   /// Builds one ValueSlot per current threshold, so three thresholds give slots with indexes 0, 1
   /// and 2. If any slots were built, ValueType() then reports Custom.
   /// </summary>
   public CellEntryList2 Colors()
   {
      if (this.colorStops == null)
      {
         int count = this.cfValues.Count;
         this.CreateColorStops(count);
      }
      return this.colorStops;
   }

   private void CreateColorStops(int count)
   {
      this.colorStops = new CellEntryList2();
      for (int i = 0; i < count; i++)
      {
         ValueSlot value = new ValueSlot(this.valueType, i);
         this.colorStops.AddEntry(value);
      }
   }

   /// <summary>
   /// Thresholds are appended to the existing ones, not replaced. Stops are copied only when the
   /// source has some; otherwise this instance keeps its current stops.
   /// </summary>
   internal void CopyFrom(ColorScaleFormat source, PropertyBag properties, int rowOffset, int columnOffset)
   {
      this.showValue = source.showValue;
      this.isEnabled = source.isEnabled;
      this.isCustom = source.isCustom;
      this.valueType = source.valueType;
      this.cfValues.AppendFrom(source.cfValues, properties, rowOffset, columnOffset);
      if (source.colorStops != null && source.colorStops.Count > 0)
      {
         this.colorStops = new CellEntryList2();
         this.colorStops.CopyFrom(source.colorStops);
      }
   }

   internal static ColorScaleFormat Create(FormulaCell3 owner)
   {
      // Runs the ValueType setter so the list is filled with the default thresholds for the
      // default type.
      ColorScaleFormat format = new ColorScaleFormat(owner);
      format.ValueType(BorderKind.Default);
      return format;
   }

   /// <summary>
   /// Each step is 100 divided by the count, rounded, so 3 gives 0, 33 and 67. Counts other than 3,
   /// 4 and 5 add nothing and leave the list empty.
   /// </summary>
   private void AddDefaultValues(int count)
   {
      switch (count)
      {
         case 3:
            this.cfValues.AddEntry(new CellValue3(this.owner, ValueKind3.Percent, 0));
            this.cfValues.AddEntry(new CellValue3(this.owner, ValueKind3.Percent, 33));
            this.cfValues.AddEntry(new CellValue3(this.owner, ValueKind3.Percent, 67));
            break;
         case 4:
            this.cfValues.AddEntry(new CellValue3(this.owner, ValueKind3.Percent, 0));
            this.cfValues.AddEntry(new CellValue3(this.owner, ValueKind3.Percent, 25));
            this.cfValues.AddEntry(new CellValue3(this.owner, ValueKind3.Percent, 50));
            this.cfValues.AddEntry(new CellValue3(this.owner, ValueKind3.Percent, 75));
            break;
         case 5:
            this.cfValues.AddEntry(new CellValue3(this.owner, ValueKind3.Percent, 0));
            this.cfValues.AddEntry(new CellValue3(this.owner, ValueKind3.Percent, 20));
            this.cfValues.AddEntry(new CellValue3(this.owner, ValueKind3.Percent, 40));
            this.cfValues.AddEntry(new CellValue3(this.owner, ValueKind3.Percent, 60));
            this.cfValues.AddEntry(new CellValue3(this.owner, ValueKind3.Percent, 80));
            break;
      }
   }

   public EntryList CfValues()
   {
      return this.cfValues;
   }

   public BorderKind ValueType()
   {
      if (this.HasColors())
      {
         return BorderKind.Custom;
      }
      return this.valueType;
   }

   public void ValueType(BorderKind valueType)
   {
      this.valueType = valueType;
      this.colorStops = null;
      // Used as the number of default thresholds to create.
      int num = EnumTextConverter2.GetFillPatternIndex(this.valueType);
      int count = this.cfValues.Count;
      // An exception while clearing or refilling is discarded, which can leave the list cleared or
      // only partly filled.
      try
      {
         // The loop body runs at most once. When the count already matches, the existing
         // thresholds are kept. Otherwise they are replaced; for example, three thresholds with
         // num 4 become 0, 25, 50 and 75 percent.
         while (count != num)
         {
            this.cfValues.Clear();
            this.AddDefaultValues(num);
            break;
         }
      }
      catch
      {
      }
   }

   public bool HasColors()
   {
      return this.colorStops != null && this.colorStops.Count != 0;
   }

   /// <summary>
   /// Changes only the field. Unlike the ValueType setter, it does not drop the stops or touch the
   /// thresholds.
   /// </summary>
   internal void SetValueType(BorderKind valueType)
   {
      this.valueType = valueType;
   }

   public bool ShowValue()
   {
      return this.showValue;
   }

   public void ShowValue(bool value)
   {
      this.showValue = value;
   }

   public bool IsCustom()
   {
      return this.isCustom;
   }

   public void IsCustom(bool value)
   {
      this.isCustom = value;
   }

   internal bool IsEnabled()
   {
      return this.isEnabled;
   }

   internal void IsEnabled(bool value)
   {
      this.isEnabled = value;
   }
}
