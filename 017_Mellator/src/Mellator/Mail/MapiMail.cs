using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.Runtime.InteropServices;

namespace Mellator.Mail
{
    /// <summary>
    /// Hands the mail to the default mail program through Simple MAPI (MAPISendMail); unless Hidden,
    /// that program shows it to the user before it goes out.
    /// </summary>
    class MapiMail : GenericMailClient
    {
        const int MAPI_LOGON_UI = 0x1, MAPI_DIALOG = 0x8;
        const int MAPI_TO = 1, MAPI_CC = 2, MAPI_BCC = 3;

        [DllImport("MAPI32", CharSet = CharSet.Ansi)]
        static extern int MAPISendMail(IntPtr session, IntPtr uiParam, MapiMessage message, int flags, int reserved);

        public override void Send()
        {
            var recipients = Recipients.Values.Select(a => Recipient(a, MAPI_TO))
                .Concat(RecipientsCC.Values.Select(a => Recipient(a, MAPI_CC)))
                .Concat(RecipientsBCC.Values.Select(a => Recipient(a, MAPI_BCC))).ToList();
            var files = Attachments.Values.Select(a => new MapiFileDesc { position = -1, path = a.File.FullName, name = a.Name }).ToList();

            // Simple MAPI carries one text body: the first non-empty of HTML, FormattedText, Text.
            var message = new MapiMessage
            {
                subject = Subject,
                noteText = !string.IsNullOrEmpty(Body.HTML) ? Body.HTML : !string.IsNullOrEmpty(Body.FormattedText) ? Body.FormattedText : Body.Text,
                recipCount = recipients.Count,
                recips = ToNative(recipients),
                fileCount = files.Count,
                files = ToNative(files)
            };

            try
            {
                int error = MAPISendMail(IntPtr.Zero, IntPtr.Zero, message, Hidden ? 0 : MAPI_LOGON_UI | MAPI_DIALOG, 0);
                if (error != 0)
                    throw new Exception("MAPISendMail failed with error " + error + ".");
            }
            finally
            {
                FreeNative<MapiRecipDesc>(message.recips, recipients.Count);
                FreeNative<MapiFileDesc>(message.files, files.Count);
            }
        }

        static MapiRecipDesc Recipient(MailAddress address, int recipClass)
        {
            return new MapiRecipDesc { recipClass = recipClass, name = address.DisplayName, address = "SMTP:" + address.Address };
        }

        static IntPtr ToNative<T>(List<T> items)
        {
            if (items.Count == 0) return IntPtr.Zero;
            int size = Marshal.SizeOf(typeof(T));
            IntPtr block = Marshal.AllocHGlobal(size * items.Count);
            for (int i = 0; i < items.Count; i++)
                Marshal.StructureToPtr(items[i], block + i * size, false);
            return block;
        }

        static void FreeNative<T>(IntPtr block, int count)
        {
            if (block == IntPtr.Zero) return;
            int size = Marshal.SizeOf(typeof(T));
            for (int i = 0; i < count; i++)
                Marshal.DestroyStructure(block + i * size, typeof(T));
            Marshal.FreeHGlobal(block);
        }
    }

    /// <summary>
    /// The Simple MAPI message record; field order matches the native layout.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    class MapiMessage
    {
        public int reserved;
        public string subject;
        public string noteText;
        public string messageType;
        public string dateReceived;
        public string conversationID;
        public int flags;
        public IntPtr originator;
        public int recipCount;
        public IntPtr recips;
        public int fileCount;
        public IntPtr files;
    }
}
