/*
 * vCard enumerations: address, email and phone types as bit flags with None at zero, photo and
 * sound formats, where a value is stored, the version, and website type.
 */
using System;

namespace RenvoNex.Implementation.Parsing.vCard
{
    [Flags]
    internal enum VCardDeliveryAddressType
    {
        None = 0, POSTAL = 1, PREF = 2, DOM = 4, PARCEL = 8, HOME = 0x10, WORK = 0x20, INTL = 0x40
    }

    [Flags]
    internal enum VCardEmailType
    {
        None = 0, INTERNET = 1, PREF = 2, AOL = 4, ATTMAIL = 8, CIS = 0x10, EWORLD = 0x20, IBMMAIL = 0x40, MCIMAIL = 0x80, POWERSHARE = 0x100, PRODIGY = 0x200, TLX = 0x400, X400 = 0x800, IM = 0x1000, APPLELINK = 0x2000
    }

    [Flags]
    internal enum VCardPhoneType
    {
        /// <summary>
        /// Each phone type is its own bit, so a home fax is HOME | FAX, 0x08 | 0x10 = 0x18, and
        /// PREF at 2 can be added to any such set.
        /// </summary>
        None = 0, VOICE = 1, PREF = 2, WORK = 4, HOME = 8, FAX = 0x10, CELL = 0x20, PAGER = 0x40, BBS = 0x80, MODEM = 0x100, CAR = 0x200, ISDN = 0x400, VIDEO = 0x800, PCS = 0x1000, MSG = 0x2000
    }

    internal enum VCardPhotoType
    {
        GIF, CGM, WMF, BMP, MET, PMB, DIB, PICT, TIFF, PS, PDF, JPEG, MPEG, MPEG2, AVI, QTIME
    }

    internal enum VCardSoundType
    {
        BASIC, WAVE, PCM, AIFF, MPEG, MP4, OGG, WMA
    }

    internal enum VCardValueLocation : byte
    {
        INLINE, URL, CID, URI
    }

    internal enum VCardVersion
    {
        V21
    }

    internal enum VCardWebsiteType
    {
        None = 0, HOME = 1, WORK = 2
    }
}
