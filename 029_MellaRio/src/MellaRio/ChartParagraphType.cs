/*
 * Paragraph kinds, where None 0 is also the default value.
 */
namespace MellaRio
{
    public enum ChartParagraphType
    {
        None,
        Default,
        RichText
    }
}
