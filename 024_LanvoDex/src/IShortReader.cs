/// <summary>
/// Reads a short value from a TreeNode.
/// </summary>
internal interface IShortReader
{
    short Read(TreeNode A_0);
}
