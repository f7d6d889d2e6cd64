/*
 * Well-known mailbox folder names; XmlSerializer writes each lower-case member name exactly as it
 * is spelled, and the members that start with archive repeat primary-mailbox names under that
 * prefix.
 */
namespace RenvoNex.Outlook
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "2.0.50727.3053")]
    [global::System.SerializableAttribute()]
    [global::System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://schemas.microsoft.com/exchange/services/2006/types")]
    public enum DistinguishedFolderIdNameType
    {
        calendar,
        contacts,
        deleteditems,
        drafts,
        inbox,
        journal,
        notes,
        outbox,
        sentitems,
        tasks,
        msgfolderroot,
        publicfoldersroot,
        root,
        junkemail,
        searchfolders,
        voicemail,
        /// <summary>
        /// These four recoverable-items names, starting with the root, appear again below under the
        /// archive prefix.
        /// </summary>
        recoverableitemsroot,
        recoverableitemsdeletions,
        recoverableitemsversions,
        recoverableitemspurges,
        /// <summary>
        /// From here on, each member is an archive-prefixed counterpart of an earlier name.
        /// </summary>
        archiveroot,
        archivemsgfolderroot,
        archivedeleteditems,
        archiverecoverableitemsroot,
        archiverecoverableitemsdeletions,
        archiverecoverableitemsversions,
        archiverecoverableitemspurges,
    }
}
