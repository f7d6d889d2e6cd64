/// <summary>
/// Single-field value type holding one NativePoint position.
/// </summary>
internal struct PositionData {
    public NativePoint Point;
}
