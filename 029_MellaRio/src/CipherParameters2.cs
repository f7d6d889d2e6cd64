/// <summary>
/// Holds a chain's algorithm, direction and padding choice as public fields.
/// </summary>
internal class CipherParameters2
{
    public AlgorithmKind Algorithm;
    public CipherDirection Mode;
    public CipherPadding Padding;

    public CipherParameters2()
    {
    }
}
