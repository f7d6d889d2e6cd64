/*
 * Builds the file-name properties for an attachment that holds an embedded message, and loads such
 * attachments from a directory entry set. WriteItems fills one OutlookAttachment by handing each
 * child entry to the handler that LoadResource returns, then calls WriteAttachment.
 * WriteAttachment takes the name from the embedded message's subject, or from the attachment's
 * display name if there is no subject. The code page cached on the attachment is shared by both
 * steps.
 */
using System;
using System.Collections;
using System.Text;

internal class AttachmentWriter : PropertyNodeBase, IPropertyValue
{
   public AttachmentWriter()
   {
   }

   /// <summary>
   /// Returns at once unless the embedded storage exists and is loaded. The ANSI subject is tried
   /// first, and finding only the Unicode subject switches every tag and the encoding to their
   /// Unicode forms.
   /// </summary>
   internal static void WriteAttachment(OutlookAttachment A_0)
   {
      if (A_0.GetEmbeddedStorage() == null)
      {
         return;
      }
      if (!A_0.GetEmbeddedStorage().IsLoaded())
      {
         return;
      }

      string extension = ".msg";
      MapiProperty subject = A_0.GetEmbeddedStorage().GetProperties().Get(ConstantHolder.SubjectAnsi);
      bool unicode = false;
      if (subject == null)
      {
         subject = A_0.GetEmbeddedStorage().GetProperties().Get(ConstantHolder.SubjectUnicode);
         unicode = true;
      }

      Encoding encoding = Encoding.ASCII;
      long longFileNameTag = ConstantHolder.AttachLongFileNameAnsi;
      long fileNameTag = ConstantHolder.AttachFileNameAnsi;
      long extensionTag = ConstantHolder.AttachExtensionAnsi;
      if (unicode)
      {
         encoding = Encoding.Unicode;
         longFileNameTag = ConstantHolder.AttachLongFileNameUnicode;
         fileNameTag = ConstantHolder.AttachFileNameUnicode;
         extensionTag = ConstantHolder.AttachExtensionUnicode;
      }

      if (subject != null && !string.IsNullOrEmpty(subject.ReadStringValue()))
      {
         // The message's own code page is read only when the cache is still zero, so a non-zero
         // code page seeded by WriteItems takes precedence.
         if (A_0.GetEmbeddedStorage().GetProperties().Contains(ConstantHolder.MessageCodePage) && A_0.codePageCache == 0)
         {
            A_0.codePageCache = A_0.GetEmbeddedStorage().GetProperties().Get(ConstantHolder.MessageCodePage).ReadInt32();
         }

         string name = subject.ReadString(A_0.codePageCache).Trim();
         // Colons are dropped and the other characters not allowed in Windows file names become
         // spaces, so "Re: a/b" becomes "Re a b".
         name = name.Replace(":", "").Replace('/', ' ');
         name = name.Replace('*', ' ');
         name = name.Replace('?', ' ');
         name = name.Replace('"', ' ');
         name = name.Replace('<', ' ');
         name = name.Replace('>', ' ');
         name = name.Replace('|', ' ');
         string longFileName = string.Format("{0}{1}", name, extension);
         string shortFileName = GetShortFileName(name, extension);

         // An existing short file name is kept, while the long name and extension are always
         // overwritten.
         if (!A_0.GetStore().Contains(fileNameTag))
         {
            A_0.WriteEntry(new MapiProperty(fileNameTag, encoding.GetBytes(shortFileName)), MapiProperty.DefaultKind, fileNameTag);
         }
         A_0.WriteEntry(new MapiProperty(longFileNameTag, encoding.GetBytes(longFileName)), MapiProperty.DefaultKind, longFileNameTag);
         A_0.WriteEntry(new MapiProperty(extensionTag, encoding.GetBytes(extension)), MapiProperty.DefaultKind, extensionTag);
         return;
      }

      A_0.WriteEntry(new MapiProperty(extensionTag, encoding.GetBytes(extension)), MapiProperty.DefaultKind, extensionTag);

      // With no usable subject, the name comes from the display name, whose Unicode tag is one
      // above the base tag.
      long displayNameTag = ConstantHolder.DisplayNameBase + (unicode ? 1 : 0);
      if (!A_0.GetStore().Contains(displayNameTag))
      {
         return;
      }
      string displayName = A_0.GetStore().Get(displayNameTag).ReadStringValue();
      string displayFileName = string.Format("{0}{1}", displayName, extension);
      if (displayName == null)
      {
         return;
      }
      string displayShortName = GetShortFileName(displayName, extension);
      A_0.WriteEntry(new MapiProperty(longFileNameTag, encoding.GetBytes(displayFileName)), MapiProperty.DefaultKind, longFileNameTag);
      if (A_0.GetStore().Contains(fileNameTag))
      {
         return;
      }
      A_0.WriteEntry(new MapiProperty(fileNameTag, encoding.GetBytes(displayShortName)), MapiProperty.DefaultKind, fileNameTag);
   }

