/*
 * Implements IRichTextString by forwarding every member unchanged to the instance given at
 * construction, so text, fonts, formatting and update batching all act on that wrapped object.
 */
using MellaRio.Core;

namespace MellaRio
{
    /// <summary>
    /// Read/write text of cell or shape with one font applied for entire text
    /// </summary>
    public class RichTextObject : IRichTextString
    {
        #region Variables

        private string m_text;
        private float fFontSize;
        private long m_lSignature;

        private IRichTextString _richTextString;
        #endregion

        /// <summary>
        /// Create rich text object that wraps specified rich text string
        /// </summary>
        /// <param name="init">Rich text string that receives all calls.</param>
        internal RichTextObject(IRichTextString init)
        {
            // Stored as given: a null argument only fails when a member is first called.
            _richTextString = init;
        }

        #region IRichTextString Members

        public IFont GetFont(int position)
        {
            return _richTextString.GetFont(position);
        }

        public void SetFont(int startPos, int endPos, IFont font)
        {
            // Position meanings, including whole-string ranges, are whatever the wrapped string
            // defines.
            _richTextString.SetFont(startPos, endPos, font);
        }

        public void ClearFormatting()
        {
            _richTextString.ClearFormatting();
        }

        public void Clear()
        {
            _richTextString.Clear();
        }


        public string Text
        {
            get { return _richTextString.Text; }
            // Assigning Text goes straight to the wrapped string; any effect on existing
            // formatting is decided there.
            set { _richTextString.Text = value; }
        }


        public string RtfText
        {
            get { return _richTextString.RtfText; }
        }

        public bool IsFormatted
        {
            get { return _richTextString.IsFormatted; }
        }

        public object Parent
        {
            get { return _richTextString.Parent; }
        }

        public void BeginUpdate()
        {
            // Pair with EndUpdate; both calls go to the same wrapped object, so batching state
            // lives there.
            _richTextString.BeginUpdate();
        }

        public void EndUpdate()
        {
            _richTextString.EndUpdate();
        }

        public void Append(string text, IFont font)
        {
            // Appends through the wrapped string, which applies font to the new text.
            _richTextString.Append(text, font);
        }

        #endregion
    }
}
