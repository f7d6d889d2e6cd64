/// <summary>
/// The resources a page content renderer draws with, as the image decoder asks its renderer for them
/// (062 ImageDecoder.ResourceName: a named colour space is looked up in GetPageResources(), then GetResources()).
/// 062 PageContentRenderer, the renderer's other copy, answered the same two questions as
/// IContentRenderer.GetBackgroundPage() (the form's parent resources) and GetPage() (its own resources).
/// </summary>
internal partial interface IContentRenderer
{
    ResourceDictionary2 GetPageResources();

    ResourceDictionary2 GetResources();

    // The text state the font resource reads while it splits a TJ operand (024 TextOperandParser.ProcessTextOperand):
    // the string escape mode, the horizontal scaling (Tz, percent), the text matrix, the text position and font size.
    bool GetEscapeMode();

    float GetHorizontalScaling();

    System.Drawing.Drawing2D.Matrix GetTextMatrix();

    System.Drawing.PointF GetTextPosition();

    void SetTextPosition(System.Drawing.PointF point);

    float GetFontSize();
}
