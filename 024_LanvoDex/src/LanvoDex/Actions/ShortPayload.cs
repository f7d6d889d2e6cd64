using System.IO;

namespace LanvoDex.Actions
{
    internal class ShortPayload : BinaryRecord
    {
        #region Variables

        private short shortValue;

        #endregion

        #region Properties

        internal short ShortValue
        {
            get
            {
                return this.shortValue;
            }
            set
            {
                this.shortValue = value;
            }
        }

        #endregion

        #region Methots

        /// <summary>
        /// Reads the record.
        /// </summary>
        /// <param name="reader"></param>
        protected override void Deserialize(BinaryReader reader)
        {
            // read value.
            this.ShortValue = reader.ReadInt16();
            
            // 6 bytes - reserved.
            reader.ReadBytes(6);
        }

        /// <summary>
        /// Writes the record.
        /// </summary>
        /// <param name="writer"></param>
        protected override void Serialize(BinaryWriter writer)
        {
            // write value.
            writer.Write(this.ShortValue);

            // 6 bytes - reserved.
            writer.Write(new byte[6]);
        }

        #endregion
    }
}