   protected override void WriteItems(IActionContext A_0, DirectoryEntry2 A_1, AttachmentSet A_2, StreamStorage A_3)
   {
      // Nothing is written for a null or empty set.
      if (A_2 == null || A_2.Count <= 0)
      {
         return;
      }

      OutlookAttachment attachment = new OutlookAttachment();
      // The context's code page seeds the cache before any entry is loaded.
      attachment.codePageCache = ((StringTableBase)A_0).CodePage;
      IEnumerator enumerator = A_2.GetEnumerator();
      try
      {
         while (enumerator.MoveNext())
         {
            DirectoryEntry2 entry = (DirectoryEntry2)enumerator.Current;
            IPropertyValue value = attachment.LoadResource(entry.GetName());
            PropertyNodeBase node = value as PropertyNodeBase;
            if (node != null)
            {
               // Each loaded handler shares this node's property map.
               node.propertyMap = propertyMap;
            }
            value.Load(attachment, entry, A_3);
         }
      }
      finally
      {
         IDisposable disposable = enumerator as IDisposable;
         if (disposable != null)
         {
            disposable.Dispose();
         }
      }

      WriteAttachment(attachment);
      // A reference is written only if loading and naming produced at least one property.
      if (attachment.GetStore().Count <= 0)
      {
         return;
      }
      A_0.WriteRef(attachment, MapiProperty.DefaultKind, GetTag());
   }

   public override IPropertyValue Clone()
   {
      return new AttachmentWriter();
   }

   public override string ImplementationName()
   {
      return "AttachmentImpl";
   }

   public override long GetNodeTag()
   {
      return 9223372036854774805L;
   }

   /// <summary>
   /// Builds an 8.3-style name: non-ASCII characters become 'X', everything is uppercased, and
   /// separators are stripped. For example, "Meeting notes" with ".msg" gives "MEETINGNOTES", which
   /// is 12 characters long, so the result is "MEETIN~1.MSG".
   /// </summary>
   private static string GetShortFileName(string name, string extension)
   {
      string text = "";
      for (int i = 0; i < name.Length; i++)
      {
         if (name[i] <= '\u007f')
         {
            text += name[i];
         }
         else
         {
            text += 'X';
         }
      }

      extension = extension.ToUpper();
      text = text.ToUpper();
      // The extension keeps at most four characters, counting its dot.
      if (extension.Length > 4)
      {
         extension = extension.Substring(0, 4);
      }

      text = text.Replace(";", "").Replace(".", "").Replace("=", "")
         .Replace(" ", "")
         .Replace("\\", "")
         .Replace("[", "")
         .Replace("]", "")
         .Replace("+", "")
         .Replace("-", "_");

      // A name stripped to nothing yields an empty string with no extension.
      if (text == "")
      {
         return "";
      }
      if (text.Length > 8)
      {
         return text.Substring(0, 6) + "~1" + extension;
      }
      return text + extension;
   }
}
