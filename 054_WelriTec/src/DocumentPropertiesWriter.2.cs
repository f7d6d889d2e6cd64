/// <summary>
/// Collects thirteen property values keyed by numeric id, turning each into a string as SetProperty
/// receives it, and counts how many calls carried a value that counts as a change. FlushProperties
/// then writes one element through the supplied DocumentWriter3 with all the stored strings as
/// attributes, or writes nothing if no call was counted. SetProperty calls have to come before
/// FlushProperties. Nothing here resets the count or the stored strings.
/// </summary>
class DocumentPropertiesWriter {
	private DocumentWriter3 writer;

	/// <summary>
	/// The number of SetProperty calls whose value counted as a change. FlushProperties writes only
	/// when this is above zero.
	/// </summary>
	private int changedCount;

	private string characterStyleValue;

	private string firstNumberValue;

	private string paragraphStyleValue;

	private string tableStyleValue;

	private string secondNumberValue;

	private string measureValue;

	private string firstFlagValue;

	private string firstTextValue;

	private string secondFlagValue;

	private string secondTextValue;

	private string thirdTextValue;

	private string fourthTextValue;

	private string fifthTextValue;

	internal DocumentPropertiesWriter(DocumentWriter3 writer) {
		this.writer = writer;
	}

	/// <summary>
	/// Any value that is not a bool counts as a change, null included. For bool values, ids 889 and
	/// 891 count false as the change and every other id counts true. So SetProperty(889, true) adds
	/// nothing, while SetProperty(890, true) adds one. An id outside 832 to 837 and 889 to 895 can
	/// still raise the count but stores no string.
	/// </summary>
	internal void SetProperty(int propertyId, object value) {
		if (!(value is bool)) {
			changedCount++;
		} else {
			switch (propertyId) {
			case 889:
			case 891:
				if (!(bool)value) {
					changedCount++;
				}
				break;
			default:
				if ((bool)value) {
					changedCount++;
				}
				break;
			}
		}
		// The casts unbox value directly. For ids 833, 836 and 837, value must be a boxed int, and
		// null or any other type throws before anything is stored. By that point the count has
		// already been raised.
		switch (propertyId) {
		case 832:
			characterStyleValue = EnumFormatter.ToName((FontStyle2)value);
			break;
		case 833:
			firstNumberValue = StringEncoder.FormatNumber((int)value);
			break;
		case 834:
			paragraphStyleValue = EnumFormatter.ToName((ParagraphStyle2)value);
			break;
		case 835:
			tableStyleValue = EnumFormatter.ToName((TableStyle2)value);
			break;
		case 836:
			secondNumberValue = StringEncoder.FormatNumber((int)value);
			break;
		case 837:
			measureValue = StringEncoder.FormatMeasure((int)value);
			break;
		case 889:
			firstFlagValue = StringEncoder.FormatValue(value, true);
			break;
		case 890:
			firstTextValue = StringEncoder.FormatValue(value, false);
			break;
		case 891:
			secondFlagValue = StringEncoder.FormatValue(value, true);
			break;
		case 892:
			secondTextValue = StringEncoder.FormatValue(value, false);
			break;
		case 893:
			thirdTextValue = StringEncoder.FormatValue(value, false);
			break;
		case 894:
			fourthTextValue = StringEncoder.FormatValue(value, false);
			break;
		case 895:
			fifthTextValue = StringEncoder.FormatValue(value, false);
			break;
		}
	}

	internal void FlushProperties() {
		int num = 11;
		if (changedCount <= 0) {
			return;
		}
		// The attributes follow the field order: after the first attribute come the thirteen
		// stored values. A field whose id was never set is passed as null.
		writer.WriteStartElement(WelriTec.BookmarkStart.b("", num));
		writer.WriteAttribute(WelriTec.BookmarkStart.b("", num), WelriTec.BookmarkStart.b("", num));
		writer.WriteAttribute(WelriTec.BookmarkStart.b("", num), characterStyleValue);
		writer.WriteAttribute(WelriTec.BookmarkStart.b("", num), firstNumberValue);
		writer.WriteAttribute(WelriTec.BookmarkStart.b("", num), paragraphStyleValue);
		writer.WriteAttribute(WelriTec.BookmarkStart.b("", num), tableStyleValue);
		writer.WriteAttribute(WelriTec.BookmarkStart.b("", num), secondNumberValue);
		writer.WriteAttribute(WelriTec.BookmarkStart.b("", num), measureValue);
		writer.WriteAttribute(WelriTec.BookmarkStart.b("", num), firstFlagValue);
		writer.WriteAttribute(WelriTec.BookmarkStart.b("", num), firstTextValue);
		writer.WriteAttribute(WelriTec.BookmarkStart.b("", num), secondFlagValue);
		writer.WriteAttribute(WelriTec.BookmarkStart.b("", num), secondTextValue);
		writer.WriteAttribute(WelriTec.BookmarkStart.b("", num), thirdTextValue);
		writer.WriteAttribute(WelriTec.BookmarkStart.b("", num), fourthTextValue);
		writer.WriteAttribute(WelriTec.BookmarkStart.b("", num), fifthTextValue);
		writer.WriteEndElement();
	}
}
