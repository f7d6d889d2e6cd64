using System.Windows.Forms;
using LanvoDex.General.Paper.Font;
using LanvoDex.General.Paper.Font.Rendering;
using LanvoDex.General.Paper.Font.Rendering.Renderers.Version1;
using System.Drawing.Imaging;
using LanvoDex.General.Paper;

namespace LanvoDex.General.Render
{
    /// <summary>
    /// Event when renders a image to user managed form
    /// </summary>
    /// <param name="sender">event sender</param>
    /// <param name="args">ImageRenderEventArgs object</param>
    public delegate void ImageRenderEventHandler(object sender, ImageRenderEventArgs args);
}
