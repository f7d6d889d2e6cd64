/*
 * Holds document metadata strings plus opacity, read-only, scale and rotation values. Each value
 * has a getter and setter method pair that store and return it with no checks or conversion.
 */
#pragma warning disable

internal class DocumentOptions2
{
    /// <summary>
    /// The string fields stay null until their setters are called, because no constructor assigns
    /// them.
    /// </summary>
    private string title;
    private string subject;
    private string author;
    private string keywords;
    private string creator;
    /// <summary>
    /// opacity and scale start at 0, not 1, until set, and isReadOnly starts false.
    /// </summary>
    private double opacity;
    private bool isReadOnly;
    private double scale;
    /// <summary>
    /// Rotation is stored exactly as given; no unit, range or normalisation is applied here.
    /// </summary>
    private double rotation;
    public string Title()
    {
        return title;
    }
    public void Title(string value)
    {
        title = value;
    }
    public string Subject()
    {
        return subject;
    }
    public void Subject(string value)
    {
        subject = value;
    }
    public string Author()
    {
        return author;
    }
    public void Author(string value)
    {
        author = value;
    }
    public string Keywords()
    {
        return keywords;
    }
    public void Keywords(string value)
    {
        keywords = value;
    }
    public string Creator()
    {
        return creator;
    }
    public void Creator(string value)
    {
        creator = value;
    }
    public double Opacity()
    {
        return opacity;
    }
    public void Opacity(double value)
    {
        opacity = value;
    }
    public bool IsReadOnly()
    {
        return isReadOnly;
    }
    public void IsReadOnly(bool value)
    {
        isReadOnly = value;
    }
    public double Scale()
    {
        return scale;
    }
    public void Scale(double value)
    {
        scale = value;
    }
    public double Rotation()
    {
        return rotation;
    }
    public void Rotation(double value)
    {
        rotation = value;
    }
}
