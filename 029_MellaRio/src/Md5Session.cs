/// <summary>
/// Pairs a session's algorithm and digest length with its running MD5 state.
/// </summary>
internal class Md5Session
{
    public HashInput Info = new HashInput();
    public Md5State Context = new Md5State();
}
