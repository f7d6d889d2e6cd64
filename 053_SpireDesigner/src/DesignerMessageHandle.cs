namespace Spire.Designer
{
    /// <summary>
    /// The designer message handle.
    /// </summary>
    public delegate void DesignerMessageHandle(object sender, string message);
}
