/// <summary>
/// Defines a processor whose CreateNext returns a new instance of this same class.
/// </summary>
internal class PassThroughProcessor : ProcessorBase {
    public override IProcessor CreateNext() {
        return new PassThroughProcessor();
    }
    public PassThroughProcessor() {
    }
}
