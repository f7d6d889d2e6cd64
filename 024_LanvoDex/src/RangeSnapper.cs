/// <summary>
/// Holds a fixed origin and extent plus adjustable position, size and offset; IsWithin tests a
/// value against the origin span, allowing the margin from LayoutSettings.ign().igt(), and Clamp
/// adds the offset and pulls the result back inside the position span.
/// </summary>
internal class RangeSnapper : IDoubleCalculator {

   private double origin;
   private double position;
   private double size;
   private double offset;
   private double extent;

   public RangeSnapper(double d1, double d2) {
      this.origin = d1;
      this.extent = d2;
      // Position and size start equal to origin and extent until the setters change them.
      this.position = d1;
      this.size = d2;
   }

   public double GetOrigin() {
      return this.origin;
   }

   public double GetExtent() {
      return this.extent;
   }

   public double GetPosition() {
      return this.position;
   }

   public void SetPosition(double d1) {
      this.position = d1;
   }

   public double GetOffset() {
      return this.offset;
   }

   public void SetOffset(double d1) {
      this.offset = d1;
   }

   public double GetSize() {
      return this.size;
   }

   public void SetSize(double d1) {
      this.size = d1;
   }

   public bool IsWithin(double d1) {
      if(d1 >= this.origin - LayoutSettings.ign().igt() && d1 <= this.origin + this.extent + LayoutSettings.ign().igt()) {
         return true;
      }

      // This second test covers a negative extent, where the span runs from origin + extent up to
      // origin.
      if(d1 <= this.origin + LayoutSettings.ign().igt()) {
         return d1 >= this.origin + this.extent - LayoutSettings.ign().igt();
      }

      return false;
   }

   public double Clamp(double d1) {
      double d2 = d1 + this.offset;
      // With a positive size, a value past either end moves inward by the igs() margin: position
      // 10 and size 5 turn 17 into 15 minus that margin.
      if(this.size > 0.0D) {
         if(d2 > this.position + this.size) {
            d2 = this.position + this.size - LayoutSettings.ign().igs();
         } else if(d2 < this.position) {
            d2 = this.position + LayoutSettings.ign().igs();
         }
      } else {
         if(d2 < this.position + this.size) {
            d2 = this.position + this.size + LayoutSettings.ign().igs();
         }

         if(d2 > this.position) {
            d2 = this.position - LayoutSettings.ign().igs();
         }
      }

      return d2;
   }
}
