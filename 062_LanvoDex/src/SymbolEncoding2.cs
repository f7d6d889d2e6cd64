/// <summary>
/// Gives the base symbol encoding a fixed four-entry table, built once by the static constructor,
/// that maps codes to other character codes.
/// </summary>
internal class SymbolEncoding2 : SymbolEncoding
{
   private static readonly System.Collections.Hashtable codeMap;

   static SymbolEncoding2()
   {
      codeMap = new System.Collections.Hashtable();
      codeMap.Add((object)61623, (object)8226);
      codeMap.Add((object)0, (object)32);
      codeMap.Add((object)8899, (object)8746);
      codeMap.Add((object)8901, (object)8729);
   }

   public SymbolEncoding2() : base(codeMap)
   {
   }
}
