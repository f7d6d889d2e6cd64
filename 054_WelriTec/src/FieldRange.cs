/// <summary>
/// Mutable struct holding a field, a validity flag, children, Start, End and a kind.
/// </summary>
internal struct FieldRange {
    public WelriTec.Fields.Field Field;
    public bool IsValid;
    public System.Collections.Generic.List<WelriTec.DocumentObject> Children;
    public spr7202 Start;
    public spr7202 End;
    public spr11725 Kind;
}
