/// <summary>
/// Produces a product by returning a new instance of its own type.
/// </summary>
internal class Producer : ProducerBase {
    public override Product Produce() {
        // Each call allocates a separate object, so callers never share results.
        return new Producer();
    }
    public Producer() {

    }
}
