/*
 * Builds Font objects that degrade step by step instead of failing. It first tries direct
 * construction, then the named family with the closest supported style, then a default family
 * captured once when the type initializes. Style resolution swaps only the bold/italic part of the
 * request and keeps underline and strikeout. The remaining helpers read a font's GDI character set
 * through a LOGFONT filled by ToLogFont.
 */
using WelriTec;
using System;
using System.Drawing;

internal static class FontHelper
	{
		private static FontFamily defaultFamily;

		static FontHelper()
		{
			try
			{
				// Records whatever family the Font constructor picks for an empty name. If that
				// throws, defaultFamily stays null, and the final fallback in CreateFont then
				// returns null.
				Font font = new Font(string.Empty, 1f);
				FontHelper.defaultFamily = font.FontFamily;
			}
			catch (Exception)
			{
			}
		}

		public static Font CreateFont(string name, float size)
		{
			return FontHelper.CreateFont(name, size, System.Drawing.FontStyle.Regular);
		}

		public static Font CreateFont(string name, float size, System.Drawing.FontStyle style)
		{
			Font result;
			try
			{
				result = new Font(name, size, style);
			}
			catch (Exception)
			{
				// A non-positive size is retried at 9 points with the same name. Any other
				// construction failure goes through family-based style resolution.
				if (!(size <= 0f))
				{
					FontFamily fontFamily = null;
					try
					{
						fontFamily = new FontFamily(name);
					}
					catch (Exception)
					{
					}
					// A null family makes this overload return null, so an unknown name falls
					// through to the default family.
					Font font = FontHelper.CreateFont(fontFamily, size, style);
					if (font == null)
					{
						font = FontHelper.CreateFont(FontHelper.defaultFamily, size, style);
					}
					result = font;
				}
				else
				{
					result = new Font(name, 9f, style);
				}
			}
			return result;
		}

		public static Font CreateFont(FontFamily family, float size, System.Drawing.FontStyle style)
		{
			if (family == null)
			{
				return null;
			}
			if (size <= 0f)
			{
				return null;
			}
			System.Drawing.FontStyle boldItalic = System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic;
			System.Drawing.FontStyle resolved = System.Drawing.FontStyle.Regular;
			System.Drawing.FontStyle fallback = System.Drawing.FontStyle.Regular;
			bool found = true;
			// Picks the fullest requested bold/italic combination the family supports. For
			// example, Bold|Italic|Underline on a family with only Bold resolves to Bold, which
			// becomes Bold|Underline after merging.
			if ((style & boldItalic) == boldItalic && family.IsStyleAvailable(boldItalic))
			{
				resolved |= boldItalic;
			}
			else if ((style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold && family.IsStyleAvailable(System.Drawing.FontStyle.Bold))
			{
				resolved |= System.Drawing.FontStyle.Bold;
			}
			else if ((style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic && family.IsStyleAvailable(System.Drawing.FontStyle.Italic))
			{
				resolved |= System.Drawing.FontStyle.Italic;
			}
			else if (family.IsStyleAvailable(System.Drawing.FontStyle.Regular))
			{
				resolved |= System.Drawing.FontStyle.Regular;
			}
			else
			{
				found = false;
			}
			// With no Regular face, the first available of Bold, Italic and BoldItalic is
			// remembered as fallback. For example, requesting Italic from a Bold-only family
			// leaves resolved at Regular and ends in a Bold font.
			if (!found && !family.IsStyleAvailable(System.Drawing.FontStyle.Regular))
			{
				if (family.IsStyleAvailable(System.Drawing.FontStyle.Bold))
				{
					if ((style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold)
					{
						resolved |= System.Drawing.FontStyle.Bold;
					}
					fallback = System.Drawing.FontStyle.Bold;
				}
				else if (family.IsStyleAvailable(System.Drawing.FontStyle.Italic))
				{
					if ((style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic)
					{
						resolved |= System.Drawing.FontStyle.Italic;
					}
					fallback = System.Drawing.FontStyle.Italic;
				}
				else if (family.IsStyleAvailable(boldItalic))
				{
					if ((style & boldItalic) == boldItalic)
					{
						resolved |= boldItalic;
					}
					fallback = boldItalic;
				}
			}
			// Regular is zero, so any set bit means a styled face was chosen. A construction
			// failure here returns null instead of throwing.
			if (resolved != System.Drawing.FontStyle.Regular)
			{
				Font font;
				try
				{
					resolved = FontHelper.MergeDecorations(style, resolved);
					font = new Font(family, size, resolved);
				}
				catch (Exception)
				{
					font = null;
				}
				return font;
			}
			if (family.IsStyleAvailable(System.Drawing.FontStyle.Regular))
			{
				resolved = FontHelper.MergeDecorations(style, resolved);
				return new Font(family, size, resolved);
			}
			// The family offers none of the checked faces, so the caller gets null.
			if (fallback == System.Drawing.FontStyle.Regular)
			{
				return null;
			}
			fallback = FontHelper.MergeDecorations(style, fallback);
			return new Font(family, size, fallback);
		}

		private static System.Drawing.FontStyle MergeDecorations(System.Drawing.FontStyle source, System.Drawing.FontStyle target)
		{
			System.Drawing.FontStyle fontStyle1 = System.Drawing.FontStyle.Underline;
			if ((source & fontStyle1) == fontStyle1)
			{
				target |= fontStyle1;
			}
			fontStyle1 = System.Drawing.FontStyle.Strikeout;
			if ((source & fontStyle1) == fontStyle1)
			{
				target |= fontStyle1;
			}
			return target;
		}

		/// <summary>
		/// Reads the charset from a throwaway 1-point font of that name.
		/// </summary>
		internal static byte GetCharSet(string name)
		{
			return FontHelper.GetCharSet(new Font(name, 1f));
		}

		internal static byte GetCharSet(Font font)
		{
			if (font != null)
			{
				return (byte)FontHelper.GetLogFont(font).lfCharSet;
			}
			else
			{
				return 0;
			}
		}

		internal static WelriTec.LOGFONT GetLogFont(Font font)
		{
			if (font != null)
			{
				WelriTec.LOGFONT lOGFONT = new WelriTec.LOGFONT();
				// ToLogFont fills the given LOGFONT instance in place.
				font.ToLogFont(lOGFONT);
				return lOGFONT;
			}
			else
			{
				return new WelriTec.LOGFONT();
			}
		}
	}
