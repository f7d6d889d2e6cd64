using MellaRio.Core;
using LanvoDex.Graphics;

namespace MellaRio
{
    public class RichText:RichTextObject
    {
        public RichText(IRichTextString richTextString) : base(richTextString){}
        /// <summary>
        /// Gets font that applies to subsequent characters.
        /// </summary>
        /// <param name="position">Zero-based position in string.</param>
        /// <returns></returns>
        public new ExcelFont GetFont(int position)
        {
            return new ExcelFont(base.GetFont(position));
        }

        /// <summary>
        /// Sets non-zero length run of one font.
        /// </summary>
        /// <param name="startPos">Start position of run in RichTextString.
        /// originally zero-based position in string. Pass 0 to apply to all string.</param>
        /// <param name="endPos">End position of run (not included in run).
        /// originally zero-based exclusive position in string. Pass -1 to apply to all string.</param>
        /// <param name="font">Font that applies to the run.</param>
        public void SetFont(int startPos, int endPos, ExcelFont font)
        {
            base.SetFont(startPos, endPos, font.Font);
        }
    }
}
