/*
 * Runs a two-step LOGIN exchange for each context object, guarded by a lock on the shared
 * Hashtable. The first call stores the credential and returns the base64 ASCII user name with the
 * flag false. The next call for that context removes the entry and returns the base64 password
 * with the flag true.
 */
using System;
using System.Collections;
using System.Net;
using System.Text;

internal partial class LoginAuthenticator2 : Authenticator
{
    private Hashtable fTable = new Hashtable();

    public SettingEntry AuthenticateStep(string challenge, NetworkCredential credential, object context)
    {
        lock (this.fTable)
        {
            // A stored credential means the user name was already sent for this context, so this
            // call answers the password step.
            NetworkCredential stored = this.fTable[context] as NetworkCredential;
            if (stored != null)
            {
                this.fTable.Remove(context);
                return new SettingEntry(Convert.ToBase64String(Encoding.ASCII.GetBytes(stored.Password)), true);
            }
            if (credential == null)
            {
                return null;
            }
            this.fTable[context] = credential;
            string s = credential.UserName;
            string str2 = credential.Domain;
            if (str2 != null && str2.Length > 0)
            {
                // For example, domain "CORP" and user "ann" encode "CORP\ann".
                s = str2 + @"\" + s;
            }
            return new SettingEntry(Convert.ToBase64String(Encoding.ASCII.GetBytes(s)), false);
        }
    }

    public void End(object context)
    {
    }

    public string Method
    {
        get
        {
            return "LOGIN";
        }
    }
}
