/*
 * Stores a ThemeColor and builds its fill by asking the spr116 argument for a spr5323 that matches
 * that color.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class ThemeColorFill : spr2370 {
		public ThemeColor ThemeColor() {
			return this.ugi;
		}

		public void SetThemeColor(ThemeColor A_0) {
			this.ugi = A_0;
		}

		protected override Color2 CreateFill(spr116 A_0) {
			spr5323 style = A_0.__n5feceb66ffc86f38d952786c(this.ThemeColor());
			return style.__n6b86b273ff34fce19d6b804e(A_0, (ICloneableValue)null);
		}

		/// <summary>
		/// Clones by copying the theme color into a new instance, then passing that instance to a
		/// base-class method before returning it.
		/// </summary>
		public override spr5323 Clone() {
			ThemeColorFill style = new ThemeColorFill();
			style.SetThemeColor(this.ThemeColor());
			base.__n3fdba35f04dc8c462986c992(style);
			return style;
		}
}
