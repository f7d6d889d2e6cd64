/// <summary>
/// Effect with no settings of its own; Copy returns a new default instance.
/// </summary>
internal class EffectPrototype : ShapeEffectBase, ICopyable {
    public override ICopyable Copy() {
        return new EffectPrototype();
    }
    public EffectPrototype() {
    }
}
