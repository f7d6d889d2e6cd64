/// <summary>
/// Holds a start and end position, checked when built so that start is not negative and not past
/// end. ValidatePosition checks both ends against an upper bound. Shift moves the range, Prefix and
/// Suffix build new ranges through the same checking constructor, and Extract cuts the matching
/// substring from a string.
/// </summary>
internal class TextRange2 {
    public int GetStart() {
        return start;
    }

    public int GetEnd() {
        return end;
    }

    public int GetLength() {
        // Counts both endpoints, so start 2 and end 5 give 4.
        return GetEnd() - GetStart() + 1;
    }

    private TextRange2() {
    }

    public TextRange2(int startPosition, int endPosition) {
        int key = 19;
        if (startPosition < 0) {
            throw new System.ArgumentException(WelriTec.BookmarkStart.b(@"ᜁℿ♽┿⍁⍃ↅ⚇⥉❋⇍⍏┑↓⚕ⱗぉか㭍䵏㽑啓㩕䱗䵙ㅛ㹝㱟㍡嵣㥥埧㍩噫呭唯圱㽳噵呷効編噽改住規厽唿㍁呃━┅♇⭉❋□□□□☕☗❙せ㭝䵟㽡啣㩥䱧䵩ㅫ㹭㱯㍱嵳㥵執㍹噻唽无㽿噁典剅厇哉呋噍典厏唑嬓塕ᝢ", key));
        }
        if (startPosition > endPosition) {
            throw new System.ArgumentException(WelriTec.BookmarkStart.b(@"ᜁℿ♽┿⍁⍃ↅ⚇⥉❋⇍⍏┑↓⚕ⱗぉか㭍䵏㽑啓㩕䱗䵙ㅛ㹝㱟㍡嵣㥥埧㍩噫呭唯圱㽳噵呷効編噽改住規厽唿㍁呃━┅♇⭉❋□□□□☕☗❙せ㭝䵟㽡啣㩥䱧䵩ㅫ㹭㱯㍱嵳㥵執㍹噻唽无㽿噁典剅厇哉呋噍典厏唑嬓塕ᝢ", key));
        }
        end = endPosition;
        start = startPosition;
    }

    /// <summary>
    /// Throws when either end lies outside 0 to position or end precedes start; position itself is
    /// accepted.
    /// </summary>
    public void ValidatePosition(int position) {
        int key = 13;
        if (start < 0 || start > position) {
            throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b(@"ᜁ♫┭⍯⍱じ㹳啵噷効呻厽呿түጁ₃ⵅ㽉啋ㅍ䱏䵑ㅓ㩕みぷ㬡䵣㭥啧唽唿₁ⵃけぉみ㬍䵏㭑啓㩕䱗み", key));
        }
        if (end < start || end > position) {
            throw new System.ArgumentOutOfRangeException(WelriTec.BookmarkStart.b(@"ᜁ♫┭⍯⍱じ㹳啵噷効呻厽呿түጁ₃ⵅ㽉啋ㅍ䱏䵑ㅓ㩕みぷ㬡䵣㭥啧唽唿₁ⵃけぉみ㬍䵏㭑啓㩕䱗み", key));
        }
    }

    /// <summary>
    /// Adds only the offset's start to both ends, so the length stays the same.
    /// </summary>
    public void Shift(TextRange2 offset) {
        start += offset.GetStart();
        end += offset.GetStart();
    }

    /// <summary>
    /// Goes through the constructor, so a negative length throws ArgumentException.
    /// </summary>
    public TextRange2 Prefix(int length) {
        return new TextRange2(start, start + length);
    }

    public TextRange2 Suffix(int offset) {
        return new TextRange2(start + offset, end);
    }

    public string Extract(string text) {
        // A range of 2 to 5 returns the characters at 2, 3 and 4.
        return text.Substring(start, end - start);
    }

    private int start;
    private int end;
}
