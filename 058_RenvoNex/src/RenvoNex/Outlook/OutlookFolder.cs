/*
 * Represents one PST folder whose properties sit in a dictionary keyed by property tag, filled
 * either from a table row's columns or from the folder's own node read through the store. Getters
 * choose the Unicode or ANSI tag by the store's options and fall back to empty, zero, false or
 * DateTime.MinValue when a tag is absent. Navigation, message reading, enumeration and every write
 * are handed to the owning store with this folder as the argument. Write methods first check that
 * the store is writable and not ANSI. RemoveItem deletes a child and then reloads this instance's
 * properties from the store.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace RenvoNex.Outlook
{
    /// <summary>
    /// 表示Microsoft Office Outlook环境中的文件夹。
    /// </summary>
    public sealed class OutlookFolder
    {
        /// <summary>
        /// The owning store. It is null for instances made with the public parameterless
        /// constructor, and every member that calls into the store needs it set.
        /// </summary>
        private readonly PstStore store;
        /// <summary>
        /// Both constructors skip values whose data is null, so a ContainsKey check in the getters
        /// below means the property is present and has data.
        /// </summary>
        private readonly LongKeyDictionary properties = new LongKeyDictionary();
        private string displayName;
        /// <summary>
        /// Built once in the constructor from the node id and the store's entry id. Setting Nid
        /// later does not rebuild it.
        /// </summary>
        private readonly byte[] entryIdBytes;
        private NodeId nodeId;
        /// <summary>
        /// 初始化<see cref="OutlookFolder"/>类的新实例。
        /// </summary>
        public OutlookFolder() { }
        /// <summary>
        /// Builds a folder from one table row: for each column in the writer's header it extracts
        /// that column's bytes from data and stores them under the column's tag.
        /// </summary>
        internal OutlookFolder(PstStore store, TnefWriter writer, NodeId nodeId, byte[] data)
        {
            this.store = store;
            this.nodeId = nodeId;
            // The node id is packed into the entry id here, and GetSubFolder and RemoveItem later
            // recover it with ByteUtil.GetNodeId.
            this.entryIdBytes = ByteUtil.CreateEntryId(this.nodeId, store.EntryIdBytes());
            ChildNodeEntry[] array = writer.Header.Columns();
            for (int index = 0; index < array.Length; ++index)
            {
                ChildNodeEntry current = array[index];
                long tag = current.GetTag();
                byte[] array2 = writer.GetPropertyBytes(current, data);
                // A column with no value for this row yields null and is left out of the
                // dictionary.
                if (array2 != null)
                {
                    this.Properties.Add(tag, new PropertyValue(tag, array2));
                }
            }

        }

        /// <summary>
        /// Builds a folder by reading its own node. The caller supplies the store entry id instead
        /// of taking it from the store.
        /// </summary>
        internal OutlookFolder(PstStore store, uint nid, byte[] storeEntryId)
        {
            this.store = store;
            this.nodeId = new NodeId(nid);
            this.entryIdBytes = ByteUtil.CreateEntryId(this.nodeId, storeEntryId);

            try
            {
                // A zero node id is rejected here; the ArgumentException is caught below and
                // rewrapped.
                if (nid == 0u)
                {
                    throw new ArgumentException("Node Id can not be zero", "nidData");
                }

                {
                    TableWriter table = store.NodeStore().OpenFolderTree(nid);
                    // A null table means the folder tree node could not be opened.
                    if (table == null)
                    {
                        throw new InvalidOperationException("Could not read folder");
                    }

                    foreach (PropertyValue current in table.Entries())
                    {
                        // Entries without data are skipped, as in the other constructor.
                        if (current.Data() == null)
                        {
                            continue;
                        }

                        this.Properties.Add(current.Tag(), current);
                    }

                }

            }
            catch (InvalidOperationException)
            {
                // Before leaving, the store is told about the failure through AbortOnError. An
                // InvalidOperationException is rethrown unchanged, and an ArgumentException is
                // wrapped, so callers see InvalidOperationException for any read failure.
                store.AbortOnError();
                throw;
            }
            catch (ArgumentException ex)
            {
                store.AbortOnError();
                throw new InvalidOperationException("Could not read folder", ex);
            }


        }

        /// <summary>
        /// 获取或设置文件夹的名称。
        /// </summary>
        public string Name
        {
            get
            {
                // Only the Unicode option reads the Unicode tag, and every other option reads the
                // ANSI tag. For example, a Unicode store holding only an ANSI display name returns
                // an empty string.
                switch (this.store.Options())
                {
                    default:
                        if (!this.Properties.ContainsKey(ConstantTable.DisplayNameAnsi))
                        {
                            break;
                        }

                        return this.Properties.GetEntry(ConstantTable.DisplayNameAnsi).ReadMultiValueText();

                    case VisibilityLevel.Unicode:
                        if (!this.Properties.ContainsKey(ConstantTable.DisplayNameUnicode))
                        {
                            break;
                        }

                        return this.Properties.GetEntry(ConstantTable.DisplayNameUnicode).ReadMultiValueText();


                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 获取文件夹的完整路径。
        /// </summary>
        public string FullPath
        {
            get
            {
                return this.BuildPath();
            }
        }

        /// <summary>
        /// 获取文件夹中的项的数量。
        /// </summary>
        /// <value>一个<see cref="int">int</see>值，该值表示文件夹中项目的数量。</value>
        public int ItemCount
        {
            get
            {
                // A folder without a content count reports 0 rather than throwing.
                if (!this.Properties.ContainsKey(ConstantTable.ContentCount))
                {
                    return 0;
                }

                return this.Properties.GetEntry(ConstantTable.ContentCount).ReadInt32();
            }
        }

        /// <summary>
        /// 获取文件夹中未读邮件的数量。
        /// </summary>
        /// <value>一个<see cref="int">int</see>值，该值表示文件夹中未读邮件的数量。</value>
        public int UnreadItemCount
        {
            get
            {
                if (!this.Properties.ContainsKey(ConstantTable.ContentUnreadCount))
                {
                    return 0;
                }

                return this.Properties.GetEntry(ConstantTable.ContentUnreadCount).ReadInt32();
            }
        }

        /// <summary>
        /// 获取一个值，该值指示文件夹是否具有子文件夹。
        /// </summary>
        /// <value>一个<see cref="bool">Boolean</see>值，如果文件夹具有子文件夹，则为True，否则为False。</value>
        public bool HasSubFolders
        {
            get
            {
                // Reads the stored subfolder flag, not a count. A missing flag gives false, and
                // SubFolderCount is computed separately by loading the subfolders.
                return this.Properties.ContainsKey(ConstantTable.Subfolders) && this.Properties.GetEntry(ConstantTable.Subfolders).ReadBoolean();
            }
        }

        /// <summary>
        /// 获取子文件夹的数量。
        /// </summary>
        /// <value>一个<see cref="int">int</see>值，该值表示子文件夹的数量。</value>
        public int SubFolderCount
        {
            get
            {
                // Each call asks the store for the full subfolder collection and counts it.
                return this.GetSubFolders().Count;
            }
        }

        /// <summary>
        /// 获取文件夹的显示用类名。
        /// </summary>
        /// <value>一个<see cref="string">String</see>值。</value>
        public string ContainerClass
        {
            get
            {
                // The raw bytes are decoded as UTF-16LE for Unicode stores and as ASCII otherwise.
                // ASCII decoding turns bytes above 0x7F into '?'.
                switch (this.store.Options())
                {
                    case VisibilityLevel.Unicode:
                        if (!this.Properties.ContainsKey(ConstantTable.ContainerClassUnicode))
                        {
                            break;
                        }

                        return Encoding.Unicode.GetString(this.Properties.GetEntry(ConstantTable.ContainerClassUnicode).Data());
                    default:
                        if (!this.Properties.ContainsKey(ConstantTable.ContainerClassAnsi))
                        {
                            break;
                        }

                        return Encoding.ASCII.GetString(this.Properties.GetEntry(ConstantTable.ContainerClassAnsi).Data());


                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 获取文件夹最后修改时间。
        /// </summary>
        public DateTime LastModificationTime
        {
            get
            {
                byte[] array = null;
                if (this.Properties.ContainsKey(ConstantTable.LastModificationTime))
                {
                    array = this.Properties.GetEntry(ConstantTable.LastModificationTime).Data();
                }

                if (array == null)
                {
                    return DateTime.MinValue;
                }

                // The first 8 bytes are read as a FILETIME and converted to local time. A value
                // shorter than 8 bytes makes BitConverter throw. HasLastModificationTime tells a
                // missing value apart from a real one.
                return DateTime.FromFileTime(BitConverter.ToInt64(array, 0));
            }
        }

        /// <summary>
        /// 获取文件夹是否拥有最后修改时间。
        /// </summary>
        /// <value>一个<see cref="bool">Boolean</see>值，如果文件夹拥有最后修改时间，则为True，否则为False。</value>
        public bool HasLastModificationTime
        {
            get
            {
                return this.Properties.ContainsKey(ConstantTable.LastModificationTime);
            }
        }

        /// <summary>
        /// 获取文件夹的长<see cref="byte">byte</see>数组id。
        /// </summary>
        public byte[] EntryId
        {
            get
            {
                return this.entryIdBytes;
            }
        }


        internal LongKeyDictionary Properties
        {
            get
            {
                return this.properties;
            }
        }

        internal NodeId Nid
        {
            get
            {
                return this.nodeId;
            }
            set
            {
                this.nodeId = value;
            }
        }

        /// <summary>
        /// 以Base64编码返回文件夹的ID。
        /// </summary>
        /// <returns>文件夹的长ID</returns>
        public string GetEntryStringId()
        {
            // The bytes are null only for the parameterless constructor, which yields an empty
            // string here.
            if (this.entryIdBytes != null)
            {
                return Convert.ToBase64String(this.entryIdBytes);
            }

            return string.Empty;
        }

        /// <summary>
        /// 获取子文件夹集合。
        /// </summary>
        public OutlookFolderCollection GetSubFolders()
        {
            return this.store.ReadSubfolders(this);
        }

        /// <summary>
        /// 返回具有指定名称的子文件夹。
        /// </summary>
        /// <returns>具有该名称的子文件夹；如果不存在，则为null</returns>
        public OutlookFolder GetSubFolder(string name)
        {
            // Linear scan with case-sensitive ordinal comparison, where the first match wins. The
            // match is then read again from the store by node id, so the returned object is a
            // fresh read, not the enumerated instance.
            foreach (OutlookFolder current in this.GetSubFolders())
            {
                if (current.Name == name)
                {
                    return this.store.ReadFolder(ByteUtil.GetNodeId(current.entryIdBytes));
                }
            }

            return null;
        }

        internal string BuildPath()
        {
            string name = this.Name;
            // The store composes the path from the node id and the current display name.
            return this.store.BuildFolderPath(this.nodeId, name);
        }

        internal ComponentCollection GetMessageCollection()
        {
            return this.store.ReadAllMessages(this);
        }

        internal ComponentCollection GetMessageRange(int startIndex, int count)
        {
            // startIndex must lie in [0, ItemCount). With ItemCount 10, startIndex 9 reaches the
            // store and 10 throws; with ItemCount 0 every index throws. count is not checked here.
            if (startIndex >= 0)
            {
                if (startIndex >= this.ItemCount)
                {
                    throw new ArgumentOutOfRangeException("startIndex", "The start index cannot be more or equal than total messageImpl count.");
                }

                return this.store.ReadMessagesPage(this, startIndex, count);
            }

            throw new ArgumentOutOfRangeException("startIndex", "The start index cannot be less than 0.");
        }

        /// <summary>
        /// 枚举识访文件夹中的所有子文件夹的集合。
        /// </summary>
        /// <returns>枚举文件夹中的新子文件夹的集合</returns>
        public IEnumerable<OutlookFolder> EnumerateFolders()
        {
            return this.store.EnumerateSubfolders(this);
        }

        internal IEnumerable<MsgMessage> GetItemNodes()
        {
            // Passes start 0 and count -1 to the store. DeleteFolderTree uses this to visit the
            // folder's messages.
            return this.store.EnumerateMessages(this, 0, -1);
        }

        /// <summary>
        /// 枚举文件夹下项目的集合。
        /// </summary>
        /// <returns>枚举的当前文件夹下的项目</returns>
        public IEnumerable<OutlookItem> EnumerateOutlookItem()
        {
            return this.store.EnumerateItems(this);
        }

        /// <summary>
        /// 枚举文件夹下项目的长<see cref="byte">byte</see>数组id。
        /// </summary>
        public IEnumerable<string> EnumerateMessagesEntryId()
        {
            return this.store.EnumerateEntryIds(this);
        }

        internal ComponentCollection GetMessagesOrdered(bool ordered)
        {
            // false reads all messages through ReadAllMessages, and true goes through the store's
            // ReadAttachments.
            if (!ordered)
            {
                return this.store.ReadAllMessages(this);
            }

            return this.store.ReadAttachments(this);
        }

        /// <summary>
        /// 创建新的文件夹。
        /// </summary>
        /// <returns>创建的新文件夹</returns>
        public OutlookFolder AddFolder(string name)
        {
            // Uses "IPF.Note" as the container class when none is given.
            return this.AddFolder(name, "IPF.Note");
        }

        /// <summary>
        /// 创建带有指定容器类的新文件夹。
        /// </summary>
        /// <returns>创建的新文件夹</returns>
        public OutlookFolder AddFolder(string name, string containerClass)
        {
            // Checks run in this order: writable, then not ANSI, then name. A null or empty name
            // both raise ArgumentNullException.
            if (!this.store.IsWritable())
            {
                throw new InvalidOperationException("The PST is open for reading only.");
            }

            if (this.store.Options() == VisibilityLevel.Ansi)
            {
                throw new NotImplementedException("The ANSI file version editing is not implemented.");
            }

            if (!string.IsNullOrEmpty(name))
            {
                return this.store.CreateFolder(this, name, containerClass);
            }

            throw new ArgumentNullException("name");
        }

        internal string AddMessage(OutlookMessage2 messageItem)
        {
            if (!this.store.IsWritable())
            {
                throw new InvalidOperationException("The PST is open for reading only.");
            }

            if (this.store.Options() == VisibilityLevel.Ansi)
            {
                throw new NotImplementedException("The ANSI file version editing is not implemented.");
            }

            if (messageItem == null)
            {
                throw new ArgumentNullException("messageItem", "The OutlookMessage can not be null.");
            }

            // Returns the id string produced by the store when it saves the message.
            return this.store.SaveMessage(this, messageItem);
        }

        /// <summary>
        /// 向文件夹添加新项。
        /// </summary>
        /// <param name="messageItem">新项</param>
        /// <returns>项的id</returns>
        public string AddItem(OutlookItem messageItem)
        {
            if (!this.store.IsWritable())
            {
                throw new InvalidOperationException("The PST is open for reading only.");
            }

            if (this.store.Options() == VisibilityLevel.Ansi)
            {
                throw new NotImplementedException("The ANSI file version editing is not implemented.");
            }

            if (messageItem == null)
            {
                throw new ArgumentNullException("messageItem", "The OutlookMessageImpl can not be null.");
            }

            // The item is unwrapped to its underlying message before saving, so this shares the
            // store path used by AddMessage.
            return this.store.SaveMessage(this, messageItem.GetMessage());
        }

        /// <summary>
        /// 删除以前从集合中添加的项或子文件夹。
        /// </summary>
        /// <param name="entryId">要删除项或子文件夹的id</param>
        public void RemoveItem(byte[] entryId)
        {
            // Unlike the add methods, the ANSI check comes before the writable check, so a
            // read-only ANSI store raises NotImplementedException here.
            if (this.store.Options() == VisibilityLevel.Ansi)
            {
                throw new NotImplementedException("The ANSI file version editing is not implemented.");
            }

            if (!this.store.IsWritable())
            {
                throw new InvalidOperationException("The PST is open for reading only.");
            }

            if (entryId == null)
            {
                throw new ArgumentNullException("entryId", "The entryId cannot be null.");
            }

            uint num = ByteUtil.GetNodeId(entryId);
            NodeId itemNodeId = new NodeId(num);
            // Only direct children can be removed: the index entry's parent id must equal this
            // folder's node id.
            IndexEntry indexEntry = this.store.NodeStore().PstFile.GetEntry(itemNodeId);
            if (indexEntry.ParentId.Id() != this.Nid.Id())
            {
                throw new InvalidOperationException("The item, to be deleted, doesn't belong to this outlookFolder.");
            }

            if (itemNodeId.NodeType() == ErrorCode2.NormalFolder)
            {
                // These two fixed node ids are refused, matching the folders named in the
                // exception texts.
                if (num == 32834u)
                {
                    throw new InvalidOperationException("The search outlookFolder cannot be deleted.");
                }

                if (num == 32866u)
                {
                    throw new InvalidOperationException("The \"IsDeleted Items\" outlookFolder cannot be deleted.");
                }

                // Folders are removed together with everything beneath them.
                this.DeleteFolderTree(num, this.Nid.Id());
            }
            else if (itemNodeId.NodeType() == ErrorCode2.NormalMessage)
            {
                this.RemoveMessageEntry(num, this);
            }
            else
            {
                // Node types other than a normal folder or normal message are rejected after the
                // parent check has passed.
                throw new InvalidOperationException("The entryId is incorrect.");
            }

            // The folder is reread and its dictionary refilled in place, so ItemCount,
            // UnreadItemCount and HasSubFolders on this same instance show the change. The node id
            // and entry id stay as they were.
            OutlookFolder refreshed = this.store.ReadFolder(this.nodeId.Id());
            this.properties.Clear();
            foreach (PropertyValue current in refreshed.properties.GetValues())
            {
                this.properties.Add(current.Tag(), current);
            }

        }

        /// <summary>
        /// 改变了文件夹的名称。
        /// </summary>
        /// <param name="newName">文件夹的名称</param>
        public void ChangeName(string newName)
        {
            // Only writability is checked here. An ANSI store gets ASCII bytes written into its
            // ANSI display-name property.
            if (!this.store.IsWritable())
            {
                throw new InvalidOperationException("The PST is open for reading only.");
            }

            if (this.store.Options() == VisibilityLevel.Unicode)
            {
                this.Properties.GetEntry(ConstantTable.DisplayNameUnicode).CopyDataFrom(Encoding.Unicode.GetBytes(newName));
            }
            else
            {
                this.Properties.GetEntry(ConstantTable.DisplayNameAnsi).CopyDataFrom(Encoding.ASCII.GetBytes(newName));
            }

            // The whole property dictionary, including the edited name, is written back as this
            // node's folder record.
            this.store.CreateFolderRecord(this.nodeId.Id(), this.Properties);
        }

        /// <summary>
        /// Depth-first delete: subfolders first, with the current folder as their parent, then each
        /// message node, then the folder itself from its parent. Every child is therefore gone
        /// before the folder record is removed.
        /// </summary>
        private void DeleteFolderTree(uint folderId, uint parentId)
        {
            OutlookFolder folder = this.store.ReadFolder(folderId);
            // Subfolders are visited only when the stored flag says they exist, and messages only
            // when the stored count is nonzero.
            if (folder.HasSubFolders)
            {
                foreach (OutlookFolder current in folder.EnumerateFolders())
                {
                    this.DeleteFolderTree(current.Nid.Id(), folder.Nid.Id());
                }
            }

            if (folder.ItemCount != 0)
            {
                foreach (MsgMessage current2 in folder.GetItemNodes())
                {
                    // The node id to delete is taken from the message's Content bytes.
                    this.store.DeleteNode(new NodeId(ByteUtil.GetNodeId(current2.Content())));
                }
            }

            this.store.RemoveFolder(folderId, parentId);
        }

        private void RemoveMessageEntry(uint messageId, OutlookFolder folder)
        {
            // Message removal is done entirely by the store's UpdateFolderFlags, which receives
            // the message id and this folder.
            this.store.UpdateFolderFlags(messageId, folder);
        }
    }
}
