internal partial class AnnotationRotation : AnnotationBase, IConverter
{
	public OffsetValue Rotation
	{
		get
		{
			return yhp;
		}
		set
		{
			yhp = value;
		}
	}

	public override ArgbColor ApplyTransform(ArgbColor color)
	{
		MatrixBuilder builder = new MatrixBuilder(color);
		// Adds the rotation divided by 360 to the builder's current value, so a rotation of 90
		// adds 0.25.
		builder.gjb(builder.gja() + (double)Rotation.ten() / 360.0);
		// Keeps color.ltn() and pairs it with the builder's updated value.
		return new ArgbColor(color.ltn(), builder.gjb());
	}

	public override IConverter Clone()
	{
		AnnotationRotation clone = new AnnotationRotation();
		clone.Rotation = Rotation;
		return clone;
	}

	public AnnotationRotation()
	{
		yhp = new OffsetValue();
	}
}
