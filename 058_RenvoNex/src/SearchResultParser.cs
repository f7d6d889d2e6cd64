/*
 * Runs an IMAP SEARCH. ExecuteSearch writes a line of the form "tag SEARCH criteria" into the
 * session's send buffer, collects the responses through the fetch handler, and parses them into
 * message numbers. Untagged lines supply numbers, and a tagged NO or BAD raises ImapException.
 */
using RenvoNex.Implementation.Imap;
using System;
using System.Collections.Generic;

internal class SearchResultParser {
	internal SearchResultParser() {
	}

	private List<int> ParseSearchResults(ImapResponseLine[] responses, string tag, string criteria) {
		List<int> result = new List<int>();
		for (int i = 0; i < responses.Length; i++) {
			switch (responses[i].TagType()) {
				case CommandTagType.StarTag:
					ImapTokenReader reader = responses[i].BuildLine();
					// These two calls skip the first two tokens, so a reply of "* SEARCH 2 84"
					// yields 2 and 84.
					reader.MoveNext();
					reader.MoveNext();
					while (reader.MoveNext()) {
						int number;
						// Tokens that are not integers are skipped rather than treated as errors.
						if (int.TryParse(reader.__n6b86b273ff34fce19d6b804e(), out number)) {
							result.Add(number);
						}
					}
					break;
				case CommandTagType.IdentifierTag:
					// A tagged OK lets the loop finish and return the numbers collected so far.
					if (responses[i].Status() == ImapStatusCode.No || responses[i].Status() == ImapStatusCode.Bad) {
						throw new ImapException(responses[i].Status(), responses[i].Message());
					}
					break;
			}
		}
		return result;
	}

	private string SendSearchCommand(ImapSession2 session, string criteria) {
		// The tag comes from the session's command queue and is returned so that the responses can
		// be matched to it.
		string text = session.GetCommandQueue().pfb();
		session.SendBuffer.sag(text);
		// Byte 32 is the ASCII space between the tag, the keyword and the criteria.
		session.SendBuffer.sag((byte)32);
		session.SendBuffer.sag(ImapKeywords.SearchKeyword);
		session.SendBuffer.sag((byte)32);
		session.SendBuffer.sag(criteria);
		session.SendBuffer.sag(ImapKeywords.CrlfBytes);
		return text;
	}

	internal List<int> ExecuteSearch(ImapSession2 A_0, string A_1, int A_2) {
		// The criteria are trimmed before being sent.
		string text = this.SendSearchCommand(A_0, A_1.Trim());
		return this.ParseSearchResults(ImapKeywords.FetchHandler.byv(A_0, text, A_2), text, A_1);
	}
}
