/*
 * Models the animation-direction property as an enum value tagged PropertyType.AnimationDirection,
 * created from a token and its value tokens, from a direct AnimationDirection, or blank through
 * CreateEmpty; CreateDefault supplies Normal.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

	internal class AnimationDirectionProperty : PropertyBase<AnimationDirection>
	{
		internal AnimationDirectionProperty(CssToken token, IList<CssToken> values)
			: base(PropertyType.AnimationDirection, token, values)
		{
		}

		private AnimationDirectionProperty()
		{
		}

		internal AnimationDirectionProperty(AnimationDirection value)
			: base(PropertyType.AnimationDirection, value)
		{
		}

		protected override PropertyBase2<EnumValue<AnimationDirection>> CreateEmpty()
		{
			return new AnimationDirectionProperty();
		}

		public static AnimationDirectionProperty CreateDefault()
		{
			return new AnimationDirectionProperty(AnimationDirection.Normal);
		}
	}
