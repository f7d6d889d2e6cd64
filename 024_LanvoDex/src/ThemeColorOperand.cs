internal partial class ThemeColorOperand :
			sprᶶ {
		public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor ThemeColor {
			get {
				return m_oThemeColor;
			}
			set {
				m_oThemeColor = value;
			}
		}
		/// <summary>
		/// Looks up an operand for ThemeColor through style, then evaluates that operand against
		/// the same style with a null second argument.
		/// </summary>
		protected override ArgbColor ᜀ( sprᝐ style )
		{
			 ClonedOperand scaleColor = style.ᜀ( ThemeColor );
			 return scaleColor.ᜀ( style ,  
						(sprḉ)null );
		}

		public override ClonedOperand ᜋ()
		{
			ThemeColorOperand oCopy = 
					new ThemeColorOperand();
			oCopy.ThemeColor = ThemeColor;
			// The copy gets ThemeColor before the base ᜀ call receives it.
			ᜀ( (sprᶶ)oCopy );
			return oCopy;
		}
	}
