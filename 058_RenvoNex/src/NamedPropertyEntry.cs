/*
 * Holds one property entry read from or written to an eight-byte header: four bytes of id, a
 * two-byte word packing a type code with a one-bit named flag, and a two-byte index. ReadHeader
 * unpacks that header, ToBytes and ToBytesWithHash pack it again, and ComputeKey turns the id (or
 * a hash of the id text, for named entries) into a bucketed key. Populate copies data, tag, label
 * and values from another PropertyValue and, for entries whose flag is clear, looks the hex id
 * text up in a static name table. That table is shared by all instances and is filled lazily,
 * once, under a lock on first use of Populate.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;
internal sealed class NamedPropertyEntry : PropertyValue
{
	/// <summary>
	/// Taken from bytes 6-7 of the header and written back to the same place by both serializers.
	/// </summary>
	internal ushort Index;
	/// <summary>
	/// Upper fifteen bits of the header word at bytes 4-5, so values from ReadHeader lie in
	/// 0..32767; the serializers shift it left one bit and cast to ushort, so larger values would
	/// lose their top bits.
	/// </summary>
	internal int TypeCode;
	/// <summary>
	/// Numeric id from bytes 0-3; the serializers emit it unchanged except in the named case of
	/// ToBytesWithHash.
	/// </summary>
	internal uint Id2;
	private string idText;
	private Guid propertySetId;
	/// <summary>
	/// Low bit of the header word, so 0 or 1 after ReadHeader and 0 on a new instance; 0 selects
	/// the numeric-id paths and the name-table lookup, 1 the text-hash paths.
	/// </summary>
	private int isNamed;
	/// <summary>
	/// Set only by Populate: a table name, or empty; left as it was when a numeric id text has no
	/// table entry.
	/// </summary>
	private string propertyName;
	/// <summary>
	/// Maps integer ids to display names; created empty by the static constructor and shared by
	/// every instance.
	/// </summary>
	private static readonly Hashtable nameTable;
	/// <summary>
	/// Read outside the lock in Populate, so it is volatile and becomes true only after the table
	/// has been filled inside the lock.
	/// </summary>
	private static volatile bool nameTableLoaded;
	public string GetIdText()
	{
		return idText;
	}
	public int GetIsNamed()
	{
		return isNamed;
	}
	public string GetPropertyName()
	{
		return propertyName;
	}
	public Guid GetPropertySetId()
	{
		return propertySetId;
	}
	/// <summary>
	/// Adds every id-name pair with Hashtable.Add, which throws on a duplicate key, so it must run
	/// only against an empty table; Populate guarantees this by checking Count under the lock. It
	/// takes no lock itself.
	/// </summary>
	internal static void LoadNameTable()
	{
		nameTable.Add(1, "LID_ATTENDEE_CRITICAL_CHANGE");
		nameTable.Add(2, "LID_WHERE");
		nameTable.Add(3, "LID_GLOBAL_OBJID");
		nameTable.Add(4, "LID_IS_SILENT");
		nameTable.Add(5, "LID_IS_RECURRING");
		nameTable.Add(6, "LID_REQUIRED_ATTENDEES");
		nameTable.Add(7, "LID_OPTIONAL_ATTENDEES");
		nameTable.Add(8, "LID_RESOURCE_ATTENDEES");
		nameTable.Add(9, "LID_DELEGATE_MAIL");
		nameTable.Add(10, "LID_IS_EXCEPTION");
		nameTable.Add(11, "LID_SINGLE_INVITE");
		nameTable.Add(12, "LID_TIME_ZONE");
		nameTable.Add(17, "LID_DAY_INTERVAL");
		nameTable.Add(18, "LID_WEEK_INTERVAL");
		nameTable.Add(19, "LID_MONTH_INTERVAL");
		nameTable.Add(20, "LID_YEAR_INTERVAL");
		nameTable.Add(26, "LID_OWNER_CRITICAL_CHANGE");
		nameTable.Add(28, "LID_CALENDAR_TYPE");
		nameTable.Add(29, "LID_ALL_ATTENDEES_LIST");
		nameTable.Add(35, "CleanGlobalObjId");
		nameTable.Add(36, "ApptMessageClass");
		nameTable.Add(38, "MeetingType");
		nameTable.Add(40, "OldLocation");
		nameTable.Add(41, "OldWhenStartWhole");
		nameTable.Add(42, "OldWhenEndWhole");
		nameTable.Add(32770, "YomiCompanyName");
		nameTable.Add(32773, "FileUnder");
		nameTable.Add(32774, "FileUnderId");
		nameTable.Add(32775, "ContactItemData");
		nameTable.Add(32782, "NULL");
		nameTable.Add(32784, "Department");
		nameTable.Add(32789, "HasPicture");
		nameTable.Add(32794, "HomeAddress");
		nameTable.Add(32795, "WorkAddress");
		nameTable.Add(32796, "OtherAddress");
		nameTable.Add(32802, "PostalAddressId");
		nameTable.Add(32803, "ContactCharSet");
		nameTable.Add(32805, "AutoLog");
		nameTable.Add(32806, "FileUnderList");
		nameTable.Add(32807, "EmailList");
		nameTable.Add(32808, "ABPEmailList");
		nameTable.Add(32809, "ABPArrayType");
		nameTable.Add(32811, "HTML");
		nameTable.Add(32812, "YomiFirstName");
		nameTable.Add(32813, "YomiLastName");
		nameTable.Add(32832, "BCDisplayDefinition");
		nameTable.Add(32833, "BCCardPicture");
		nameTable.Add(32837, "WorkAddressStreet");
		nameTable.Add(32838, "WorkAddressCity");
		nameTable.Add(32839, "WorkAddressState");
		nameTable.Add(32840, "WorkAddressPostalCode");
		nameTable.Add(32841, "WorkAddressCountry");
		nameTable.Add(32842, "WorkAddressPostOfficeBox");
		nameTable.Add(32844, "DLChecksum");
		nameTable.Add(32845, "BirthdayEventEID");
		nameTable.Add(32846, "AnniversaryEventEID");
		nameTable.Add(32847, "ContactUserField1");
		nameTable.Add(32848, "ContactUserField2");
		nameTable.Add(32849, "ContactUserField3");
		nameTable.Add(32850, "ContactUserField4");
		nameTable.Add(32851, "DLName");
		nameTable.Add(32852, "DLOneOffMembers");
		nameTable.Add(32853, "DLMembers");
		nameTable.Add(32866, "InstMsg");
		nameTable.Add(32896, "Email1DisplayName");
		nameTable.Add(32898, "Email1AddrType");
		nameTable.Add(32899, "Email1EmailAddress");
		nameTable.Add(32900, "Email1OriginalDisplayName");
		nameTable.Add(32901, "Email1OriginalEntryID");
		nameTable.Add(32903, "Email1EmailType");
		nameTable.Add(32912, "Email2DisplayName");
		nameTable.Add(32913, "Email2EntryID");
		nameTable.Add(32914, "Email2AddrType");
		nameTable.Add(32915, "Email2EmailAddress");
		nameTable.Add(32916, "Email2OriginalDisplayName");
		nameTable.Add(32917, "Email2OriginalEntryID");
		nameTable.Add(32928, "Email3DisplayName");
		nameTable.Add(32929, "Email3EntryID");
		nameTable.Add(32930, "Email3AddrType");
		nameTable.Add(32931, "Email3EmailAddress");
		nameTable.Add(32932, "Email3OriginalDisplayName");
		nameTable.Add(32933, "Email3OriginalEntryID");
		nameTable.Add(32946, "Fax1AddrType");
		nameTable.Add(32947, "Fax1EmailAddress");
		nameTable.Add(32948, "Fax1OriginalDisplayName");
		nameTable.Add(32949, "Fax1OriginalEntryID");
		nameTable.Add(32962, "Fax2AddrType");
		nameTable.Add(32963, "Fax2EmailAddress");
		nameTable.Add(32964, "Fax2OriginalDisplayName");
		nameTable.Add(32965, "Fax2OriginalEntryID");
		nameTable.Add(32978, "Fax3AddrType");
		nameTable.Add(32979, "Fax3EmailAddress");
		nameTable.Add(32980, "Fax3OriginalDisplayName");
		nameTable.Add(32981, "Fax3OriginalEntryID");
		nameTable.Add(32984, "FreeBusyLocation");
		nameTable.Add(32986, "HomeAddressCountryCode");
		nameTable.Add(32987, "WorkAddressCountryCode");
		nameTable.Add(32988, "OtherAddressCountryCode");
		nameTable.Add(32989, "AddressCountryCode");
		nameTable.Add(33025, "TaskStatus");
		nameTable.Add(33026, "PercentComplete");
		nameTable.Add(33027, "TeamTask");
		nameTable.Add(33028, "TaskStartDate");
		nameTable.Add(33029, "TaskDueDate");
		nameTable.Add(33031, "TaskResetReminder");
		nameTable.Add(33032, "TaskAccepted");
		nameTable.Add(33033, "TaskDeadOccur");
		nameTable.Add(33039, "TaskDateCompleted");
		nameTable.Add(33040, "TaskActualEffort");
		nameTable.Add(33041, "TaskEstimatedEffort");
		nameTable.Add(33042, "TaskVersion");
		nameTable.Add(33043, "TaskState");
		nameTable.Add(33045, "TaskLastUpdate");
		nameTable.Add(33046, "TaskRecur");
		nameTable.Add(33047, "TaskMyDelegators");
		nameTable.Add(33049, "TaskSOC");
		nameTable.Add(33050, "TaskHistory");
		nameTable.Add(33051, "TaskUpdates");
		nameTable.Add(33052, "TaskComplete");
		nameTable.Add(33054, "TaskFCreator");
		nameTable.Add(33055, "TaskOwner");
		nameTable.Add(33056, "TaskMultRecips");
		nameTable.Add(33057, "TaskDelegator");
		nameTable.Add(33058, "TaskLastUser");
		nameTable.Add(33059, "TaskOrdinal");
		nameTable.Add(33060, "TaskNoCompute");
		nameTable.Add(33061, "TaskLastDelegate");
		nameTable.Add(33062, "TaskFRecur");
		nameTable.Add(33063, "TaskRole");
		nameTable.Add(33065, "TaskOwnership");
		nameTable.Add(33066, "TaskDelegValue");
		nameTable.Add(33068, "TaskFFixOffline");
		nameTable.Add(33280, "SendMtgAsICAL");
		nameTable.Add(33281, "ApptSequence");
		nameTable.Add(33282, "ApptSeqTime");
		nameTable.Add(33283, "ApptLastSequence");
		nameTable.Add(33284, "ChangeHighlight");
		nameTable.Add(33285, "BusyStatus");
		nameTable.Add(33286, "FExceptionalBody");
		nameTable.Add(33287, "ApptAuxFlags");
		nameTable.Add(33288, "Location");
		nameTable.Add(33289, "MWSURL");
		nameTable.Add(33290, "FwrdInstance");
		nameTable.Add(33292, "LinkedTaskItems");
		nameTable.Add(33293, "ApptStartWhole");
		nameTable.Add(33294, "ApptEndWhole");
		nameTable.Add(33299, "ApptDuration");
		nameTable.Add(33300, "ApptColor");
		nameTable.Add(33301, "ApptSubType");
		nameTable.Add(33302, "ApptRecur");
		nameTable.Add(33303, "ApptStateFlags");
		nameTable.Add(33304, "ResponseStatus");
		nameTable.Add(33312, "ApptReplyTime");
		nameTable.Add(33315, "Recurring");
		nameTable.Add(33316, "IntendedBusyStatus");
		nameTable.Add(33320, "ExceptionReplaceTime");
		nameTable.Add(33321, "FInvited");
		nameTable.Add(33323, "FExceptionalAttendees");
		nameTable.Add(33328, "ApptReplyName");
		nameTable.Add(33329, "RecurType");
		nameTable.Add(33330, "RecurPattern");
		nameTable.Add(33331, "TimeZoneStruct");
		nameTable.Add(33332, "TimeZoneDesc");
		nameTable.Add(33333, "ClipStart");
		nameTable.Add(33334, "ClipEnd");
		nameTable.Add(33335, "OrigStoreEid");
		nameTable.Add(33336, "AllAttendeesString");
		nameTable.Add(33338, "AutoFillLocation");
		nameTable.Add(33339, "ToAttendeesString");
		nameTable.Add(33340, "CcAttendeesString");
		nameTable.Add(33341, "ApptUnsendableRecips");
		nameTable.Add(33344, "ConfCheck");
		nameTable.Add(33345, "ConfType");
		nameTable.Add(33346, "Directory");
		nameTable.Add(33347, "OrgAlias");
		nameTable.Add(33348, "AutoStartCheck");
		nameTable.Add(33349, "AutoStartWhen");
		nameTable.Add(33350, "AllowExternCheck");
		nameTable.Add(33351, "CollaborateDoc");
		nameTable.Add(33352, "NetShowURL");
		nameTable.Add(33353, "OnlinePassword");
		nameTable.Add(33360, "ApptProposedStartWhole");
		nameTable.Add(33361, "ApptProposedEndWhole");
		nameTable.Add(33366, "ApptProposedDuration");
		nameTable.Add(33367, "ApptCounterProposal");
		nameTable.Add(33369, "ApptProposalNum");
		nameTable.Add(33370, "ApptNotAllowPropose");
		nameTable.Add(33374, "ApptTZDefStartDisplay");
		nameTable.Add(33375, "ApptTZDefEndDisplay");
		nameTable.Add(33376, "ApptTZDefRecur");
		nameTable.Add(34049, "ReminderDelta");
		nameTable.Add(34050, "ReminderTime");
		nameTable.Add(34051, "ReminderSet");
		nameTable.Add(34054, "Private");
		nameTable.Add(34062, "AgingDontAgeMe");
		nameTable.Add(34064, "SideEffects");
		nameTable.Add(34068, "SmartNoAttach");
		nameTable.Add(34070, "CommonStart");
		nameTable.Add(34071, "CommonEnd");
		nameTable.Add(34072, "TaskMode");
		nameTable.Add(34073, "TaskGlobalObjId");
		nameTable.Add(34074, "SniffState");
		nameTable.Add(34076, "ReminderOverride");
		nameTable.Add(34077, "ReminderType");
		nameTable.Add(34078, "ReminderPlaySound");
		nameTable.Add(34079, "ReminderFileParam");
		nameTable.Add(34080, "VerbStream");
		nameTable.Add(34084, "VerbResponse");
		nameTable.Add(34096, "Request");
		nameTable.Add(34100, "MileAge");
		nameTable.Add(34101, "BillingInformation");
		nameTable.Add(34102, "NonSendableTo");
		nameTable.Add(34103, "NonSendableCC");
		nameTable.Add(34104, "NonSendableBCC");
		nameTable.Add(34105, "Companies");
		nameTable.Add(34106, "Contacts");
		nameTable.Add(34115, "NonSendToTrackStatus");
		nameTable.Add(34116, "NonSendCcTrackStatus");
		nameTable.Add(34117, "NonSendBccTrackStatus");
		nameTable.Add(34130, "CurrentVersion");
		nameTable.Add(34132, "CurrentVersionName");
		nameTable.Add(34144, "ReminderNextTime");
		nameTable.Add(34176, "InetAcctName");
		nameTable.Add(34177, "InetAcctStamp");
		nameTable.Add(34178, "UseTNEF");
		nameTable.Add(34180, "ContactLinkSearchKey");
		nameTable.Add(34181, "ContactLinkEntry");
		nameTable.Add(34182, "ContactLinkName");
		nameTable.Add(34204, "SpamOriginalFolder");
		nameTable.Add(34208, "ToDoOrdinalDate");
		nameTable.Add(34209, "ToDoSubOrdinal");
		nameTable.Add(34212, "ToDoTitle");
		nameTable.Add(34225, "InfoPathFormName");
		nameTable.Add(34229, "Classified");
		nameTable.Add(34230, "Classification");
		nameTable.Add(34231, "ClassDesc");
		nameTable.Add(34232, "ClassGuid");
		nameTable.Add(34234, "ClassKeep");
		nameTable.Add(34237, "ReferenceEID");
		nameTable.Add(34239, "ValidFlagStringProof");
		nameTable.Add(34240, "FlagStringEnum");
		nameTable.Add(34560, "LogType");
		nameTable.Add(34566, "LogStart");
		nameTable.Add(34567, "LogDuration");
		nameTable.Add(34568, "LogEnd");
		nameTable.Add(34572, "LogFlags");
		nameTable.Add(34574, "LogDocPrinted");
		nameTable.Add(34575, "LogDocSaved");
		nameTable.Add(34576, "LogDocRouted");
		nameTable.Add(34577, "LogDocPosted");
		nameTable.Add(34578, "LogTypeDesc");
		nameTable.Add(35072, "PostRssChannelLink");
		nameTable.Add(35073, "PostRssItemLink");
		nameTable.Add(35074, "PostRssItemHash");
		nameTable.Add(35075, "PostRssItemGuid");
		nameTable.Add(35076, "PostRssChannel");
		nameTable.Add(35077, "PostRssItemXml");
		nameTable.Add(35078, "PostRssSubscription");
		nameTable.Add(35328, "SharingStatus");
		nameTable.Add(35329, "SharingProviderGuid");
		nameTable.Add(35330, "SharingProviderName");
		nameTable.Add(35331, "SharingProviderUrl");
		nameTable.Add(35332, "SharingRemotePath");
		nameTable.Add(35333, "SharingRemoteName");
		nameTable.Add(35334, "SharingRemoteUid");
		nameTable.Add(35335, "SharingInitiatorName");
		nameTable.Add(35336, "SharingInitiatorSmtp");
		nameTable.Add(35337, "SharingInitiatorEid");
		nameTable.Add(35338, "SharingFlags");
		nameTable.Add(35339, "SharingProviderExtension");
		nameTable.Add(35340, "SharingRemoteUser");
		nameTable.Add(35341, "SharingRemotePass");
		nameTable.Add(35342, "SharingLocalPath");
		nameTable.Add(35343, "SharingLocalName");
		nameTable.Add(35344, "SharingLocalUid");
		nameTable.Add(35347, "SharingFilter");
		nameTable.Add(35348, "SharingLocalType");
		nameTable.Add(35349, "SharingFolderEid");
		nameTable.Add(35351, "SharingCaps");
		nameTable.Add(35352, "SharingFlavor");
		nameTable.Add(35353, "SharingAnonymity");
		nameTable.Add(35354, "SharingReciprocation");
		nameTable.Add(35355, "SharingPermissions");
		nameTable.Add(35356, "SharingInstanceGuid");
		nameTable.Add(35357, "SharingRemoteType");
		nameTable.Add(35358, "SharingParticipants");
		nameTable.Add(35359, "SharingLastSync");
		nameTable.Add(35361, "SharingExtXml");
		nameTable.Add(35362, "SharingRemoteLastMod");
		nameTable.Add(35363, "SharingLocalLastMod");
		nameTable.Add(35364, "SharingConfigUrl");
		nameTable.Add(35365, "SharingStart");
		nameTable.Add(35366, "SharingStop");
		nameTable.Add(35367, "SharingResponseType");
		nameTable.Add(35368, "SharingResponseTime");
		nameTable.Add(35369, "SharingOriginalMessageEid");
		nameTable.Add(35370, "SharingSyncInterval");
		nameTable.Add(35371, "SharingDetail");
		nameTable.Add(35372, "SharingTimeToLive");
		nameTable.Add(35373, "SharingBindingEid");
		nameTable.Add(35374, "SharingIndexEid");
		nameTable.Add(35375, "SharingRemoteComment");
		nameTable.Add(35392, "SharingWorkingHoursStart");
		nameTable.Add(35393, "SharingWorkingHoursEnd");
		nameTable.Add(35394, "SharingWorkingHoursDays");
		nameTable.Add(35395, "SharingWorkingHoursTZ");
		nameTable.Add(35396, "SharingDataRangeStart");
		nameTable.Add(35397, "SharingDataRangeEnd");
		nameTable.Add(35398, "SharingRangeStart");
		nameTable.Add(35399, "SharingRangeEnd");
		nameTable.Add(35400, "SharingRemoteStoreUid");
		nameTable.Add(35401, "SharingLocalStoreUid");
		nameTable.Add(35403, "SharingRemoteByteSize");
		nameTable.Add(35404, "SharingRemoteCrc");
		nameTable.Add(35405, "SharingLocalComment");
		nameTable.Add(35406, "SharingRoamLog");
		nameTable.Add(35407, "SharingRemoteMsgCount");
		nameTable.Add(35409, "SharingBrowseUrl");
		nameTable.Add(35413, "SharingLastAutoSync");
		nameTable.Add(35414, "SharingTimeToLiveAuto");
		nameTable.Add(35419, "SharingRemoteVersion");
		nameTable.Add(35420, "SharingParentBindingEid");
		nameTable.Add(35424, "SharingSyncFlags");
		nameTable.Add(35584, "NoteColor");
		nameTable.Add(35586, "NoteWidth");
		nameTable.Add(35587, "NoteHeight");
		nameTable.Add(35588, "NoteX");
		nameTable.Add(35589, "NoteY");
		nameTable.Add(9000, "Categories");
	}
	/// <summary>
	/// Unpacks an eight-byte header using BitConverter's machine byte order; arrays shorter than
	/// eight bytes make BitConverter throw. For example a word of 0x0007 gives TypeCode 3 and
	/// isNamed 1.
	/// </summary>
	internal void ReadHeader(byte[] data)
	{
		Id2 = BitConverter.ToUInt32(data, 0);
		ushort num = BitConverter.ToUInt16(data, 4);
		TypeCode = (num >> 1);
		isNamed = (num & 1);
		Index = BitConverter.ToUInt16(data, 6);
	}
	internal void SetIdText(string text)
	{
		idText = text;
	}
	/// <summary>
	/// Both branches fold a 32-bit value with the packed type word, take the remainder modulo 31,
	/// add 4096, and place that in the upper 16 bits above a fixed low word of 258 (0x0102).
	/// Example for a numeric entry with Id2 = 100 and TypeCode = 3: 100 XOR 6 = 98, 98 % 31 = 5,
	/// 4096 + 5 = 4101 (0x1005), giving 0x10050102. In the numeric branch both operands are
	/// non-negative, so the upper word lies in 0x1000..0x101E.
	/// </summary>
	internal long ComputeKey()
	{
		if (GetIsNamed() == 0)
		{
			return Convert.ToUInt16(4096L + (((long)(ulong)Id2 ^ (TypeCode << 1)) % 31L)) << 16 | 258;
		}
		// Named branch: the folded value is ByteUtil.voj over the UTF-16 bytes of idText, and the
		// type word has its low bit set, matching the named flag; a null idText makes
		// Encoding.GetBytes throw.
		return Convert.ToUInt16(4096L + (((long)(ulong)ByteUtil.voj(Encoding.Unicode.GetBytes(idText)) ^ (TypeCode << 1 | 1)) % 31L)) << 16 | 258;
	}
	/// <summary>
	/// Same layout as ToBytes, except that for named entries bytes 0-3 hold the first four bytes of
	/// the voj hash of the UTF-16 id text instead of Id2.
	/// </summary>
	internal byte[] ToBytesWithHash()
	{
		byte[] array = new byte[8];
		byte[] src;
		if (GetIsNamed() == 0)
		{
			src = BitConverter.GetBytes(Id2);
		}
		else
		{
			src = BitConverter.GetBytes(ByteUtil.voj(Encoding.Unicode.GetBytes(idText)));
		}
		// Bytes 4-5 are skipped here and filled last by the packed type word, so the three copies
		// fill all eight bytes regardless of order.
		Buffer.BlockCopy(src, 0, array, 0, 4);
		Buffer.BlockCopy(BitConverter.GetBytes(Index), 0, array, 6, 2);
		// Re-packs TypeCode and the flag as ReadHeader split them, so reading back a numeric
		// entry's output restores TypeCode, isNamed and Index.
		Buffer.BlockCopy(BitConverter.GetBytes((ushort)(TypeCode << 1 | isNamed)), 0, array, 4, 2);
		return array;
	}
	/// <summary>
	/// Exact inverse of ReadHeader for in-range values: Id2 at 0, packed word at 4, Index at 6, all
	/// in BitConverter's machine byte order.
	/// </summary>
	internal byte[] ToBytes()
	{
		byte[] array = new byte[8];
		Buffer.BlockCopy(BitConverter.GetBytes(Id2), 0, array, 0, 4);
		Buffer.BlockCopy(BitConverter.GetBytes(Index), 0, array, 6, 2);
		Buffer.BlockCopy(BitConverter.GetBytes((ushort)(TypeCode << 1 | isNamed)), 0, array, 4, 2);
		return array;
	}
	/// <summary>
	/// Copies the source's data, tag, label and values into this entry, stores the id text and
	/// property set id, then resolves propertyName. isNamed is whatever ReadHeader last set, or 0
	/// if it never ran, so calling ReadHeader first decides which naming path is taken.
	/// </summary>
	internal void Populate(Guid setId, string text, PropertyValue source)
	{
		CopyDataFrom(source.Data());
		SetTag(source.Tag());
		LabelText = source.LabelText;
		idText = text;
		propertySetId = setId;
		// Double-checked lazy load: the volatile flag lets later calls skip the lock, and the
		// Count check inside the lock keeps a second thread that waited on the lock from calling
		// LoadNameTable again and throwing on duplicate keys.
		if (!nameTableLoaded)
		{
			lock (nameTable.SyncRoot)
			{
				if (nameTable.Count == 0)
				{
					LoadNameTable();
				}
				nameTableLoaded = true;
			}
		}
		if (isNamed == 0)
		{
			// The id text is parsed as hexadecimal, so "8005" becomes 32773 and resolves to
			// "FileUnder". Text that is not hex throws FormatException; more than eight hex digits
			// throws OverflowException, and eight digits with a high first digit parse to a
			// negative int that no table key matches.
			if (nameTable.ContainsKey(int.Parse(idText, NumberStyles.AllowHexSpecifier)))
			{
				string name = nameTable[int.Parse(idText, NumberStyles.AllowHexSpecifier)] as string;
				// A matching key with a non-string value yields an empty name rather than null.
				if (name != null)
				{
					propertyName = name;
				}
				else
				{
					propertyName = string.Empty;
				}
			}
		}
		else
		{
			// Named entries never consult the table and always get an empty name.
			propertyName = string.Empty;
		}
		// Appends each source value to this entry's own Values collection; values already present
		// are kept, so populating twice leaves duplicates. The enumerator is disposed in finally
		// when it supports IDisposable, as a foreach would do.
		IEnumerator enumerator = source.Values().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				Values().Add(current);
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
	}
	/// <summary>
	/// Only allocates the shared table; its contents are added on the first Populate call, not
	/// here.
	/// </summary>
	static NamedPropertyEntry()
	{
		nameTable = new Hashtable();
	}
}
