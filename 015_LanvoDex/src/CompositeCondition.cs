/// <summary>
/// Abstract base for filters built from two child filters, which the constructor stores and Left
/// and Right return unchanged; its own base gets an empty token.
/// </summary>
internal abstract class CompositeCondition : ActionFilterBase {
    private readonly ActionFilterBase left;
    private readonly ActionFilterBase right;

    public CompositeCondition(ActionFilterBase left, ActionFilterBase right) : base(CssToken.CreateEmpty()) {
        this.left = left;
        this.right = right;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ActionFilterBase Right() {
        return right;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ActionFilterBase Left() {
        return left;
    }
}
