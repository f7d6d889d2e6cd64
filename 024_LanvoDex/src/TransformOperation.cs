/// <summary>
/// Holds a MatrixValue and applies it by rotating a MatrixBuilder seeded from the incoming value by
/// the matrix's Angle divided by 360, keeping the value's Source. A matrix must be set before
/// Apply; Clone hands the same matrix to a new instance.
/// </summary>
internal class TransformOperation : FactoryBase
{
    [System.Runtime.CompilerServices.SpecialName]
    public MatrixValue Matrix()
    {
        return this.matrix;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Matrix(MatrixValue value)
    {
        this.matrix = value;
    }

    private MatrixValue matrix;

    public override OperationValue Apply(OperationValue value)
    {
        MatrixBuilder builder = new MatrixBuilder(value);
        builder.Rotate(this.Matrix().Angle() / 360.0);
        return new OperationValue(value.Source(), builder.Build());
    }

    public override IOperation Clone()
    {
        TransformOperation operation = new TransformOperation();
        operation.Matrix(this.Matrix());
        return operation;
    }
}
