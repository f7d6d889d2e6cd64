/// <summary>
/// Carries a formula string, its location and a FormulaInfoSetAction to event handlers; all three
/// values are settable, so a handler can change what the raiser reads back after the event.
/// </summary>
internal class FormulaInfoEventArgs : System.EventArgs {
    private MellaRio.Calculation.FormulaInfoSetAction action;
    private string formula;
    private string location;

    public FormulaInfoEventArgs(string formula, string location, MellaRio.Calculation.FormulaInfoSetAction action) {
        this.formula = formula;
        this.location = location;
        this.action = action;
    }

    public MellaRio.Calculation.FormulaInfoSetAction Action {
        get {
            return action;
        }
        set {
            action = value;
        }
    }

    public string Formula {
        get {
            return formula;
        }
        set {
            formula = value;
        }
    }

    public string Location {
        get {
            return location;
        }
        set {
            location = value;
        }
    }
}
