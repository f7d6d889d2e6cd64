/// <summary>
/// Pairs a transform matrix, given at construction, with a points collection that stays null until
/// it is assigned through Points.
/// </summary>
internal class PathHolder
{
    private TransformMatrix transform;
    private NodeCollection points;

    internal PathHolder(TransformMatrix transform)
    {
        this.transform = transform;
        return;
    }

    internal TransformMatrix Transform
    {
        get
        {
            return this.transform;
        }
        set
        {
            this.transform = value;
        }
    }

    internal NodeCollection Points
    {
        get
        {
            return this.points;
        }
        set
        {
            this.points = value;
        }
    }
}
