/*
 * Combines a source and a backdrop value under an alpha weight into one double.
 */
using LanvoDex.General.Paper.Drawing.Rendering.BasicLayout;

internal interface IBlend
{
    double Blend(double source, double backdrop, double alpha);
}
