internal partial class HueRotationFilter : ColorFilter
	{
		/// <summary>
		/// Returns the stored rotation, which the constructor sets to a new Angle so it is never
		/// left unset.
		/// </summary>
		public Angle GetRotation()
		{
			return this.rotation;
		}

		public void SetRotation(Angle A_0)
		{
			this.rotation = A_0;
		}

		public override ColorValue2 Rotate(ColorValue2 A_0)
		{
			AlphaEditor editor = new AlphaEditor(A_0);
			// Degrees are divided by 360 because the editor's hue is a fraction of a turn: a
			// 90-degree rotation adds 0.25.
			editor.SetHue(editor.GetHue() + this.GetRotation().GetDegrees() / 360.0);
			// The input's alpha is carried over explicitly around the edited color.
			return new ColorValue2(A_0.GetAlpha(), editor.GetColor());
		}

		public override IFilter Clone()
		{
			HueRotationFilter obj = new HueRotationFilter();
			obj.SetRotation(this.GetRotation());
			return obj;
		}

		public HueRotationFilter()
		{
			rotation = new Angle();
		}
	}
