/// <summary>
/// Wraps a scalar function around a named argument, taking the name from args[1]. The constructor
/// throws ArgumentOutOfRangeException when args has fewer than two items. Evaluation looks up a
/// value through MathUtil.kdm using that name and the context, then returns the wrapped function
/// applied to it.
/// </summary>
internal class ArgumentFunction : FunctionBase
{
   private readonly IScalarFunction function;
   private readonly string argumentName;
   public ArgumentFunction( string[] args, IScalarFunction seq ) 
   {
      const int _sec_prefix = 13;
      if (args.Length < 2)
      {
         throw new System.ArgumentOutOfRangeException( LanvoDex.Actions.PdfNamedAction.b("昨共৆∺䜁乏㠯䤟", _sec_prefix), LanvoDex.Actions.PdfNamedAction.b("谒䫔䆖㛘㠚⁜䀞传䤢․圦⵨番萬⭮", _sec_prefix) );
      }
      argumentName = args[1];
      function = seq;
   }
   public string ArgumentName
   {
      get { return argumentName; }
   }
   public double __n5feceb66ffc86f38d952786c( EvaluationContext rc )
   {
      double inner = MathUtil.kdm(ArgumentName, rc);
      return function.__n5feceb66ffc86f38d952786c(inner);
   }
}
