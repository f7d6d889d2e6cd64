/// <summary>
/// Builds a new ColorValue by shifting a Cursor made from the input; the parameterless override
/// returns a fresh AdvanceStage.
/// </summary>
internal class AdvanceStage : ActionBase2
{
    public override ColorValue __n4e07408562bedb8b60ce05c1(ColorValue A_0)
    {
        Cursor cursor = new Cursor(A_0);
        // The new position is the current position plus the amount from imb().aigf().
        cursor.aizj(cursor.aizl() + this.imb().aigf());
        // Keeps A_0.aapk() and pairs it with the cursor's result.
        return new ColorValue(A_0.aapk(), cursor.aizk());
    }

    protected override ActionBase2 __n4e07408562bedb8b60ce05c1()
    {
        return new AdvanceStage();
    }
}
