/// <summary>
/// Collects text-path shape settings one property id at a time, then writes them as a single entry
/// through the AttributeSink given at construction. ApplyProperty runs for each setting before
/// WriteProperties, which emits nothing unless at least one ApplyProperty call happened. Values are
/// turned into strings as they arrive, so WriteProperties only copies stored text out.
/// </summary>
internal class ShapeShadow
{
   private AttributeSink writer;

   /// <summary>
   /// Counts every ApplyProperty call, including ids the switch ignores, and decides in
   /// WriteProperties whether anything is written.
   /// </summary>
   private int propertyCount;

   private object textPathOn;

   private string stretch;

   private string shrinkFit;

   private string bestFit;

   private string dxMeasure;

   private string text;

   private string fontFamily;

   private string fontSize;

   private string bold;

   private string italic;

   private string smallCaps;

   private string alignment;

   private string spacing;

   private string reverseRows;

   private string vertical;

   private string kerning;

   private string tight;

   private string normalize;

   private string shadow;

   private string decoration;

   internal ShapeShadow(AttributeSink A_0)
   {
      this.writer = A_0;
   }

   /// <summary>
   /// Stores the value for a known id after casting it to the type that id expects; a value of
   /// another type makes the cast throw InvalidCastException, and an unknown id leaves every field
   /// unchanged.
   /// </summary>
   internal void ApplyProperty(int A_0, object A_1)
   {
      ++this.propertyCount;
      switch (A_0)
      {
         case 192:
            this.text = (string)A_1;
            break;
         case 194:
            this.alignment = EnumConverter2.ToXmlString((BorderStyle2)A_1);
            break;
         case 195:
            // The formatted size gets a "pt" suffix, so a stored size always carries that unit.
            this.fontSize = ValueFormatter.FormatMeasure((int)A_1) + "pt";
            break;
         case 196:
            this.spacing = ValueFormatter.FormatMeasure((int)A_1);
            break;
         case 197:
            this.fontFamily = (string)A_1;
            break;
         case 240:
            this.reverseRows = ValueFormatter.Format(A_1);
            break;
         case 241:
            this.textPathOn = ValueFormatter.Format(A_1);
            break;
         case 242:
            this.vertical = ValueFormatter.Format(A_1);
            break;
         case 243:
            this.kerning = ValueFormatter.Format(A_1);
            break;
         case 244:
            // Boolean flags are marked only when the value is true; a false value leaves the field
            // as it was, so an earlier true is not cleared.
            if ((bool)A_1)
               this.tight = "";
            break;
         case 245:
            this.stretch = ValueFormatter.Format(A_1);
            break;
         case 246:
            this.shrinkFit = ValueFormatter.Format(A_1);
            break;
         case 247:
            this.bestFit = ValueFormatter.Format(A_1);
            break;
         case 248:
            this.normalize = ValueFormatter.Format(A_1);
            break;
         case 249:
            this.dxMeasure = ValueFormatter.Format(A_1);
            break;
         case 250:
            if ((bool)A_1)
               this.bold = "";
            break;
         case 251:
            if ((bool)A_1)
               this.italic = "";
            break;
         case 252:
            if ((bool)A_1)
               this.decoration = "";
            break;
         case 253:
            if ((bool)A_1)
               this.shadow = "";
            break;
         case 254:
            if ((bool)A_1)
               this.smallCaps = "";
            break;
         case 255:
            if ((bool)A_1)
               this.decoration = "";
            break;
      }
   }

   internal void WriteProperties()
   {
      // Nothing is written when no property was applied, not even the opening text.
      if (this.propertyCount <= 0)
         return;
      this.writer.WriteText("");
      this.writer.WriteIfNotEqual("", this.textPathOn, "");
      // Attributes are collected in a fixed order and written together as one raw value;
      // fontFamily is added only when non-empty, while the other fields are passed as stored,
      // including null for any never set.
      ShapeAttributes attributes = new ShapeAttributes();
      if (!string.IsNullOrEmpty(this.fontFamily))
         attributes.Add("", string.Format("", this.fontFamily));
      attributes.Add("", this.fontSize);
      attributes.Add("", this.bold);
      attributes.Add("", this.italic);
      attributes.Add("", this.smallCaps);
      attributes.Add("", this.alignment);
      attributes.Add("", this.spacing);
      attributes.Add("", this.reverseRows);
      attributes.Add("", this.vertical);
      attributes.Add("", this.kerning);
      attributes.Add("", this.tight);
      attributes.Add("", this.normalize);
      attributes.Add("", this.shadow);
      attributes.Add("", this.decoration);
      this.writer.WriteRaw("", ValueFormatter.Format(attributes));
      this.writer.WriteIfNotEqual("", this.stretch, "");
      // The remaining values go out one by one after the attribute block, and EndLine closes the
      // entry.
      this.writer.WriteTypedValue("", this.shrinkFit);
      this.writer.WriteTypedValue("", this.bestFit);
      this.writer.WriteTypedValue("", this.dxMeasure);
      this.writer.WriteTypedValue("", this.text);
      this.writer.EndLine();
   }
}
