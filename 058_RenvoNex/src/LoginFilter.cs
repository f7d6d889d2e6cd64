/*
 * Answers an authentication exchange in two calls keyed by the caller's state object. The first
 * call stores the credential and returns its user name flagged false. The next call with the same
 * state removes the stored credential and returns its password flagged true.
 */
using System.Collections;
using System.Net;
using System.Runtime.CompilerServices;

internal partial class LoginFilter : Authenticator
{
    private Hashtable credentials = new Hashtable();

    internal LoginFilter()
    {
    }

    public SettingEntry Authenticate(string challenge, NetworkCredential credential, object state)
    {
        // The lock keeps concurrent sessions from interleaving their stores and removals on the
        // shared table.
        lock (credentials)
        {
            NetworkCredential stored = credentials[state] as NetworkCredential;
            if (stored != null)
            {
                credentials.Remove(state);
                return new SettingEntry(stored.Password, true);
            }
            if (credential != null)
            {
                credentials[state] = credential;
                return new SettingEntry(credential.UserName, false);
            }
            return null;
        }
    }

    [SpecialName]
    public string GetMechanism()
    {
        return "ClearText";
    }

    public void Reset(object state)
    {
    }
}
