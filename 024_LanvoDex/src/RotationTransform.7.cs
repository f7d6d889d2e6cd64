internal partial class RotationTransform : sprᮥ
{
	#region 构造函数
	public RotationTransform()
	{
		// Starting with a new TransformMatrix means Pivot has a value before any caller sets it.
		this.pgg = new TransformMatrix();
	}
	#endregion

	#region 属性

	public TransformMatrix Pivot
	{
		get
		{
			return this.pgg;
		}
		set
		{
			this.pgg = value;
		}
	}

	#endregion

	#region 方法

	public override Color Rotate(Color A_0)
	{
		Angle _angle = new Angle(A_0);
		// The pivot's ᜂ() value is divided by 360 before it is added, so a pivot value of 90 adds
		// 0.25 to the angle's ᜂ() component.
		_angle.ᜂ(_angle.ᜂ() + (this.Pivot.ᜂ() / 360.0));
		// The result keeps A_0.ᜁ() and takes its second part from the adjusted angle.
		return new Color(A_0.ᜁ(), _angle.ᜁ());
	}

	public override OperationBase Clone()
	{
		RotationTransform _rotateTransform = new RotationTransform();
		_rotateTransform.Pivot = this.Pivot;
		return _rotateTransform;
	}

	#endregion
}
