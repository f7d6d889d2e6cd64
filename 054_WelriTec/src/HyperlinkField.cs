/*
 * Stores host, account, database and password strings and turns them into a connection text.
 * ToString writes a fixed prefix, then one formatted segment for each field that
 * StringHelper.HasValue accepts. Key combines only host and account. Validate sorts a given name
 * into None, Primary or Secondary.
 */
using System.Text;

internal class HyperlinkField : ConnectionInfoBase {
    /// <summary>
    /// Each field starts as string.Empty, so ToString and Key have a value to read before any
    /// setter runs.
    /// </summary>
    private string host = string.Empty;

    private string account = string.Empty;

    private string database = string.Empty;

    private string password = string.Empty;

    internal HyperlinkField() {
    }

    internal HyperlinkField(string host, string account, string password, string database) {
        Host(host);
        Account(account);
        Password(password);
        Database(database);
    }

    public override string ToString() {
        int key = 12;

        StringBuilder builder = new StringBuilder();

        builder.Append(WelriTec.BookmarkStart.b("", key));

        // Empty fields are left out entirely. The host goes through ReplaceAndFormat, while the
        // other three fields use ApplyTemplate.
        if (StringHelper.HasValue(Host())) {
            builder.AppendFormat(WelriTec.BookmarkStart.b("", key), TextFormatHelper.ReplaceAndFormat(Host()));
        }

        if (StringHelper.HasValue(Account())) {
            builder.AppendFormat(WelriTec.BookmarkStart.b("", key), TextFormatHelper.ApplyTemplate(Account()));
        }

        if (StringHelper.HasValue(Database())) {
            builder.AppendFormat(WelriTec.BookmarkStart.b("", key), TextFormatHelper.ApplyTemplate(Database()));
        }

        if (StringHelper.HasValue(Password())) {
            builder.AppendFormat(WelriTec.BookmarkStart.b("", key), TextFormatHelper.ApplyTemplate(Password()));
        }

        return builder.ToString();
    }

    /// <summary>
    /// A null name gives None without any comparison. Otherwise the name is tested against five
    /// strings in order: the first two give Primary, the next three give Secondary, and no match
    /// gives None.
    /// </summary>
    ValidationResult ConnectionInfoBase.Validate(string name) {
        int key = 16;

        if (name == null) {
            return ValidationResult.None;
        }

        if (name == WelriTec.BookmarkStart.b("", key)) {
            return ValidationResult.Primary;
        }

        if (name == WelriTec.BookmarkStart.b("", key)) {
            return ValidationResult.Primary;
        }

        if (name == WelriTec.BookmarkStart.b("", key)) {
            return ValidationResult.Secondary;
        }

        if (name == WelriTec.BookmarkStart.b("", key)) {
            return ValidationResult.Secondary;
        }

        if (name == WelriTec.BookmarkStart.b("", key)) {
            return ValidationResult.Secondary;
        }

        return ValidationResult.None;
    }

    internal string Host() {
        return host;
    }

    internal void Host(string value) {
        int key = 11;
        // The value passes through StringHelper.CheckNotNull before it is stored.
        StringHelper.CheckNotNull(value, WelriTec.BookmarkStart.b("", key));
        host = value;
    }

    internal string Account() {
        return account;
    }

    internal void Account(string value) {
        int key = 7;
        StringHelper.CheckNotNull(value, WelriTec.BookmarkStart.b("", key));
        account = value;
    }

    internal string Database() {
        return database;
    }

    internal void Password(string value) {
        int key = 14;
        StringHelper.CheckNotNull(value, WelriTec.BookmarkStart.b("", key));
        database = value;
    }

    internal string Password() {
        return password;
    }

    internal void Database(string value) {
        int key = 11;
        StringHelper.CheckNotNull(value, WelriTec.BookmarkStart.b("", key));
        password = value;
    }

    internal string Key() {
        // Database and password play no part in this key, so two instances with the same host and
        // account give the same result.
        return KeyBuilder.Build(Host(), Account());
    }
}
