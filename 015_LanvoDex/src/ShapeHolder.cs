/// <summary>
/// Holds an outline ObjectCollection, initially a new one, read and replaced via the Outline
/// overloads.
/// </summary>
internal class ShapeHolder {
    private ObjectCollection outline;

    public ShapeHolder() {
        Outline(new ObjectCollection());
    }

    public ObjectCollection Outline() {
        return outline;
    }

    public void Outline(ObjectCollection value) {
        outline = value;
    }
}
