/*
 * Paints a table cell's shading into a rectangle. FillCellTexture settles on a fore color, then
 * either hands a solid fill to FillRectangleColor or fills the bounds itself with a GDI+ hatch
 * pattern chosen from the cell's TextureStyle. FillRectangleColor skips empty bounds, then draws
 * either through emk().hgh or with a brush on the object returned by enb(), depending on eic().
 * Neither method writes any field, so each call depends only on its arguments and those members.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Tables;
using WelriTec.Drawing;
using System.Windows.Forms;
using WelriTec.Interface;

partial class FontResolver : DocumentLayouter, System.IDisposable 
{
    private void FillCellTexture(WelriTec.TableCell cell, System.Drawing.Color foreColor, System.Drawing.Color backColor, System.Drawing.RectangleF bounds)
    {
        // An empty fore color is replaced so the pattern always has a concrete color: black when
        // elx.ContainsColor(backColor) is false, white when it is true.
        if (foreColor.IsEmpty)
        {
            if (!elx.ContainsColor(backColor))
            {
                foreColor = System.Drawing.Color.Black;
            }
            else
            {
                foreColor = System.Drawing.Color.White;
            }
        }

        TextureStyle textureStyle = cell.TextureStyle;
        // A solid texture is painted with the fore color alone; backColor plays no part, and no
        // hatch brush is created.
        if (textureStyle == TextureStyle.TextureSolid)
        {
            FillRectangleColor(foreColor, bounds);
            return;
        }

        // HatchBrush draws its pattern lines in foreColor over a backColor ground. A TextureStyle
        // with no case here leaves the method without drawing anything, so the cell keeps whatever
        // was already painted under it.
        switch (textureStyle)
        {
            case TextureStyle.TextureDarkHorizontal:
                using (System.Drawing.Drawing2D.HatchBrush brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.DarkHorizontal, foreColor, backColor)) enb().FillRectangle(brush, bounds);
                return;
            case TextureStyle.TextureDarkVertical:
                using (System.Drawing.Drawing2D.HatchBrush brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.DarkVertical, foreColor, backColor)) enb().FillRectangle(brush, bounds);
                return;
            case TextureStyle.TextureDarkDiagonalDown:
                using (System.Drawing.Drawing2D.HatchBrush brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.DarkDownwardDiagonal, foreColor, backColor)) enb().FillRectangle(brush, bounds);
                return;
            case TextureStyle.TextureDarkDiagonalUp:
                using (System.Drawing.Drawing2D.HatchBrush brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.DarkUpwardDiagonal, foreColor, backColor)) enb().FillRectangle(brush, bounds);
                return;
            // The dark and light cross variants share HatchStyle.Cross, so TextureDarkCross and
            // TextureCross draw the same pattern.
            case TextureStyle.TextureDarkCross:
                using (System.Drawing.Drawing2D.HatchBrush brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Cross, foreColor, backColor)) enb().FillRectangle(brush, bounds);
                return;
            // Both diagonal cross variants use HatchStyle.DiagonalCross and therefore look the
            // same.
            case TextureStyle.TextureDarkDiagonalCross:
                using (System.Drawing.Drawing2D.HatchBrush brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.DiagonalCross, foreColor, backColor)) enb().FillRectangle(brush, bounds);
                return;
            case TextureStyle.TextureHorizontal:
                using (System.Drawing.Drawing2D.HatchBrush brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.LightHorizontal, foreColor, backColor)) enb().FillRectangle(brush, bounds);
                return;
            case TextureStyle.TextureVertical:
                using (System.Drawing.Drawing2D.HatchBrush brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.LightVertical, foreColor, backColor)) enb().FillRectangle(brush, bounds);
                return;
            case TextureStyle.TextureDiagonalDown:
                using (System.Drawing.Drawing2D.HatchBrush brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.LightDownwardDiagonal, foreColor, backColor)) enb().FillRectangle(brush, bounds);
                return;
            case TextureStyle.TextureDiagonalUp:
                using (System.Drawing.Drawing2D.HatchBrush brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.LightUpwardDiagonal, foreColor, backColor)) enb().FillRectangle(brush, bounds);
                return;
            case TextureStyle.TextureCross:
                using (System.Drawing.Drawing2D.HatchBrush brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Cross, foreColor, backColor)) enb().FillRectangle(brush, bounds);
                return;
            case TextureStyle.TextureDiagonalCross:
                using (System.Drawing.Drawing2D.HatchBrush brush = new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.DiagonalCross, foreColor, backColor)) enb().FillRectangle(brush, bounds);
                return;
        }
    }
    
    private void FillRectangleColor(System.Drawing.Color color, System.Drawing.RectangleF bounds)
    {
        // Empty bounds return before anything is drawn, so neither the emk() path nor a brush is
        // touched for a zero-area cell.
        if (bounds.IsEmpty)
        {
            return;
        }

        // When eic() is true, the color goes straight to emk().hgh together with the bounds, and
        // no brush is created.
        if (eic())
        {
            emk().hgh(color, bounds);
        }
        else
        {
            // The using block disposes whatever emn returns once the fill is done, so emn must
            // hand back a brush this method is allowed to dispose.
            using (System.Drawing.SolidBrush brush = emn(color))
            {
                enb().FillRectangle(brush, bounds);
            }
        }
    }
}
