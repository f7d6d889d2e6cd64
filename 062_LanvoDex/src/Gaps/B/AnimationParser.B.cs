// The parse states of the 'animation' shorthand 015 AnimationParser.cs walks its tokens through (nested enum held by
// its twins 024 AnimationParser.5.cs and 015 AnimationProperty.cs in this order; the readable half lacks it).
partial class AnimationParser
{
    private enum State
    {
        Undefined,
        Name,
        Duration,
        TimingFunction,
        Delay,
        IterationCount,
        Direction,
        FillMode
    }
}
