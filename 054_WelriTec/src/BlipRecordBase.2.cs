/*
 * Base for blip records that hold one or two 16-byte UIDs and derive their image kind from the
 * record header. GetBlipType turns Header.Instance into an MSOBlipType, which GetImageFormat maps
 * to an ImageFormat and IsDib tests. ReadGuids always reads the first UID and reads the second
 * only when IsSupportedBlip accepts the header's instance and options pair, so Header must be
 * filled before ReadGuids runs. Subclasses supply the blob bytes, format data, preset texture and
 * copying.
 */
using System;
using System.Linq;
using System.IO;
using WelriTec;
using WelriTec.Core.Escher;
using WelriTec.Documents;

    internal abstract class BlipRecordBase : DrawingGroupRecord2
    {
        #region Fields
        /// <summary>
        /// Length of a Blip UID.
        /// </summary>
        protected const int GuidLength = 16;
        /// <summary>
        /// First UID; ReadGuids always fills it from the stream.
        /// </summary>
        Guid m_uid1;
        /// <summary>
        /// Second UID; ReadGuids fills it only when IsSupportedBlip is true, otherwise it keeps its
        /// earlier value, which is Guid.Empty if it was never set.
        /// </summary>
        Guid m_uid2;
        #endregion

        #region Constructors
        protected BlipRecordBase(Document doc)
            : base(doc)
        { }
        #endregion

        #region Abstract members
        internal abstract WelriTec.Fields.Shape.PresetTexture GetPresetTexture();

        internal abstract byte[] GetBlobData();

        internal abstract void SetBlobData(byte[] data);

        internal abstract ImageData2 GetFormatData();

        internal abstract void SetFormatData(ImageData2 data);

        internal abstract override DrawingGroupRecord2 Copy();
        #endregion

        #region Methods
        /// <summary>
        /// Gets format of image.
        /// </summary>
        internal MSOBlipType GetBlipType()
        {
            // The blip type is the instance's distance from 0xF018, so an instance of 0xF01A gives
            // enum value 2.
            return (MSOBlipType)((int)Header.Instance - 0xF018);
        }
        /// <summary>
        /// Gets image format.
        /// </summary>
        internal ImageFormat GetImageFormat()
        {
            MSOBlipType type = GetBlipType();
            switch (type)
            {
                case MSOBlipType.msoblipEMF:
                    return ImageFormat.Emf;
                case MSOBlipType.msoblipWMF:
                    return ImageFormat.Wmf;
                case MSOBlipType.msoblipPICT:
                    // PICT maps to no ImageFormat and throws, just as unlisted types do in the
                    // default case.
                    throw new Exception(GetBlipType().ToString() + "is not supported.");
                case MSOBlipType.msoblipJPEG:
                    return ImageFormat.Jpeg;
                case MSOBlipType.msoblipPNG:
                    return ImageFormat.Png;
                case MSOBlipType.msoblipDIB:
                    return ImageFormat.Bmp;
                default:
                    throw new Exception(GetBlipType().ToString() + "is not supported.");
            }
        }
        /// <summary>
        /// Gets the UID of this Blip.
        /// </summary>
        internal Guid GetPrimaryGuid()
        {
            return m_uid1;
        }
        /// <summary>
        /// Sets the UID of this Blip.
        /// </summary>
        internal void SetPrimaryGuid(Guid value)
        {
            m_uid1 = value;
        }
        internal Guid GetSecondaryGuid()
        {
            return m_uid2;
        }
        internal void SetSecondaryGuid(Guid value)
        {
            m_uid2 = value;
        }
        internal bool IsDib()
        {
            if (GetBlipType() == MSOBlipType.msoblipDIB)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Read the UIDs from stream.
        /// </summary>
        /// <param name="stream"></param>
        protected void ReadGuids(Stream stream)
        {
            // Guid(byte[]) needs exactly 16 bytes, which is why the buffer is GuidLength long.
            byte[] buffer = new byte[GuidLength];
            stream.Read(buffer, 0, buffer.Length);
            m_uid1 = new Guid(buffer);
            // The second UID is read only for the instance and options pairs listed in
            // IsSupportedBlip.
            if (IsSupportedBlip())
            {
                buffer = new byte[GuidLength];
                stream.Read(buffer, 0, buffer.Length);
                m_uid2 = new Guid(buffer);
            }
        }

        /// <summary>
        /// Gets whether the record holds a second UID.
        /// </summary>
        /// <returns></returns>
        internal bool IsSupportedBlip()
        {
            // Only the low 16 bits of options are compared.
            int options = (ushort)Header.options;
            // Each instance accepts only its listed options value or values; instances with no
            // named MSOFBT member are matched by their raw number.
            switch (Header.Instance)
            {
                case MSOFBT.msofbtBlipEMF:
                    return options == 0x03D5;
                case MSOFBT.msofbtBlipWMF:
                    return options == 0x0217;
                case (MSOFBT)0xF01C:
                    return options == 0x0543;
                case MSOFBT.msofbtBlipJPEG:
                case (MSOFBT)0xF02A:
                    // JPEG and 0xF02A share one rule that accepts either of two options values.
                    return options == 0x046B || options == 0x06E3;
                case MSOFBT.msofbtBlipPNG:
                    return options == 0x06E1;
                case MSOFBT.msofbtBlipDIB:
                    return options == 0x07A9;
                case (MSOFBT)0xF029:
                    return options == 0x06E5;
                default:
                    // Any other instance leads ReadGuids to read only the first UID.
                    return false;
            }
        }

        #endregion

    }
