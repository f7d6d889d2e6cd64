/*
 * Writes a multi-valued property. The base class first writes the fixed 16-byte entry to the given
 * stream. A substream named from the property key is then added to the storage, and it receives
 * one 4-byte byte length per value. Each value also gets its own key-and-index-named substream
 * holding its UTF-16 text plus a terminating null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using System.IO;

namespace RenvoNex
{
    internal class MultiValuePropertySerializer : PropertySerializer
    {
        public override void Serialize(CompoundStorage A_0, System.IO.Stream A_1, PropertyItem2 A_2, EncodingOptions A_3)
        {
            base.Serialize(A_0, A_1, A_2, A_3);

            MemoryStream memoryStream = new MemoryStream();
            // Create the named prop stream using the correct filename.
            A_0.AddStream(SubstorageNames.BuildSubstgName(A_2.GetKey()), memoryStream);

            ICollection values = A_2.AsList();
            int count = 0;
            // Each element is cast to string, so a list holding any non-string element throws
            // InvalidCastException partway through.
            foreach (string value in values)
            {
                // The null is included in the bytes and in the recorded length, e.g. "ab" becomes
                // 6 bytes and 6 is written.
                byte[] strArray = System.Text.Encoding.Unicode.GetBytes(value + "\0");
                memoryStream.Write(BitConverter.GetBytes(strArray.Length), 0, 4);

                MemoryStream stringStream = new MemoryStream();
                stringStream.Write(strArray, 0, strArray.Length);

                // The index follows list order starting at 0, so the nth length in the length
                // substream belongs to substream n.
                A_0.AddStream(SubstorageNames.BuildSubstgNameWithIndex(A_2.GetKey(), count), stringStream);
                count++;
            }
        }
    }
}
