/*
 * Builds the SASL PLAIN initial response: a NUL (empty authorization identity), the user name, a
 * NUL and the password, UTF-8 encoded and then Base64. The challenge and state arguments are not
 * used, and Reset does nothing.
 */
using System;
using System.Text;
using System.Net;

internal class SaslPlainMechanism : Authenticator {
    private System.Collections.Hashtable syncRoot = new System.Collections.Hashtable();
    internal SaslPlainMechanism() {
    }
    public SaslCredential Authenticate(string challenge, System.Net.NetworkCredential credential, object state) {
        // The Hashtable serves only as a lock object; no entries are ever stored in it.
        lock (syncRoot) {
            string user = credential.UserName;
            string domain = credential.Domain;
            if (domain != null && domain.Length > 0) {
                user = domain + "\\" + user;
            }
            string res = System.Convert.ToBase64String(Encoding.UTF8.GetBytes("\0" + user + "\0" + credential.Password));
            return new SaslCredential(res, false);
        }
    }
    public string MechanismName {
        get {
            return "PLAIN";
        }
    }
    public void Reset(object state) {
    }
}
