/*
 * Exposes PDF metadata such as title, author, subject and dates from a
 * LanvoDex.PdfDocumentInformation passed to the internal constructor. Each string getter returns
 * its field once that field holds a non-empty value, and otherwise copies the value from the
 * wrapped object. A source value that is null or empty is therefore read again on every access.
 * The date getters read from the wrapped object on every call.
 */
using System;
using LanvoDex;

namespace Spire.PdfViewer.Forms
{
    public class PdfDocumentInfo
    {
        /// <summary>
        /// Null when built with the public constructor, so every getter falls back to its own
        /// field: strings come back null and dates come back as default(DateTime).
        /// </summary>
        LanvoDex.PdfDocumentInformation documentInfo;
        long[] bookmarks;
        string title ;
        string author;
        string keywords;
        string subject;
        string creator;
        string producer;
        long password;

        DateTime creationDate;
        DateTime modificationDate;

        public string Title
        {
             get 
            {
                // An empty cached value counts as not loaded, so an empty title is fetched from
                // documentInfo again on the next call.
                if(!string.IsNullOrEmpty(title))
                    return title;
                if(null != documentInfo )
                  title = documentInfo.Title;
                return title;
            }
        }
         public string Author
         {
            get 
             {
                if(!string.IsNullOrEmpty(author))
                    return author;
                if(null!=documentInfo)
                    author=documentInfo.Author;
                return author;
             }
         }
         public string Creator
         {
             get 
             {
                 if(!string.IsNullOrEmpty(creator))
                     return creator;
                 if(null!=documentInfo)
                    creator=documentInfo.Creator;
                 return creator;
              }
          }
         public string Producer
         {
             get 
             {
                 if(!string.IsNullOrEmpty(producer))
                     return producer;
                 if(null!=documentInfo)
                     producer=documentInfo.Producer;
                 return producer;
              }
          }
          public string Keywords
          {
              get 
             {
                if(!string.IsNullOrEmpty(keywords))
                    return keywords;
                if(null!=documentInfo)
                    keywords=documentInfo.Keywords;
                return keywords;
              }
          }
          public string Subject
          {
            get 
            {
                if(!string.IsNullOrEmpty(subject))
                    return subject;
                if(null!= documentInfo)
                    subject=documentInfo.Subject;
                return subject;
            }
          }
          /// <summary>
          /// No cache check here: while documentInfo is set, the field is overwritten on each call.
          /// </summary>
          public DateTime CreationDate{

              get 
              {
                  if(null != documentInfo)
                      creationDate=documentInfo.CreationDate;
                  return creationDate;
              }
          }
          public DateTime ModificationDate
          {
              get 
              {
                  if(null != documentInfo)
                      modificationDate=documentInfo.ModificationDate;
                  return modificationDate;

              }
          }
        public PdfDocumentInfo() { }
        /// <summary>
        /// documentInfo is assigned only here; a null info makes the instance behave like one built
        /// with the public constructor.
        /// </summary>
        internal PdfDocumentInfo(LanvoDex.PdfDocumentInformation info)
        {
            documentInfo = info;
        }
    }
}
