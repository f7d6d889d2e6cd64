/// <summary>
/// Accepts every spr᥎ object: its ᜀ check returns true without looking at the argument.
/// </summary>
internal class AcceptAllFilter : xx, spr᪲<spr᥎>
{
    public AcceptAllFilter()
    {
    }

    public override bool ᜀ(spr᥎ obj)
    {
        return true;
    }
}
