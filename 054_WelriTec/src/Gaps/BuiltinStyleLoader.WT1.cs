// The helper the built-in table style loaders call after each Bold, BoldBidi, Italic or ItalicBidi assignment, under the
// names of their renderings (smethod_63, SetCharacterProperty, SetFormatProperty, SetBoldValue): it stores the value just
// set under the character format's key (60 Bold, 250 BoldBidi, 70 Italic, 260 ItalicBidi), "so that the property and the
// stored character property always hold the same flag" (BuiltinStyleLoader.cs).
using WelriTec.Formatting;

namespace WelriTec.Documents
{
	public partial class BuiltinStyleLoader
	{
		internal static void SetCharacterProperty(CharacterFormat format, int key, bool value)
		{
			format[key] = value;
		}

		internal static void smethod_63(CharacterFormat format, int key, bool value)
		{
			SetCharacterProperty(format, key, value);
		}

	}

	public abstract partial class Style
	{
		public partial class BuiltinStyleLoader
		{
			internal static void SetCharacterProperty(CharacterFormat format, int key, bool value)
			{
				format[key] = value;
			}

			internal static void smethod_63(CharacterFormat format, int key, bool value)
			{
				SetCharacterProperty(format, key, value);
			}

			internal static void SetFormatProperty(CharacterFormat format, int key, bool value)
			{
				SetCharacterProperty(format, key, value);
			}

			internal static void SetBoldValue(CharacterFormat format, int key, bool value)
			{
				SetCharacterProperty(format, key, value);
			}
		}
	}
}
