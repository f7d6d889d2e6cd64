internal partial class RotationOperation : Operation
{
    #region IInterface
    #region Public
    public Measure X
    {
        get => x;
        set => x = value;
    }
    public Measure Y
    {
        get => y;
        set => y = value;
    }
    public Angle Angle
    {
        get => angle;
        set => angle = value;
    }
    public override Token Clone()
    {
        // X, Y and Angle are assigned as they stand rather than cloned, unlike Node.Clone, which
        // clones its inner token.
        var oPdfOpText = new RotationOperation();
        oPdfOpText.X = X;
        oPdfOpText.Y = Y;
        oPdfOpText.Angle = Angle;
        CopyTo(oPdfOpText);
        return oPdfOpText;
    }
    #endregion
    #endregion
    #region Internal
    protected override Result Resolve(Context oPdfSize)
    {
        // The angle value is divided by 360 before it is passed on, so an angle value of 90 is
        // passed as 0.25 together with the X and Y values.
        var oPdfTextsCollection = new Rotation(Angle.Value / 360d, X.Value, Y.Value);
        return oPdfTextsCollection.ToResult();
    }
    #endregion
    #region INITIALIZATION
    public RotationOperation()
    {
        // The defaults put the pivot at (0, 0) with a default Angle until the properties are set.
        angle = new Angle();
        y = new Measure(0d);
        x = new Measure(0d);
    }
    #endregion
}
