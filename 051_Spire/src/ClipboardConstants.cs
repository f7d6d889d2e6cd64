/// <summary>
/// Holds one string constant naming an executable, grouped under file association.
/// </summary>
abstract class ClipboardConstants
{

    #region File Association

    public const string ExecutableName = "Clipbrd.exe";

    #endregion
}
