/*
 * A set of attachments keyed by each file's full path, so the same file is never attached twice.
 * One Add overload takes a single attachment. The other expands a '|'-separated list of path
 * patterns, where the file part may hold wildcards, into the matching files.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Mellator.Mail
{
    public class MailAttachments : Dictionary<string, MailAttachment>
    {
        public static string GetKey(MailAttachment attachment) { return attachment.File.FullName; }



        public void Add(MailAttachment attachment)
        {
            string key = GetKey(attachment);
            // Removing first stops Dictionary.Add from throwing on a duplicate key. The newer
            // attachment replaces the older one.
            if (this.ContainsKey(key)) this.Remove(key);
            base.Add(key, attachment);
        }

        public void Add(string attachmentList)
        {
            try
            {

                if (String.IsNullOrWhiteSpace(attachmentList)) return;

                foreach (string attachment in attachmentList.Split('|'))
                {
                    if (String.IsNullOrWhiteSpace(attachment)) continue;
                    string a = attachment.Trim();

                    string path = Path.GetDirectoryName(a);
                    // The file-name part is used as a search pattern: C:\docs\*.pdf adds every PDF
                    // in C:\docs, and a pattern that matches nothing adds nothing.
                    foreach (string fileName in Directory.GetFiles(path, Path.GetFileName(a)))
                    {
                        FileInfo fileInfo = new FileInfo(fileName);
                        this.Add(new MailAttachment() { File = fileInfo });
                    }
                }

            }
            catch (Exception exc)
            {

                // Attachments added before the failure stay in the collection. Only the message of
                // the original exception is carried over.
                throw new Exception("Error adding attachment '" + attachmentList + "'. " + exc.Message);
            }


        }




    }
}
