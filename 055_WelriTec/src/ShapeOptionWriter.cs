/*
 * Collects callout-related shape properties by numeric id and turns each into an attribute string.
 * Flush then writes them all as one element. SetProperty counts values that differ from what the
 * code treats as unchanged, and Flush emits nothing unless at least one value was counted.
 */
using WelriTec.Fields.Shape;

internal class ShapeOptionWriter
{
   private readonly ElementWriter writer;
   /// <summary>
   /// Number of SetProperty calls counted as changes; it is only ever compared against zero.
   /// </summary>
   private int changedCount;
   private string calloutType;
   private string gap;
   private string angle;
   private string dropType;
   private string drop;
   private string length;
   private string isCallout;
   private string accentBar;
   private string textBorder;
   private string minusX;
   private string minusY;
   private string dropAuto;
   private string lengthSpecified;
   
   internal ShapeOptionWriter(ElementWriter writer)
   {
      this.writer = writer;
   }
   
   internal void SetProperty(int id, object value)
   {
      // Ids 889 and 891 count as changes only when false, and other booleans only when true. Every
      // non-boolean value counts, including values for ids that the switch below ignores.
      if (value is bool)
      {
         switch (id)
         {
            case 889:
            case 891:
               // Example: SetProperty(889, true) stores isCallout but leaves the count at zero, so
               // a later Flush writes nothing.
               if (!(bool)value)
                  ++this.changedCount;
               break;
            default:
               if ((bool)value)
                  ++this.changedCount;
               break;
         }
      }
      else
         ++this.changedCount;
      // Each value is unboxed to the type its id expects, so a boxed value of another type, such
      // as a long for id 833, throws InvalidCastException.
      switch (id)
      {
         case 832:
            this.calloutType = ShapeEnumNames.CalloutTypeToName((CalloutType)value);
            break;
         case 833:
            this.gap = ByteCompressor.ToLengthString((int)value);
            break;
         case 834:
            this.angle = ShapeEnumNames.CalloutAngleToName((CalloutAngle)value);
            break;
         case 835:
            this.dropType = ShapeEnumNames.CalloutDropTypeToName((CalloutDropType)value);
            break;
         case 836:
            this.drop = ByteCompressor.ToLengthString((int)value);
            break;
         case 837:
            this.length = ByteCompressor.ToFixedString((int)value);
            break;
         case 889:
            this.isCallout = ByteCompressor.ToBoolString(value, true);
            break;
         case 890:
            this.accentBar = ByteCompressor.ToBoolString(value, false);
            break;
         case 891:
            this.textBorder = ByteCompressor.ToBoolString(value, true);
            break;
         case 892:
            this.minusX = ByteCompressor.ToBoolString(value, false);
            break;
         case 893:
            this.minusY = ByteCompressor.ToBoolString(value, false);
            break;
         case 894:
            this.dropAuto = ByteCompressor.ToBoolString(value, false);
            break;
         case 895:
            this.lengthSpecified = ByteCompressor.ToBoolString(value, false);
            break;
      }
   }
   
   internal void Flush()
   {
      // All thirteen property attributes plus the fixed spwr are written, including those never
      // set, whose fields are still null. The state is not cleared, so a second Flush writes the
      // same element again.
      if (this.changedCount <= 0)
         return;
      this.writer.WriteStartElement("spsp");
      this.writer.WriteAttribute("spwr", "1");
      this.writer.WriteAttribute("spcoUseBaseAddress", this.calloutType);
      this.writer.WriteAttribute("spdyExtraSpacing", this.gap);
      this.writer.WriteAttribute("spcoAngle", this.angle);
      this.writer.WriteAttribute("spdropNeg", this.dropType);
      this.writer.WriteAttribute("spflCal", this.drop);
      this.writer.WriteAttribute("spdxDropGap", this.length);
      this.writer.WriteAttribute("spdtServerless", this.isCallout);
      this.writer.WriteAttribute("spwError", this.accentBar);
      this.writer.WriteAttribute("spdypGap1", this.textBorder);
      this.writer.WriteAttribute("spfGapRelative", this.minusX);
      this.writer.WriteAttribute("spxyContinue", this.minusY);
      this.writer.WriteAttribute("spfBorder", this.dropAuto);
      this.writer.WriteAttribute("spfUsesTextBox", this.lengthSpecified);
      this.writer.WriteEndElement();
   }
}
