/*
 * Copies border settings held in gu's fields onto a CellFormat's Borders. ᜀ first applies the
 * table-wide width, style and color (ᜁ, ᜂ, fol) to the outer, horizontal and vertical borders
 * through the three Set helpers. It then applies each side's own style, width and color through
 * ApplyBorder. Throughout, a width of -1 and Color.Empty mean unset. A second pass runs only when
 * neither ᜁ nor ᜂ was set and ᜏ is not null; it gives sides without a style a color resolved from
 * this object, then from ᜏ.
 */
using System;
using System.Drawing;

using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Utilities;
using WelriTec.Fields.OMath;
using WelriTec.Fields;
using WelriTec.Formatting;

using WelriTec;
using WelriTec.Fields.Shapes;
using WelriTec.Commom;

internal partial class sprឺ : spr᠒, IDisposable
{
    internal partial class gu
    {
        internal void ᜀ(CellFormat A_0)
        {
            // Stays true only while neither ᜁ nor ᜂ is set, and so gates the per-side fallback
            // pass below.
            bool flag = true;

            // A table-wide width also forces Outset on every border, and a set ᜂ below replaces
            // that Outset.
            if (ᜁ != -1f)
            {
                flag = false;
                SetLineWidth(A_0.Borders, ᜁ);
                SetBorderType(A_0.Borders, WelriTec.Documents.BorderStyle.Outset);
            }

            // A table-wide style resets the color to Silver and uses width 1 when no width was
            // given. For example, ᜁ=-1 and ᜂ=Double give Double, Silver, width 1.
            if (ᜂ != WelriTec.Documents.BorderStyle.None)
            {
                flag = false;
                SetBorderType(A_0.Borders, ᜂ);
                SetColor(A_0.Borders, Color.Silver);
                if (ᜁ == -1f)
                {
                    SetLineWidth(A_0.Borders, 1f);
                }
            }

            // This runs after the style block, so an explicit color wins over the Silver set
            // there.
            if (fol != Color.Empty)
            {
                SetColor(A_0.Borders, fol);
            }

            // Per-side settings run after the table-wide ones, so they override them on that side.
            ApplyBorder(A_0.Borders.Top, ᜇ, ᜋ, ᜃ);
            ApplyBorder(A_0.Borders.Bottom, ᜈ, ᜌ, ᜄ);
            ApplyBorder(A_0.Borders.Left, ᜉ, ᜍ, ᜅ);
            ApplyBorder(A_0.Borders.Right, ᜊ, ᜎ, ᜆ);

            if (!flag || ᜏ == null)
            {
                return;
            }

            //top
            if (ᜇ == WelriTec.Documents.BorderStyle.None)
            {
                // For a side without its own style, the color is taken from this side's color,
                // else from the same side on ᜏ, else from ᜏ.fol. The style passed stays None.
                Color topColor = ResolveColor(ᜃ, ᜏ.ᜃ, ᜏ.fol);
                ApplyBorder(A_0.Borders.Top, WelriTec.Documents.BorderStyle.None, ᜋ, topColor);
            }

            //bottom
            if (ᜈ == WelriTec.Documents.BorderStyle.None)
            {
                Color bottomColor = ResolveColor(ᜄ, ᜏ.ᜄ, ᜏ.fol);
                ApplyBorder(A_0.Borders.Bottom, WelriTec.Documents.BorderStyle.None, ᜌ, bottomColor);
            }

            //left
            if (ᜉ == WelriTec.Documents.BorderStyle.None)
            {
                Color leftColor = ResolveColor(ᜅ, ᜏ.ᜅ, ᜏ.fol);
                ApplyBorder(A_0.Borders.Left, WelriTec.Documents.BorderStyle.None, ᜍ, leftColor);
            }

            //right
            if (ᜊ == WelriTec.Documents.BorderStyle.None)
            {
                Color rightColor = ResolveColor(ᜆ, ᜏ.ᜆ, ᜏ.fol);
                ApplyBorder(A_0.Borders.Right, WelriTec.Documents.BorderStyle.None, ᜎ, rightColor);
            }
        }

