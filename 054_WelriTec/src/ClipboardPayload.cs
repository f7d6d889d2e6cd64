using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;


    internal class ClipboardPayload
    {
        public ClipboardPayload()
        {
        }
        WelriTec.Utilities.CLIPDATA clipDatasta = default(WelriTec.Utilities.CLIPDATA);

        /// <summary>
        /// Reads the clipboard data from the handle of the variant.
        /// </summary>
        /// <param name="stream"></param>
        public void LoadFrom(VariantData stream)
        {
            object ob = Marshal.PtrToStructure(stream.Handle, typeof(WelriTec.Utilities.CLIPDATA));
            clipDatasta = (WelriTec.Utilities.CLIPDATA)ob;
            m_data = new byte[clipDatasta.cbData];
            Marshal.Copy(clipDatasta.pData, m_data, 0, m_data.Length);
        }

        /// <summary>
        /// Reads the clipboard data from its text form.
        /// </summary>
        /// <param name="str"></param>
        public void ParseText(string str)
        {
            if (str == null || str.Length == 0)
            {
                throw new ArgumentException("Invalid clipboard data.");
            }

            string[] subValues = str.Split(' ');
            if (subValues.Length < 2)
            {
                throw new ArgumentException("Invalid clipboard data.");
            }
            byte[] value = Convert.FromBase64String(subValues[0]);
            clipDatasta.fmt = BitConverter.ToInt32(value, 0);

            m_data = Convert.FromBase64String(subValues[1]);
            clipDatasta.cbData = (uint)m_data.Length;


        }
         

        /// <summary>
        /// Writes the clipboard data to the handle of the variant.
        /// </summary>
        /// <param name="stream"></param>
        public void SaveTo(VariantData stream)
        {
            clipDatasta.pData = Marshal.AllocHGlobal(m_data.Length);
            Marshal.Copy(m_data, 0, clipDatasta.pData, m_data.Length);
            clipDatasta.cbData = (uint)(m_data.Length);

            Marshal.StructureToPtr(clipDatasta, stream.Handle, true);
        }

        
        /// <summary>
        /// Gets the text form of the clipboard data.
        /// </summary>
        /// <returns></returns>
        public string Serialize()
        {
            StringBuilder temp = new StringBuilder();
            byte[] bytes = BitConverter.GetBytes(clipDatasta.fmt);
            temp.Append(Convert.ToBase64String(bytes));
            temp.Append(' ');
            temp.Append(Convert.ToBase64String(m_data));
            return temp.ToString();
        }

        public override string ToString()
        {
            return Serialize();
        }
        private byte[] m_data;
    }
