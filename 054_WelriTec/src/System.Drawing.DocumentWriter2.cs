/// <summary>
/// Writes output through its AttributeSink base over a stream, with overrides for borders, tab
/// stops, revisions, values, flags and elements. The revision, string and flag overrides send their
/// id, author and date through WriteFieldResult. That method writes either a short inline form or a
/// fuller one, and the caller may add further calls after it. Every method writes at once in call
/// order and the class declares no fields, so the output order is exactly the caller's call order.
/// </summary>
internal class DocumentWriter2 : AttributeSink {
	/// <summary>
	/// The encoding is fixed to a UTF8Encoding built with false, whose GetPreamble is empty, so it
	/// supplies no byte-order mark. The stream and leaveOpen are passed to the base unchanged.
	/// </summary>
	internal DocumentWriter2(System.IO.Stream stream, bool leaveOpen)
		: base(stream, new System.Text.UTF8Encoding(false), leaveOpen, true) {
	}

	/// <summary>
	/// Four calls are made in a fixed order: three on the object jhj() returns, then jhn.
	/// Reordering them changes the written sequence.
	/// </summary>
	internal void WriteSectionBreak() {
		jhj().aeyt(true);
		jhj().aeyr("cs", "ss");
		jhj().aeyt("cs", "cd");
		jhn("w");
	}

	/// <summary>
	/// LineWidth is scaled two ways: times 8, truncated toward zero, and times 20, rounded by
	/// Math.Round to the nearest value with ties going to even. Example: LineWidth 1.3 gives 10
	/// (10.4 truncated) and 26.
	/// </summary>
	protected override void WriteBorder(string name, WelriTec.Formatting.Border border, bool omitWidth) {
		if (!omitWidth) {
			int num = 12;
			pvl(name, WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), BorderTypeConverter.zoa(border.BorderType), WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), (object)(int)(border.LineWidth * 8f), WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), (object)(int)System.Math.Round(border.LineWidth * 20f), WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), (object)border.Space, WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), border.Color, WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), pvl(border.Shadow), WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), pvl(border.Frame));
		} else {
			// With omitWidth set, the rounded times-20 value and its separator are dropped and the
			// remaining items move forward one place.
			int num2 = 12;
			pvl(name, WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num2), BorderTypeConverter.zoa(border.BorderType), WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num2), (object)(int)(border.LineWidth * 8f), WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num2), (object)border.Space, WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num2), border.Color, WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num2), pvl(border.Shadow), WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num2), pvl(border.Frame));
		}
	}

	internal override void WriteTabInfo(TabInfo tab) {
		// A null tab writes nothing, so callers may pass an absent tab without checking.
		if (tab != null) {
			int num = 1;
			pvl(WelriTec.BookmarkStart.b("唽Ố", num), WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), DirectionConverter.jpy(tab.adle(), false), WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), (object)tab.adld(), WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), (object)tab.adla());
		}
	}

	internal override void WriteRevision(FormatRevision2 revision, string text, int id) {
		int num = 7;
		// The id is written as text in the non-inline form, and a jhn call follows.
		WriteFieldResult(id.ToString(), revision.nun(), revision.nup(), WelriTec.BookmarkStart.b("刽䙿㝁", num), false);
		jhn(WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num));
	}

	internal override void WriteIntValue(Revision revision, int value) {
		pvl(revision, value.ToString(), false);
	}

	/// <summary>
	/// Inline values take the short WriteFieldResult form and return early. Otherwise the full form
	/// is written, followed by a jhn call. revision.xaz() compared with zero picks the kind string
	/// on both paths.
	/// </summary>
	internal override void WriteStringValue(Revision revision, string value, bool inline) {
		int num = 16;
		if (inline) {
			WriteFieldResult(value, revision.nun(), revision.nup(), ((int)revision.xaz() == 0) ? WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num) : WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), inline);
			return;
		}
		string text = ((int)revision.xaz() == 0) ? WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num) : WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num);
		WriteFieldResult(value, revision.nun(), revision.nup(), text, false);
		jhn(WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num));
	}

	internal override void WriteNullValue() {
		// Passes Lighting.aeyu, the same value that WriteEnumValue compares against.
		pvl(Lighting.aeyu, false);
	}

	/// <summary>
	/// Inline writes one formatted string whose argument depends on whether lighting equals
	/// Lighting.aeyu. Non-inline ignores lighting and writes two fixed strings.
	/// </summary>
	internal override void WriteEnumValue(Lighting lighting, bool inline) {
		int num = 11;
		if (inline) {
			jhp(string.Format(WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), (lighting == Lighting.aeyu) ? WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num) : WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num)));
		} else {
			jhp(WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num));
			jhp(WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num));
		}
	}

	internal override void WriteFlagValue(FlagSource source, int id) {
		int num = 4;
		// source.nuz() picks the kind. The jhs call happens only when source.nuy() is true, and
		// the final jhp always runs.
		string text = source.nuz() ? WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num) : WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num);
		WriteFieldResult(id.ToString(), source.nun(), source.nup(), text, false);
		if (source.nuy()) {
			jhs(WelriTec.BookmarkStart.b("帽䙿᝝㱁噃剅Ԇᕈᑊ付䡌ᩎ㹐唒", num), ByteReader2.dhs(source));
		}
		jhp(WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num));
	}

	internal override void WriteIntElement(Revision revision, int value) {
		// Matches WriteIntValue except that it goes through pvk rather than pvl.
		pvk(revision, value.ToString(), false);
	}

	/// <summary>
	/// Unlike WriteStringValue, both paths end with a jhp call, and only the inline path passes
	/// true to get the short form.
	/// </summary>
	internal override void WriteStringElement(Revision revision, string value, bool inline) {
		int num = 11;
		if (inline) {
			WriteFieldResult(value, revision.nun(), revision.nup(), ((int)revision.xaz() == 0) ? WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num) : WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), true);
			jhp(string.Format(WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), ((int)revision.xaz() == 0) ? WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num) : WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num)));
		} else {
			string text = ((int)revision.xaz() == 0) ? WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num) : WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num);
			WriteFieldResult(value, revision.nun(), revision.nup(), text, false);
			jhp(WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num));
		}
	}

	/// <summary>
	/// The inline form writes a formatted start carrying kind, then id and author, and ignores
	/// date. The full form writes a fixed start followed by id, author, the date converted by
	/// ValueConverter.adek, and kind. No trailing call is made here.
	/// </summary>
	internal void WriteFieldResult(string id, string author, System.DateTime date, string kind, bool inline) {
		int num = 7;
		if (inline) {
			jhn(string.Format(WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), kind));
			pvq(WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), id);
			pvq(WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), author);
		} else {
			jhn(WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num));
			pvq(WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), id);
			pvq(WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), author);
			pvq(WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), ValueConverter.adek(date));
			pvq(WelriTec.BookmarkStart.b("需濮氱䝰Ӳ噴䝶Ḹ勺䑼甾ᑀ᙮", num), kind);
		}
	}
}
