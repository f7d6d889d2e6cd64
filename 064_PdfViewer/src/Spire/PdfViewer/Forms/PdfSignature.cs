/*
 * Enumerations for rotation steps, attachment icon kinds, text style, page layout and zoom mode;
 * only the text style is a flags set.
 */
using System;
using LanvoDex.Graphics;
using LanvoDex.Texts;
using LanvoDex;

namespace Spire.PdfViewer.Forms
{
    public enum RotateAngle//自定义一个枚举类型，给图形加角度
    {
        RotateAngle0,
        RotateAngle90,
        RotateAngle180,
        RotateAngle270
    }

    public enum PdfDocumentAttachmentIcon//自定义一个枚举类型，icon
    {
        PushPin,
        Tag,
        Graph,
        PaperClip
    }

    /// <summary>
    /// As flags, Bold | Italic gives 3, and Regular at 0 means no style bits.
    /// </summary>
    [Flags]
    public enum PdfDocumentTextStyle
    {
        Regular = 0,
        Bold = 1,
        Italic = 2
    }

    public enum PageLayoutMode//自定义一个枚举类型，页面布局，预览
    {
        SinglePageContinuous,
        SinglePageDiscontinuous,
        TwoPageContinuous,
        TwoPageDiscontinuous
    }

    public enum ZoomMode
    {
        Default,
        FitPage,
        FitWidth
    }
}
