/// <summary>
/// Advances a color's phase by half a turn through a PhaseCursor.
/// </summary>
internal class PhaseWrapper : FactoryBase {
    public override ColorValue Process(ColorValue value) {
        var cursor = new PhaseCursor(value);
        var phase = cursor.GetPhase() + 0.5;
        // Wraps only above 1: 0.7 becomes 1.2 then 0.2, but 0.5 becomes exactly 1 and stays 1.
        while (phase > 1) {
            phase--;
        }

        cursor.SetPhase(phase);
        return cursor.GetValue();
    }

    public override Product Clone() {
        return new PhaseWrapper();
    }
}
