/*
 * Declares two public static read-only arrays and one private instance flag.
 */
namespace LanvoDex.Security.StringPrep.Unicode
{
    public partial class DecomposeData
    {
        private bool flag;

	public static readonly char[][] Offsets;

	public static readonly string[] Expansion;
    }
}
