/// <summary>
/// Carries an owner field that the matching GraphicsStateTracker constructor sets to the new
/// tracker.
/// </summary>
sealed class StateLink
{
    internal GraphicsStateTracker owner;

    internal StateLink()
    {
    }
}
