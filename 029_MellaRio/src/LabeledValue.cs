/// <summary>
/// Pairs a label with a single content field that Value and Text both read and write, so setting
/// either one replaces the other. Both getters throw NullReferenceException until one has been set.
/// </summary>
internal class LabeledValue
{
   private string label;
   private object content;

   public string Label()
   {
      return this.label;
   }

   public void Label(string label)
   {
      this.label = label;
   }

   public string Value()
   {
      return this.content.ToString();
   }

   public void Value(string value)
   {
      this.content = value;
   }

   public string Text()
   {
      return this.content.ToString();
   }

   public void Text(string text)
   {
      this.content = text;
   }
}
