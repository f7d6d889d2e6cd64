/// <summary>
/// Builds a 256-entry byte lookup table where entry i is 255 * (Scale * (i/255)^Gamma + Offset),
/// rounded with Math.Round's default round-half-to-even rule and clamped to 0–255. GetTable
/// rebuilds and replaces Table on every call. For Scale 1, Gamma 2 and Offset 0, entry 128 is 255 *
/// 0.2520, about 64.25, stored as 64.
/// </summary>
internal class GammaCurve : FunctionBase {
    public float Gamma;

    public byte[] Table;

    public float Scale;

    public float Offset;

    public GammaCurve(float scale, float gamma, float offset) {
        this.Scale = scale;
        this.Gamma = gamma;
        this.Offset = offset;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual byte[] GetTable() {
        BuildTable();
        return this.Table;
    }

    private void BuildTable() {
        this.Table = new byte[256];
        int index = 0;
        do {
            if (index <= 255) {
                int value = (int)System.Math.Round((255d * (this.Scale * System.Math.Pow(((float)(index) / 255f), this.Gamma) + this.Offset)));
                if (value > 255) {
                    value = 255;
                }
                if (value < 0) {
                    value = 0;
                }
                this.Table[index] = (byte)(value & 255);
                index++;
            }
        }
        while (index <= 255);
    }
}
