/// <summary>
/// Holds a shape's width, height, locked and visible state as plain values behind paired getter and
/// setter methods; setters store without checks, both sizes start at 0 and both flags start false,
/// so IsVisible reports false until set.
/// </summary>
internal class ShapeLayout2
{
    #region Fields
    private double width;
    private double height;
    private bool isLocked;
    private bool isVisible;
    #endregion

    #region Properties

    internal double Width()
    {
        return width;
    }

    internal void Width(double A_0)
    {
        width = A_0;
    }

    internal double Height()
    {
        return height;
    }

    internal void Height(double A_0)
    {
        height = A_0;
    }

    internal bool IsLocked()
    {
        return isLocked;
    }

    internal void IsLocked(bool A_0)
    {
        isLocked = A_0;
    }

    internal bool IsVisible()
    {
        return isVisible;
    }

    internal void IsVisible(bool A_0)
    {
        isVisible = A_0;
    }
    #endregion
}
