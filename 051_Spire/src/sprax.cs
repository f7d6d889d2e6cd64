/// <summary>
/// Typed view over spreb: the indexer casts elements to sprhk, and b(int) returns e() of the
/// element at that index.
/// </summary>
internal class sprax : spreb
{
    public sprax(sprf9 A_0) :
        base(A_0) { }

    public int a(sprhk A_0)
    {
        return base.a(A_0);
    }

    public void b(int A_0, sprhk A_1)
    {
        base.b(A_0, A_1);
    }

    public string b(int A_0)
    {
        return this[A_0].e();
    }

    public new sprhk this[int A_0]
    {
        get { return base[A_0] as sprhk; }
        set { base[A_0] = value; }
    }
}
