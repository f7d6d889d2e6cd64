/*
 * Holds one memory stream and one static instance of the same class.
 */
using System.IO;

internal partial class MemoryBuffer
{
    #region 成员变量

    /// <summary>
    /// Starts null, so check it before use.
    /// </summary>
    private MemoryStream stream = null;
    private static MemoryBuffer instance;

    #endregion
}
