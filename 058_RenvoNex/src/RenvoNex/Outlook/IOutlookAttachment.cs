namespace RenvoNex.Outlook
{
    /// <summary>
    /// Represents an attachment for an email.
    /// </summary>
    public interface IOutlookAttachment
    {
        /// <summary>
        /// File Extension of the attachment.
        /// </summary>
        string Extension { get; }

        /// <summary>
        /// File Name of the attachment.
        /// </summary>
        string FileName { get; }

        /// <summary>
        /// Size of the attachment in bytes.
        /// </summary>
        int Size { get; }

        /// <summary>
        /// Long File Name of the attachment.
        /// </summary>
        string LongFileName { get; }

        /// <summary>
        /// Long Path Name of the attachment.
        /// </summary>
        string LongPathName { get; }

        /// <summary>
        /// Display name of the icon of the attachment.
        /// </summary>
        string DisplayName { get; }

        /// <summary>
        /// MIME type string for the attachment content.
        /// </summary>
        string MimeTag { get; }

        /// <summary>
        /// Encoded attachment data.
        /// </summary>
        byte[] AttachmentEncoding { get; }

        /// <summary>
        /// Preview rendering image.
        /// </summary>
        byte[] Rendering { get; }

        /// <summary>
        /// Binary data for the attachment
        /// </summary>
        byte[] Data { get; set; }

        /// <summary>
        /// Content of the attachment.
        /// </summary>
        object Content { get; }

        /// <summary>
        /// Code page of the attachment's contents.
        /// </summary>
        int CodePage { get; }

        /// <summary>
        /// Saves the content of the Attachment object to a specified file with the specified name.
        /// </summary>
        /// <param name="filename">The full path containing the name of the file to save.</param>
        void SaveToFile(string filename);

        /// <summary>
        /// Saves the content of the Attachment object to the specified stream.
        /// </summary>
        /// <param name="stream">The stream to save.</param>
        void SaveToFile(System.IO.Stream stream);
    }
}
