/*
 * Applies text formatting to text ranges and converts unit-suffixed length strings into point
 * values returned as strings. ApplyCharacterFormat first lays down the format held in ᜦ through
 * ApplyBaseCharacterFormat, then overlays the format returned by ᜏ(), so overlay settings win
 * wherever both are set. GetNodeFormat and HasNodeFormat choose between ᜏ() and ᜁ() for an XML
 * node, based on the result of ᜀ.
 */
using System;


using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Utilities;
using WelriTec.Tables;
using WelriTec.Fields.Shapes;
using WelriTec.Bookmarks;
using WelriTec.Collections;
using System.Xml;
using WelriTec.Interface;
using System.Drawing;
namespace WelriTec
{
    internal partial class sprឺ : spr᠒, IDisposable
    {
        private void ApplyCharacterFormat(ITextRange A_0)
        {
            // The base format is skipped only when ᜧ is true and fls is in a cell. When ᜧ is
            // false, short-circuiting means fls is never read.
            if (!ᜧ || !fls.IsInCell)
            {
                ApplyBaseCharacterFormat(A_0);
            }
            gt gtVar = ᜏ();
            // When ᜌ() is true, the range keeps only the base format and none of the overlay below
            // is applied.
            if (gtVar.ᜌ())
            {
                return;
            }
            // Bold from the overlay is ignored when ᜰ is non-null and its character format already
            // has key 4.
            if ((ᜰ == null || !ᜰ.CharacterFormat.HasKey(4)) && gtVar.ᜀ(2))
            {
                A_0.CharacterFormat.Bold = gtVar.ᜍ();
            }
            if (gtVar.ᜀ(4))
            {
                A_0.CharacterFormat.Italic = gtVar.ᜆ();
            }
            // Underline and strikeout can only be switched on here, never off. Clearing them
            // happens only in ApplyBaseCharacterFormat.
            if (gtVar.ᜀ(3) && gtVar.ᜋ())
            {
                A_0.CharacterFormat.UnderlineStyle = UnderlineStyle.Single;
            }
            if (gtVar.ᜀ(5) && gtVar.ᜂ())
            {
                A_0.CharacterFormat.IsStrikeout = true;
            }
            // Color.Empty counts as unset, so an empty color never overwrites a color already on
            // the range.
            if (gtVar.ᜀ(6) && gtVar.ᜄ() != Color.Empty)
            {
                A_0.CharacterFormat.TextColor = gtVar.ᜄ();
            }
            if (gtVar.ᜀ(1) && gtVar.ᜃ().Length > 0)
            {
                // Trim strips single quotes only at the ends, so 'Body Font' becomes Body Font
                // while inner quotes stay.
                char[] trimChars = new char[1] { '\'' };
                A_0.CharacterFormat.FontName = gtVar.ᜃ().Trim(trimChars);
            }
            // Font size falls back in order: the overlay's size, then the current paragraph
            // style's size, then a document style looked up by name, then 12. The range's own size
            // is kept when none of these apply.
            if (gtVar.ᜀ(0))
            {
                A_0.CharacterFormat.FontSize = gtVar.ᜁ();
            }
            else if (ᜍ().ParaStyle != null && ᜍ().ParaStyle.CharacterFormat.HasKey(3))
            {
                A_0.CharacterFormat.FontSize = ᜍ().ParaStyle.CharacterFormat.FontSize;
            }
            else if (!A_0.CharacterFormat.HasKey(3))
            {
                // If no style has that name, or it is not a ParagraphStyle, the cast yields null
                // and the size becomes 12.
                WelriTec.Documents.ParagraphStyle paragraphStyle = A_0.Document.Styles.FindByName(AppConstants.SpireTablePrefix) as WelriTec.Documents.ParagraphStyle;
                if (paragraphStyle != null)
                {
                    A_0.CharacterFormat.FontSize = ((paragraphStyle.CharacterFormat.FontSize != 12f) ? paragraphStyle.CharacterFormat.FontSize : 12f);
                }
                else
                {
                    A_0.CharacterFormat.FontSize = 12f;
                }
            }
            if (gtVar.ᜀ(7) && gtVar.ᜎ() != Color.Empty)
            {
                A_0.CharacterFormat.TextBackgroundColor = gtVar.ᜎ();
            }
            // No flag check is made here, so any value other than None overrides the base setting,
            // and None never clears it.
            if (gtVar.fog() != SubSuperScript.None)
            {
                A_0.CharacterFormat.SubSuperScript = gtVar.fog();
            }
        }

