/*
 * A handler delegate whose payload is a plain string, not EventArgs.
 */
namespace WelriTec
{
    public delegate void WelriTecFreeInfo(object sender, string args);
}
