/// <summary>
/// Matches a target when a value obtained through the inherited rule is at least the target's
/// width.
/// </summary>
internal 
class WidthFitRule : 
WidthMatchRule
{

    public 
    WidthFitRule(
    CssTokenStream moveDintance ,
    CssTokenStream downDistance ):base (
    moveDintance ,
    downDistance )
    {
    }

    public override 
    bool __n5feceb66ffc86f38d952786c(
    IMatchTarget canvas )
    {
        // A value exactly equal to the width counts as a match.
        return lpj().jjj() >= canvas.yoe().Width ;
    }
}
