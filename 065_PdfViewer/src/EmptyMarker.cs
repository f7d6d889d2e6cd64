/// <summary>
/// Declares a class with no fields or behavior beyond a parameterless constructor.
/// </summary>
internal class EmptyMarker {

    public EmptyMarker() {}
}
