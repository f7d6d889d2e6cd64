/// <summary>
/// Holds a RotationAngle and two FixedPointValue objects for the controller, exposing each through
/// an unchecked get/set property so callers may replace or share them.
/// </summary>
internal class PageController : ControllerBase {
    private RotationAngle state = new RotationAngle();
    private FixedPointValue primaryHandler = new FixedPointValue();
    private FixedPointValue secondaryHandler = new FixedPointValue();

    /// <summary>
    /// Field initializers run before this base call, so each property starts with its own fresh
    /// instance.
    /// </summary>
    public PageController(Container container) : base(container) {
    }

    public RotationAngle State {
        get {
            return this.state;
        }
        set {
            this.state = value;
        }
    }

    public FixedPointValue PrimaryHandler {
        get {
            return this.primaryHandler;
        }
        set {
            this.primaryHandler = value;
        }
    }

    public FixedPointValue SecondaryHandler {
        get {
            return this.secondaryHandler;
        }
        set {
            this.secondaryHandler = value;
        }
    }
}
