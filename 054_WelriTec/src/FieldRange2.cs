/// <summary>
/// Stores a section-properties reference, an enabled flag, an opacity and a duration for a
/// TextBase-derived object, each behind a plain get/set method pair. None of the setters validate
/// or clamp their input.
/// </summary>
internal class FieldRange2 : TextBase {
    private SectionProperties source;
    private float opacity;
    private float duration;
    [System.Runtime.CompilerServices.SpecialName]
    internal SectionProperties GetSource() {
        return source;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSource(SectionProperties A_0) {
        source = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetIsEnabled() {
        return isEnabled;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetIsEnabled(bool A_0) {
        isEnabled = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float GetOpacity() {
        return opacity;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetOpacity(float A_0) {
        opacity = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float GetDuration() {
        return duration;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetDuration(float A_0) {
        duration = A_0;
    }
    /// <summary>
    /// Starts as true, so a new instance reports enabled until SetIsEnabled(false) is called.
    /// </summary>
    private bool isEnabled = true;
}
