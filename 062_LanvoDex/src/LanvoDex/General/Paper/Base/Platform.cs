// The operating system family EnvironmentHelper/SystemHelper.GetPlatform report (font folders, text measuring), held by no file.
namespace LanvoDex.General.Paper.Base
{
    internal enum Platform
    {
        Windows,
        Unix,
        MacOS
    }
}
