/// <summary>
/// Applies one value under an integer key to an attribute collection.
/// </summary>
internal interface IAttributeApplier {
    void Apply(WelriTec.Formatting.AttrCollection attributes, int key, object value);
}
