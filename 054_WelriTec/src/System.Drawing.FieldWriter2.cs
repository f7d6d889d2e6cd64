/// <summary>
/// Collects thirteen property values as formatted strings chosen by integer key, then writes them
/// as one group through the shared AttributeSink. Each SetProperty call stores a string and may
/// raise a change count under its bool rule. WriteFields emits the group only when that count is
/// above zero, and slots that were never set are written as null.
/// </summary>
internal class FieldWriter2 {
	private AttributeSink sink;

	/// <summary>
	/// Counts qualifying calls, not distinct keys, so setting the same key twice can count twice.
	/// </summary>
	private int changedCount;

	private string qualityValue;

	private string numberValue1;

	private string styleValue;

	private string stageValue;

	private string numberValue2;

	private string numberValue3;

	private string option1;

	private string option2;

	private string option3;

	private string option4;

	private string option5;

	private string option6;

	private string option7;

	internal FieldWriter2(AttributeSink sink) {
		this.sink = sink;
	}

	/// <summary>
	/// Counting happens before the key switch. A key with no case is still counted, and a value of
	/// the wrong type is counted before its cast throws InvalidCastException. Examples: (889, true)
	/// adds 0, (889, false) adds 1, (890, true) adds 1, and any non-bool value adds 1.
	/// </summary>
	internal void SetProperty(int key, object value) {
		if (value is bool) {
			switch (key) {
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
		} else {
			changedCount++;
		}
		switch (key) {
		case 832:
			qualityValue = EnumConverter2.aevu((Quality)value);
			break;
		case 833:
			numberValue1 = ValueFormatter.rxt((int)value);
			break;
		case 834:
			styleValue = EnumConverter2.aevu((CharacterStyle3)value);
			break;
		case 835:
			stageValue = EnumConverter2.aevu((Stage)value);
			break;
		case 836:
			numberValue2 = ValueFormatter.rxt((int)value);
			break;
		case 837:
			numberValue3 = ValueFormatter.rxu((int)value);
			break;
		// Keys 889 and 891, the pair counted when false, pass true as the second argument to rxw.
		case 889:
			option1 = ValueFormatter.rxw(value, true);
			break;
		case 890:
			option2 = ValueFormatter.rxw(value, false);
			break;
		case 891:
			option3 = ValueFormatter.rxw(value, true);
			break;
		case 892:
			option4 = ValueFormatter.rxw(value, false);
			break;
		case 893:
			option5 = ValueFormatter.rxw(value, false);
			break;
		case 894:
			option6 = ValueFormatter.rxw(value, false);
			break;
		case 895:
			option7 = ValueFormatter.rxw(value, false);
			break;
		}
	}

	internal void WriteFields() {
		// With changedCount at zero nothing is written at all. Otherwise the output is one jhn,
		// fourteen pvq calls in a fixed order, then jho.
		if (changedCount > 0) {
			int num = 15;
			sink.jhn(WelriTec.BookmarkStart.b("冰ᝲᱴȶ才搸歺瀼", num));
			sink.pvq(WelriTec.BookmarkStart.b("冰ᝲᱴȶ才搸歺瀼", num), WelriTec.BookmarkStart.b("冰ᝲᱴȶ才搸歺瀼", num));
			sink.pvq(WelriTec.BookmarkStart.b("冰ᝲᱴȶ才搸歺瀼", num), qualityValue);
			sink.pvq(WelriTec.BookmarkStart.b("冰ᝲᱴȶ才搸歺瀼", num), numberValue1);
			sink.pvq(WelriTec.BookmarkStart.b("冰ᝲᱴȶ才搸歺瀼", num), styleValue);
			sink.pvq(WelriTec.BookmarkStart.b("冰ᝲᱴȶ才搸歺瀼", num), stageValue);
			sink.pvq(WelriTec.BookmarkStart.b("冰ᝲᱴȶ才搸歺瀼", num), numberValue2);
			sink.pvq(WelriTec.BookmarkStart.b("冰ᝲᱴȶ才搸歺瀼", num), numberValue3);
			sink.pvq(WelriTec.BookmarkStart.b("冰ᝲᱴȶ才搸歺瀼", num), option1);
			sink.pvq(WelriTec.BookmarkStart.b("冰ᝲᱴȶ才搸歺瀼", num), option2);
			sink.pvq(WelriTec.BookmarkStart.b("冰ᝲᱴȶ才搸歺瀼", num), option3);
			sink.pvq(WelriTec.BookmarkStart.b("冰ᝲᱴȶ才搸歺瀼", num), option4);
			sink.pvq(WelriTec.BookmarkStart.b("冰ᝲᱴȶ才搸歺瀼", num), option5);
			sink.pvq(WelriTec.BookmarkStart.b("冰ᝲᱴȶ才搸歺瀼", num), option6);
			sink.pvq(WelriTec.BookmarkStart.b("冰ᝲᱴȶ才搸歺瀼", num), option7);
			sink.jho();
		}
	}
}
