/// <summary>
/// Holds an integer value: the constructor that takes a token parses it with LengthParser and casts
/// ToNumber to int, while the other stores its integer argument directly; subclasses read it
/// through IntValue.
/// </summary>
internal abstract class CountComparisonBase : AspectRatioBase
{
   private int _value;

   public CountComparisonBase(TokenReader owner, TokenReader value)
      : base(owner, value)
   {
      LengthParser parser = new LengthParser(false);
      this._value = (int)parser.Parse(value).ToNumber();
   }

   public CountComparisonBase(TokenReader owner, int value)
      : base(owner, null)
   {
      this._value = value;
   }

   protected int IntValue
   {
      get
      {
         return _value;
      }
   }
}
