using System.Drawing.Drawing2D;

// The Type 3 render font (024 GDI copy) under the names its compiled callers use: the glyph painter the text
// formatter hands over (024 TextOperandParser.ApplyText GlyphSource, .6 foh) is this copy's painter field, and the font
// matrix the renderer saves and restores around a text operator (024 GraphicsRenderer.Operators, TextOperandParser.ProcessTextOperand
// FontMatrix; 024 spr_.3.3 ᜄ) is its TextMatrix, saved and restored around the text by ᜂ()/ᜁ() (SaveMatrix/RestoreMatrix).
namespace LanvoDex.General.Render.Font
{
    public partial class Type3Font
    {
        internal spr᩵ GlyphSource
        {
            get { return this.painter; }
            set { this.painter = value; }
        }

        internal spr᩵ foh
        {
            get { return this.painter; }
            set { this.painter = value; }
        }

        internal Matrix FontMatrix
        {
            get { return this.TextMatrix; }
            set { this.TextMatrix = value; }
        }

        internal Matrix ᜄ
        {
            get { return this.TextMatrix; }
        }

        internal void ᜂ()
        {
            this.SaveMatrix();
        }

        internal void ᜁ()
        {
            this.RestoreMatrix();
        }
    }
}
