using System;
using System.Collections.Generic;
using System.IO;

namespace RenvoNex.Outlook
{
    /// <summary>
    /// Outlook Data File(*.pst).
    /// </summary>
    public sealed class OutlookFile:IDisposable
    {
        /// <summary>
        /// Never read or written by any member of this class.
        /// </summary>
        private int count;
        private byte currentkey;
        private bool[] bitpattern;
        private PstFile pstReader;

        /// <summary>
        /// Read Outlook Data File(*.pst) from local.
        /// </summary>
        /// <param name="fileName">Outlook Data File full path</param>
        public OutlookFile(string fileName)
        {
            this.doRead(fileName);          
        }

        /// <summary>
        /// Read Outlook Data File(*.pst) from memory
        /// </summary>
        /// <param name="stream">Outlook Data File stream</param>
        public OutlookFile(Stream stream)
        {
            this.doRead(stream);
        }

        private void doRead(string fileName)
        {
            #region
        

            // If Open throws, the constructor fails and no instance exists to dispose.
            pstReader = PstFile.Open(fileName);

            


            #endregion
        }

        private void doRead(Stream stream)
        {
            #region
          

            // The stream is handed to the reader as is; its position is not reset here.
            pstReader = PstFile.OpenStream(stream);

          

            #endregion
        }

        /// <summary>
        /// Get the root OutlookFolder in local outlook file.
        /// </summary>
        /// <returns>the root OutlookFolder</returns>
        public OutlookFolder RootOutlookFolder
        {
            get
            {
                #region
              return   pstReader.RootFolder();
            
              

                #endregion
            }
        }

        /// <summary>
        /// Enumerate all OutlookItems from root folder.
        /// </summary>
        /// <returns>an IEnumerable collection</returns>
        public IEnumerable<OutlookItem> Items
        {
            get
            {
                #region
         // Each access asks the reader for the root again and starts a fresh enumeration from it.
         return pstReader.RootFolder().EnumerateOutlookItem();

                #endregion
            }
        }

        /// <summary>
        /// Enumerate all OutlookFolders from root folder.
        /// </summary>
        /// <returns>an IEnumerable collection</returns>
        public IEnumerable<OutlookFolder> Folders
        {
            get
            {
                #region
                // Each access asks the reader for the root again and starts a fresh enumeration
                // from it.
                return pstReader.RootFolder().EnumerateFolders();

                #endregion
            }
        }

        /// <summary>
        /// Get root OutlookFolder.
        /// </summary>
        /// <returns>the root OutlookfFolder</returns>
        public OutlookFolder GetRootFolder()
        {
            #region
         return pstReader.RootFolder();
            #endregion
        }

        /// <summary>
        /// Name of this PST. (AFTER LOAD THE PST, IT CAN'T BE EFFECTED)
        /// </summary>
        public string Name
        {
            // Read from the reader on each access, not cached in this object.
            get
            {
                #region
                 return pstReader.DisplayName();
                #endregion
            }
        }

        /// <summary>
        /// Get the OutlookFolder with specified name.
        /// </summary>
        /// <param name="folderName">the name of a OutlookFolder</param>
        /// <returns>an OutlookFolder.</returns>
        public OutlookFolder GetFolder(string folderName)
        {
            #region
            return pstReader.RootFolder().GetSubFolder(folderName);
            #endregion
        }


        /// <summary>
        /// Get the OutlookFolder with specified entryId.
        /// </summary>
        /// <param name="folderId">the id of a OutlookFolder</param>
        /// <returns>an OutlookFolder.</returns>
        public OutlookFolder GetFolderById(string folderId)
        {
            #region

          // The id is passed to the same GetSubFolder call as a folder name, so both lookups
          // behave identically for a given string.
          return pstReader.RootFolder().GetSubFolder(folderId);

            #endregion
        }

        /// <summary>
        /// Get subfolders from root outlook folder.
        /// </summary>
        /// <returns>an OutlookFolder collection</returns>
        public OutlookFolderCollection GetSubFolders()
        {
            #region
            return pstReader.RootFolder().GetSubFolders();
            #endregion
        }

        /// <summary>
        /// Get message with specified message id.
        /// </summary>
        /// <param name="messageId">the message id</param>
        /// <returns>an OutlookMessage</returns>
        public OutlookMessage GetMessage(string messageId)
        {
            #region
          // Each call builds a new OutlookMessage around the reader's result, so two calls with
          // the same id return distinct wrapper objects.
          return   new OutlookMessage(pstReader.GetMessage(messageId));
            

            #endregion
        }

        #region IDisposable 成员

        /// <summary>
        /// Releases the reader opened by the constructor; calls made on this object afterwards
        /// still go to that disposed reader.
        /// </summary>
        public void Dispose()
        {
            #region
          
            pstReader.Dispose();
          

            #endregion
        }

        #endregion
    }
}
