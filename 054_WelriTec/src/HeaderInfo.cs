/*
 * Holds a document header of four integers, three strings and a byte payload, and maps it to the
 * attributes of one XML element. ReadFrom takes the attributes of the element the reader is on and
 * does not move the reader. WriteTo writes one element carrying the same eight values, with the
 * integers as decimal text and the payload as Base64.
 */
using System;
using System.Xml;

[CLSCompliant(false)]
internal class HeaderInfo
{
   private int major;

   private int minor;

   /// <summary>
   /// DocumentSerializer.Write also reads this value and adds an extra root attribute when it
   /// equals 256.
   /// </summary>
   private int flags;

   private int revision;

   private string title;

   private string author;

   private string comment;

   private byte[] payload;

   internal int Major
   {
      get { return this.major; }
      set { this.major = value; }
   }

   internal int Minor
   {
      get { return this.minor; }
      set { this.minor = value; }
   }

   internal int Flags
   {
      get { return this.flags; }
      set { this.flags = value; }
   }

   internal int Revision
   {
      get { return this.revision; }
      set { this.revision = value; }
   }

   internal string Title
   {
      get { return this.title; }
      set { this.title = value; }
   }

   internal string Author
   {
      get { return this.author; }
      set { this.author = value; }
   }

   internal string Comment
   {
      get { return this.comment; }
      set { this.comment = value; }
   }

   internal byte[] Payload
   {
      get { return this.payload; }
      set { this.payload = value; }
   }

   internal void ReadFrom(XmlReader reader)
   {
      int num = 7;
      // int.Parse throws when an attribute is absent, because GetAttribute then returns null, or
      // when its text is not an integer. So a header missing any of the four numbers fails
      // partway, and fields assigned before the failure keep their new values.
      this.major = int.Parse(reader.GetAttribute(global::WelriTec.BookmarkStart.b("", num)));
      this.minor = int.Parse(reader.GetAttribute(global::WelriTec.BookmarkStart.b("", num)));
      this.flags = int.Parse(reader.GetAttribute(global::WelriTec.BookmarkStart.b("", num)));
      this.revision = int.Parse(reader.GetAttribute(global::WelriTec.BookmarkStart.b("", num)));
      // The three string attributes may be absent, in which case GetAttribute returns null and the
      // field is set to null.
      this.title = reader.GetAttribute(global::WelriTec.BookmarkStart.b("", num));
      this.author = reader.GetAttribute(global::WelriTec.BookmarkStart.b("", num));
      this.comment = reader.GetAttribute(global::WelriTec.BookmarkStart.b("", num));
      // A missing payload attribute or text that is not valid Base64 makes FromBase64String throw,
      // after all other fields have been set.
      this.payload = Convert.FromBase64String(reader.GetAttribute(global::WelriTec.BookmarkStart.b("", num)));
   }

   internal void WriteTo(XmlWriter writer)
   {
      int num = 15;
      writer.WriteStartElement(global::WelriTec.BookmarkStart.b("", num));
      // The integers are written with ToString and read back with int.Parse, and both use the
      // current culture.
      writer.WriteAttributeString(global::WelriTec.BookmarkStart.b("", num), this.major.ToString());
      writer.WriteAttributeString(global::WelriTec.BookmarkStart.b("", num), this.minor.ToString());
      writer.WriteAttributeString(global::WelriTec.BookmarkStart.b("", num), this.flags.ToString());
      writer.WriteAttributeString(global::WelriTec.BookmarkStart.b("", num), this.revision.ToString());
      writer.WriteAttributeString(global::WelriTec.BookmarkStart.b("", num), this.title);
      writer.WriteAttributeString(global::WelriTec.BookmarkStart.b("", num), this.author);
      writer.WriteAttributeString(global::WelriTec.BookmarkStart.b("", num), this.comment);
      // Payload must not be null, because Convert.ToBase64String rejects a null array; an empty
      // array writes an empty value, which reads back as an empty array.
      writer.WriteAttributeString(global::WelriTec.BookmarkStart.b("", num), Convert.ToBase64String(this.payload));
      writer.WriteEndElement();
   }
}
