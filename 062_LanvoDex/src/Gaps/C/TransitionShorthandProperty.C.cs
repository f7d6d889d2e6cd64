// Slice C: the parse state the transition shorthand's ParseValues walks through (015 TransitionShorthandProperty.cs
// names State.Undefined/TransitionProperty/TransitionDuration/TransitionDelay/TransitionTimingFunction); declared
// nowhere in the compiled half, taken from the uncompiled twin 024 TransitionShorthandProperty.cs (same order).
internal partial class TransitionShorthandProperty
{
    private enum State
    {
        Undefined,
        TransitionProperty,
        TransitionDuration,
        TransitionDelay,
        TransitionTimingFunction
    }
}
