/*
 * Rewrites an HTML message body so that local files referenced by IMG src, BODY or TABLE
 * background and LINK href are sent inside the message as linked resources. EmbedFiles scans a
 * copy of Body with a regex and gives each distinct path a numeric content ID from a counter kept
 * on the instance. It splices "cid:N" over each reference, using a running offset. It then builds
 * an HTML alternate view from the rewritten text and adds one LinkedResource for each referenced
 * path that exists on disk. Body itself is left unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Mail;
using System.IO;
using System.Text.RegularExpressions;

namespace Mellator.Mail
{
    class ExtendedMailMessage:MailMessage
    {

        /// <summary>
        /// Kept on the instance, so content IDs keep rising across calls; the first file in a fresh
        /// message gets "1".
        /// </summary>
        int cidCnt = 0;
        public string _Content;
        /// <summary> If the message body contains references to a local file
        /// the file will be embedded and the embed location replaced.
        /// Bodya is as an alternative view.
        /// </summary>
        public void EmbedFiles()
        {
            string body = this.Body, extra = "";
            int pad = 0;

            // Keyed by the decoded path, so a file referenced several times gets one content ID
            // and one linked resource.
            Dictionary<string,Cid> cids = new Dictionary<string, Cid>();

            Regex r= new Regex(@"\<![ \r\n\t]*(--(?:[^\-]|(\r)|(\n)|(-[^\-]))*--[ \r\n\t]*)\>");
            r.Replace(body, "<!-- comment removed -->");

            r = new Regex(@"(?i:(<\s*IMG[^>]*SRC\s*=\s*)|(<\s*BODY[^>]*BACKGROUND\s*=\s*)|(<\s*TABLE[^>]*BACKGROUND\s*=\s*)|(<\s*LINK[^>]*HREF\s*=\s*))(?<file>(([\""])([^""]*)[\""])|((['])([^']*)['])|([^\s>]+))([^>]*>)");

            foreach (Match m in r.Matches(body))
            {
                string s = m.Groups["file"].Value;
                // Quotes are dropped so the key is the bare path: "img/a.png" becomes img/a.png,
                // and percent escapes are decoded next, so my%20pic.png becomes my pic.png.
                s = s.Replace("\"", "");
                if (s.StartsWith("'") && s.EndsWith("'") && s.Length >= 2)
                    s = s.Substring(1, s.Length - 2);
                s=Uri.UnescapeDataString(s);
                if (s.StartsWith("cid:") || s.Substring(2).Contains(":")) continue;
                Cid c;
                if (!cids.ContainsKey(s))
                {
                    c.CidValue = (++cidCnt).ToString();
                    c.FileName = s;
                    c.Embedded = false;
                    cids.Add(s, c);

                }
                else
                    c = cids[s];
                Group R = m.Groups["file"];
                // R.Index is an offset into the unmodified body, so pad adds the net growth of the
                // earlier splices to it.
                body = body.Substring(0, R.Index + pad) + @"""cid:" + c.CidValue + @"""" + body.Substring(R.Index + pad + R.Length);
                
                // Each splice is the content ID plus six characters (two quotes and cid:).
                // Replacing "img/a.png" (11 characters) with "cid:1" (7) changes pad by -4.
                pad = pad - R.Length + (c.CidValue.Length) + 6;

            }

            AlternateView mbody = AlternateView.CreateAlternateViewFromString(body, null, "text/html");

            foreach (Cid c in cids.Values)
            {
                // A path that is not on disk gets no resource, but its reference was already
                // rewritten to the cid form above.
                if (File.Exists(c.FileName))
                {
                    LinkedResource _img = new LinkedResource(c.FileName); ;
                    _img.ContentId = c.CidValue;
                    // ContentTypeUtility picks the media type from the file extension.
                    _img.ContentType.MediaType = ContentTypeUtility.ExtensionToContentType(Path.GetExtension(c.FileName));
                    mbody.LinkedResources.Add(_img);
                }
            }
            this.AlternateViews.Add(mbody);

        }


        public struct Cid{
            public string CidValue;
            public string FileName;
            public bool Embedded;

        }



    }
}
