/*
 * Runs a two-step SASL LOGIN exchange for each conversation, keyed by the info object. The first
 * call stores the credential and answers with the Base64 of the ASCII user name, flagged false.
 * The next call for the same info removes the stored credential and answers with the Base64
 * password, flagged true.
 */
using System;
using System.Net;
using System.Text;
using System.Collections;

internal class LoginAuthenticator2 : AuthenticatorBase
{
    readonly Hashtable ht = new Hashtable();

    internal LoginAuthenticator2()
    {
    }

    public SaslCredential GetNameAndPassword(string challenge, NetworkCredential credential, object info)
    {
        // The lock keeps the lookup, removal and store for one info object together when several
        // threads share this authenticator.
        lock (ht)
        {
            NetworkCredential nc = ht[info] as NetworkCredential;
            if (nc != null)
            {
                ht.Remove(info);
                return new SaslCredential(Convert.ToBase64String(Encoding.ASCII.GetBytes(nc.Password)), true);
            }

            if (credential == null)
                return null;

            ht[info] = credential;
            string userName = credential.UserName;
            string domain = credential.Domain;
            if ((domain != null) && (domain.Length > 0))
                userName = domain + "\\" + userName;
            return new SaslCredential(Convert.ToBase64String(Encoding.ASCII.GetBytes(userName)), false);
        }
    }

    public string MechanismClassName
    {
        get { return "LOGIN"; }
    }

    public void DiscardCycledInfo(object info)
    {
    }
}
