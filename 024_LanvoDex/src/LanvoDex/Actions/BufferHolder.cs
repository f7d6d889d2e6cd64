/*
 * Creates one DataBuffer at construction and hands out that same instance through a read-only
 * property.
 */
namespace LanvoDex.Actions
{
    internal class BufferHolder
    {
        #region Variables

        private DataBuffer buffer; 

        #endregion

        #region Constructor

        public BufferHolder()
        {
            this.buffer = new DataBuffer(); 
        }

        #endregion

        #region Properties

        /// <summary>
        /// Without a setter, callers cannot swap the buffer for another instance.
        /// </summary>
        public DataBuffer Buffer
        {
            get
            {
                return this.buffer;
            }
        }

        #endregion
    }
}
