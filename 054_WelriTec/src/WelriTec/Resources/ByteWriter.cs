/*
 * Exposes BinaryIoHelper's buffer setup and range writing under another type, with all five
 * constructors and WriteRange passing their arguments unchanged to the base class.
 */
using System;
using System.Web;

using System.IO;
using WelriTec.Resources;

namespace WelriTec.Resources
{
	[System.CLSCompliant(false)]
	internal class ByteWriter : BinaryIoHelper
	{


        #region Constructors


        internal ByteWriter()
            : base()
        {
        }


        internal ByteWriter(byte[] chars)
            : base(chars)
        {
        }


        internal ByteWriter(byte[] chars, int capacity)
            : base(chars, capacity)
        {
        }


        internal ByteWriter(byte[] chars, int capacity, int max_capacity)
            : base(chars, capacity, max_capacity)
        {
        }


        internal ByteWriter(Stream reader, int capacity)
            : base(reader, capacity)
        {
        }
        #endregion



        #region Methods


        /// <summary>
        /// The override adds no behaviour of its own, so start and length are checked and applied
        /// only as the base WriteRange does.
        /// </summary>
        internal override void WriteRange(byte[] newChars, int start, int length)
        {
            base.WriteRange(newChars, start, length);
        }


        #endregion

	}
}
