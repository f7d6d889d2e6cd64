/// <summary>
/// Holds a passphrase, salt, IV and iteration count with getters; Transform builds a new
/// CipherEngine on each call from the input bytes and these settings, passing the salt last, and
/// returns its oel result.
/// </summary>
internal class Cipher
{
    private string passphrase;

    private byte[] salt;

    private byte[] iv;

    private int iterations;

    public string Passphrase()
    {
        return this.passphrase;
    }

    public byte[] Salt()
    {
        return this.salt;
    }

    public byte[] Iv()
    {
        return this.iv;
    }

    public int Iterations()
    {
        return this.iterations;
    }

    public byte[] Transform(byte[] data)
    {
        CipherEngine engine = new CipherEngine(data, this.Passphrase(), this.Iv(), this.Iterations(), this.Salt());
        return engine.oel();
    }
}
