/// <summary>
/// Forwards byte filling and long generation to a Crc32Calculator instance owned by each generator.
/// </summary>
internal class RandomGenerator
{
    private Crc32Calculator calculator = new Crc32Calculator();

    public RandomGenerator()
    {
    }

    public void FillRandomBytes(byte[] buffer)
    {
        this.calculator.ahvx(buffer, 0, buffer.Length);
    }

    internal long NextLong()
    {
        return this.calculator.ahvw();
    }
}