        /// <summary>
        /// Returns the first argument that is not Color.Empty. It returns A_2 even when A_2 is
        /// Empty too.
        /// </summary>
        private Color ResolveColor(Color A_0, Color A_1, Color A_2)
        {
            if (A_0 != Color.Empty)
            {
                return A_0;
            }
            if (A_1 != Color.Empty)
            {
                return A_1;
            }
            return A_2;
        }

        /// <summary>
        /// When a width is set and the style is None, the border gets type None, keeps its old
        /// width, and turns Silver only if no color is given. A real style then sets Silver, plus
        /// width 1 if no width is set. A given color is applied last and beats both Silvers. For
        /// example, Single with width -1 and Red gives Single, width 1, Red.
        /// </summary>
        private void ApplyBorder(Border A_0, WelriTec.Documents.BorderStyle A_1, float A_2, Color A_3)
        {
            if (A_2 != -1f)
            {
                if (A_1 != WelriTec.Documents.BorderStyle.None)
                {
                    A_0.LineWidth = A_2;
                }
                A_0.BorderType = A_1;
                if (A_3 == Color.Empty)
                {
                    A_0.Color = Color.Silver;
                }
            }

            if (A_1 != WelriTec.Documents.BorderStyle.None)
            {
                A_0.BorderType = A_1;
                A_0.Color = Color.Silver;
                if (A_2 == -1f)
                {
                    A_0.LineWidth = 1f;
                }
            }

            if (A_3 != Color.Empty)
            {
                A_0.Color = A_3;
            }
        }

        /// <summary>
        /// Writes the value to the outer borders and to the inner Horizontal and Vertical ones;
        /// SetColor and SetBorderType follow the same pattern.
        /// </summary>
        private void SetLineWidth(Borders A_0, float A_1)
        {
            A_0.LineWidth = A_1;
            A_0.Horizontal.LineWidth = A_1;
            A_0.Vertical.LineWidth = A_1;
        }

        private void SetColor(Borders A_0, Color A_1)
        {
            A_0.Color = A_1;
            A_0.Horizontal.Color = A_1;
            A_0.Vertical.Color = A_1;
        }

        private void SetBorderType(Borders A_0, WelriTec.Documents.BorderStyle A_1)
        {
            A_0.BorderType = A_1;
            A_0.Horizontal.BorderType = A_1;
            A_0.Vertical.BorderType = A_1;
        }

        /// <summary>
        /// The input is lowercased first, so matching ignores case. A name matching none of the
        /// tests gives None, and a null argument throws at ToLower.
        /// </summary>
        private WelriTec.Documents.BorderStyle ParseBorderStyle(string A_0)
        {
            string name = A_0.ToLower();

            if (name == BookmarkStart.b("", 6))
            {
                return WelriTec.Documents.BorderStyle.DashLargeGap;
            }
            if (name == BookmarkStart.b("", 6))
            {
                return WelriTec.Documents.BorderStyle.Dot;
            }
            if (name == BookmarkStart.b("", 6))
            {
                return WelriTec.Documents.BorderStyle.Double;
            }
            if (name == BookmarkStart.b("", 6))
            {
                return WelriTec.Documents.BorderStyle.Engrave3D;
            }
            if (name == BookmarkStart.b("", 6))
            {
                return WelriTec.Documents.BorderStyle.Inset;
            }
            if (name == BookmarkStart.b("", 6))
            {
                return WelriTec.Documents.BorderStyle.Outset;
            }
            if (name == BookmarkStart.b("", 6))
            {
                return WelriTec.Documents.BorderStyle.Emboss3D;
            }
            if (name == BookmarkStart.b("", 6))
            {
                return WelriTec.Documents.BorderStyle.Single;
            }
            return WelriTec.Documents.BorderStyle.None;
        }
    }

    internal enum HtmlPageBreak
    {
        Auto,
        Always,
        Avoid,
        Left,
        Right
    }

    internal enum ThreeState
    {
        False,
        True,
        Unknown
    }
}
