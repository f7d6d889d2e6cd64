/*
 * Keys for tips about the camera, capture, deskew, card reading, OCR, USB drive, export, recording
 * and progress states.
 */
using System.Runtime.Serialization;

namespace comet.Enums
{
    [DataContract]
    public enum TipsList
    {
        /// <summary>
        /// Only this member has an explicit value. The rest count up implicitly, so TipCheckDevice
        /// is 1 and TipExportingPdf is 24, and inserting a member mid-list shifts every later
        /// number.
        /// </summary>
        [EnumMember]
        TipOpenCamFail = 0,
        [EnumMember]
        TipCheckDevice,
        [EnumMember]
        TipShootFail,
        [EnumMember]
        TipZpFail,
        [EnumMember]
        TipCardRecog,
        [EnumMember]
        TipCardRecogB,
        [EnumMember]
        TipCardRecogC,
        [EnumMember]
        TipManualArea,
        [EnumMember]
        TipSpecialChar,
        [EnumMember]
        TipOcrLoadFail,
        [EnumMember]
        TipUdiskFail,
        [EnumMember]
        TipExportPdf,
        [EnumMember]
        TipExportFail,
        [EnumMember]
        TipRecFail,
        [EnumMember]
        TipNoAssistCam,
        [EnumMember]
        TipOpenAsCamFail,
        [EnumMember]
        TipShooting,
        [EnumMember]
        TipHandling,
        [EnumMember]
        TipOcring,
        [EnumMember]
        TipChangeUdisk,
        [EnumMember]
        TipChangeCamera,
        [EnumMember]
        TipReadCardFail,
        [EnumMember]
        TipReadCardTips,
        [EnumMember]
        TipImportsing,
        [EnumMember]
        TipExportingPdf,
    }
}
