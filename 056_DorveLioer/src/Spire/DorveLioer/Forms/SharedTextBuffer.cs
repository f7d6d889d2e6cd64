/*
 * Keeps one StringBuilder in a static field created by the static constructor, so every instance
 * shares the same text. Assigning to Buffer appends the given builder's contents instead of
 * replacing the buffer.
 */
using System;
using System.Text;

namespace Spire.DorveLioer.Forms
{
    #region SharedTextBuffer
    internal class SharedTextBuffer
    {
        #region member
        static System.Text.StringBuilder buffer;
        #endregion
        #region Buffer
        public StringBuilder Buffer
        {
            get { return buffer; }
            set { buffer.Append(value); }

        }
        #endregion
        #region SharedTextBufferCommon
        public SharedTextBuffer()
        {

        }
        static SharedTextBuffer()
        {
            buffer = new StringBuilder();
        }
        #endregion
    }
    #endregion
}
