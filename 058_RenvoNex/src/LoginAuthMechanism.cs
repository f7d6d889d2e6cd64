/*
 * Runs a two-round LOGIN exchange keyed by a session cookie. The first call for a cookie stores
 * the credential and returns the Base64 ASCII user name. The next call for that cookie removes the
 * stored credential and returns the Base64 password, marked as the final step.
 */
using System;
using System.Collections;
using System.Net;
using System.Text;

/// <summary>
/// The LOGIN authentication mechanism: sends the user name first, then the password.
/// </summary>
internal class LoginAuthMechanism : AuthMechanism4
{
    private Hashtable sessions = new Hashtable();

    internal LoginAuthMechanism()
    {
    }

    public EncodedCredential Authenticate(string challenge, NetworkCredential credential, object sessionCookie)
    {
        // The lock keeps the lookup, removal and store for one cookie from interleaving across
        // threads; Hashtable throws ArgumentNullException for a null cookie.
        lock (sessions)
        {
            NetworkCredential cached = sessions[sessionCookie] as NetworkCredential;
            if (cached != null)
            {
                sessions.Remove(sessionCookie);
                return new EncodedCredential(Convert.ToBase64String(Encoding.ASCII.GetBytes(cached.Password)), true);
            }

            if (credential == null)
            {
                return null;
            }

            sessions[sessionCookie] = credential;
            string userName = credential.UserName;
            string domain = credential.Domain;
            if (domain != null && domain.Length > 0)
            {
                // Domain "CORP" with user "ann" gives "CORP\ann" before encoding; a null or empty
                // domain leaves the bare user name.
                userName = domain + "\\" + userName;
            }
            return new EncodedCredential(Convert.ToBase64String(Encoding.ASCII.GetBytes(userName)), false);
        }
    }

    public string AuthenticationType
    {
        get { return "login"; }
    }

    public void CloseContext(object sessionCookie)
    {
    }
}
