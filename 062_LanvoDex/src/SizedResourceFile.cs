/*
 * Adds an integer order to a resource file. The string goes to the base as its extension.
 */
using LanvoDex.General.Paper.Cache;

internal class SizedResourceFile : ResourceFile
{
    public SizedResourceFile(int A_0, string A_1, sprẘ A_2, long A_3)
        :
        base(A_1, A_2, A_3)
    {
        order = A_0;
    }
    private int order;

    /// <summary>
    /// The order is stored as int and widened to long on return.
    /// </summary>
    public long Order()
    {
        return this.order;
    }
}