        private void ApplyBaseCharacterFormat(ITextRange A_0)
        {
            if (ᜦ == null)
            {
                return;
            }
            // A size is applied only when it is positive, and a name only when it is non-empty.
            if (ᜦ.ᜁ() > 0f)
            {
                A_0.CharacterFormat.FontSize = ᜦ.ᜁ();
            }
            if (ᜦ.ᜃ().Length > 0)
            {
                A_0.CharacterFormat.FontName = ᜦ.ᜃ();
            }
            if (ᜦ.ᜀ(6) && ᜦ.ᜄ() != Color.Empty)
            {
                A_0.CharacterFormat.ForeColor = ᜦ.ᜄ();
            }
            if (ᜦ.ᜀ(2))
            {
                A_0.CharacterFormat.Bold = ᜦ.ᜍ();
            }
            if (ᜦ.ᜀ(3))
            {
                WelriTec.Formatting.CharacterFormat characterFormat = A_0.CharacterFormat;
                // Unlike the overlay, this sets None when ᜋ() is false, so the base format can
                // clear underline.
                characterFormat.UnderlineStyle = ᜦ.ᜋ() ? UnderlineStyle.Single : UnderlineStyle.None;
            }
            if (ᜦ.ᜀ(5))
            {
                A_0.CharacterFormat.IsStrikeout = ᜦ.ᜂ();
            }
            if (ᜦ.ᜀ(4))
            {
                A_0.CharacterFormat.Italic = ᜦ.ᜆ();
            }
            if (ᜦ.ᜀ(16))
            {
                A_0.CharacterFormat.SubSuperScript = ᜦ.fog();
            }
        }

        private gt GetNodeFormat(XmlNode A_0)
        {
            if (HasNodeFormat(A_0))
            {
                return ᜏ();
            }
            return ᜁ();
        }

        internal string ConvertToPoints(string A_0)
        {
            // This one constant maps straight to a fixed string, before any number is parsed.
            if (A_0 == AppConstants.PageWidth)
            {
                return AppConstants.PageWidthValue;
            }
            float num = float.MinValue;
            if (A_0.EndsWith(AppConstants.Mm))
            {
                return A_0.Replace(AppConstants.Mm, string.Empty);
            }
            if (A_0.EndsWith(AppConstants.Cm))
            {
                // Convert.ToSingle parses with the current culture and throws FormatException on
                // text that is not numeric.
                float num2 = Convert.ToSingle(A_0.Replace(AppConstants.Cm, string.Empty));
                float num3;
                // The width comes from the first source available, in order: fls, flt, ᜦ, then
                // flp.krp(), or 0 if that is null. With 2 and a width of 450, the result is 2 /
                // 100 * 450 = 9.
                if (fls != null)
                {
                    num3 = fls.Document.Sections[0].PageSetup.ClientWidth;
                }
                else if (flt != null)
                {
                    num3 = flt.Document.Sections[0].PageSetup.ClientWidth;
                }
                else if (ᜦ != null)
                {
                    num3 = ᜦ.ᜀ();
                }
                else
                {
                    num3 = ((flp.krp() != null) ? flp.krp().PageSetup.ClientWidth : 0f);
                }
                num = num2 / 100f * num3;
                return num.ToString();
            }
            if (A_0.EndsWith(AppConstants.Ex))
            {
                float num6 = Convert.ToSingle(A_0.Replace(AppConstants.Ex, string.Empty));
                // Ex and Em values are both multiplied by 12, so 1.5 becomes 18.
                num = num6 * 12f;
            }
            else if (A_0.EndsWith(AppConstants.Pi))
            {
                float num9 = Convert.ToSingle(A_0.Replace(AppConstants.Pi, string.Empty));
                num = PointsConverter.FromInch(num9);
            }
            else if (A_0.EndsWith(AppConstants.Pt))
            {
                float num8 = Convert.ToSingle(A_0.Replace(AppConstants.Pt, string.Empty));
                num = PointsConverter.FromCm(num8);
            }
            else if (A_0.EndsWith(AppConstants.Em))
            {
                float num7 = Convert.ToSingle(A_0.Replace(AppConstants.Em, string.Empty));
                num = num7 * 12f;
            }
            else if (A_0.EndsWith(AppConstants.P))
            {
                // The number is divided by 10 before conversion, so 25 is converted as 2.5.
                float num10 = Convert.ToSingle(A_0.Replace(AppConstants.P, string.Empty)) / 10f;
                num = PointsConverter.FromCm(num10);
            }
            else
            {
                // Any other suffix ends up here, but only Px is removed, so an unrecognized suffix
                // makes the parse throw.
                float num11 = Convert.ToSingle(A_0.Replace(AppConstants.Px, string.Empty));
                num = PointsConverter.FromPixel(num11);
            }
            // float.ToString uses the current culture, so the decimal separator can be a comma.
            return num.ToString();
        }

        private bool HasNodeFormat(XmlNode A_0)
        {
            // The flag passed by reference is discarded, and only the return value of ᜀ is used.
            bool flag = false;
            return ᜀ(A_0, ref flag);
        }
    }
}
