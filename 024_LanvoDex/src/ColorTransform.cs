/// <summary>
/// Abstract converter holding one scale value; Clone asks the subclass for an empty instance
/// through CreateEmpty, then copies the scale onto it.
/// </summary>
internal abstract class ColorTransform : AnnotationBase, IConverter
				{
					private DoubleValue scale = new DoubleValue(0.0);
					public DoubleValue Scale
					{
						get
						{
							return scale;
						}
						set
						{
							scale = value;
						}
					}
					protected abstract ColorTransform CreateEmpty();
					public override IConverter Clone()
					{
						ColorTransform clone = CreateEmpty();
						clone.Scale = Scale;
						return clone;
					}
				}
