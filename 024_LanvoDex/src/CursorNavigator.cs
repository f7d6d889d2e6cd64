/// <summary>
/// Color filter that offsets the adjuster's afuy() value by icc().afcg(), then rebuilds the color
/// from the input's ydh() and afux(); its clone is a new instance.
/// </summary>
internal class CursorNavigator : Filter {
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor A_0) {
        var adjuster = new ColorAdjuster(A_0);
        adjuster.afuw(adjuster.afuy() + icc().afcg());
        return new ArgbColor(A_0.ydh(), adjuster.afux());
    }

    protected override Filter __n4e07408562bedb8b60ce05c1() {
        return new CursorNavigator();
    }

    public CursorNavigator() {
    }
}
