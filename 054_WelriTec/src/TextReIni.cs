// Written from its callers: TextMeasurer.cs builds its three word-break patterns (chineseRegex, graphicRegex,
// greekRegex; NeedsWordBreak tests them in turn) from these. The hidden strings are the ones its twin TextMeasurer.2 (out)
// builds the same three patterns from (_specialPattern1-3, IsSpecialText), kept exactly.
internal static class TextReIni
{
	internal static readonly string CalCharWidth = Spire.CompoundFile.Doc.ClipboardData.b("അ󠋘󠒃󠔲󠃙󠕂󠕴󠎦󠖄󠕆󠎘󠒆󠈎󠉢󠛍󠍮󠘆󠋌󠉈󠌊󠍀󠍎󠕌󠓚󠕨󠕆󠃌󠗌󠛤󠏪󠂑󠍼󠔋󠄟󠈒󠎎󠍷󠁳󠋚󠔪󠓠󠒗󠄃󠈗󠄶󠇞󠘑󠈬󠉇󠑅󠉒󠛲󠓠󠐚󠕨󠛨󠔡󠏅󠔯󠎖󠈬󠀃󠑤󠏑󠍑󠅪󠊓󠓪󠂑󠛸󠈷󠒦", 5);

	internal static readonly string imageString = Spire.CompoundFile.Doc.ClipboardData.b("అ󠁬󠕐󠄴󠈥󠄏󠂱󠚛󠈽󠇱󠄷󠇷󠍪󠂵󠙀󠘶󠚖󠊲󠘟󠊹󠂯󠒪󠗤󠚥󠛰󠘍󠗟󠘧󠈑󠇰󠓪󠐢󠕳󠕹󠖌󠃀󠑂󠙆󠌪󠔛󠉝󠙤󠄪󠙠󠓴󠑓󠑗󠗲󠊜󠗘󠋚󠃴󠒂󠉶󠌹󠓴󠍩󠎚󠛻󠊵󠓲󠚤󠗎󠀍󠑨󠀏󠑭󠄓󠘊󠚚󠍨󠋕󠎨󠝎", 5);

	internal static readonly string greekString = Spire.CompoundFile.Doc.ClipboardData.b("അ󠗨󠔜󠚘󠋦󠁡󠄕󠒬󠒓󠏳󠇥󠕪󠁛󠐱󠐶󠌜󠄭󠏁󠛑󠍦󠍒󠋇󠛀󠄸󠊗󠌯󠀇󠛇󠏭󠐧󠕰󠄞󠂲󠜭󠈃󠎷󠍴󠝠󠎯󠘹󠒟󠏸󠙋󠌚󠍥󠙯󠎳󠕱󠜻󠜭󠐈󠐛󠈖󠒍󠎚󠈍󠓆󠙀󠄸󠇂󠕟󠔔󠏜󠂭󠍗󠗭󠊠󠓋󠈂󠚘󠓇󠟐󠉀󠉁󠍪󠄆󠏦󠉝󠈘󠛫󠅎󠁵󠍻", 5);
}
