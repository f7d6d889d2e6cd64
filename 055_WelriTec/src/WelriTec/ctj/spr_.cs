/*
 * Serializes an in-memory Document into a compressed package and writes it to a file path or a
 * stream, encrypting the output when the document is marked encrypted. The public-facing overloads
 * open the target, choose strict or transitional namespaces from the document's conformance type,
 * and call the private ᜀ(Document). That method stores the document in nzy and writes each part
 * into the package nzx in a fixed order. Several part collections are created lazily by getter
 * methods and cleared and dropped by Dispose. The constructor must have run before any write,
 * because each write path uses nzx.
 */
using System;
using System.Collections.Generic;
using System.IO;
using io = System.IO;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;

namespace WelriTec.ctj
{
    internal partial class sprᬶ : IDisposable
    {
        /// <summary>
        /// Each of these three is a one-character string: a backslash, a double quote and a NUL
        /// character.
        /// </summary>
        internal readonly string nzt = '\\'.ToString();
        internal readonly string nzu = '"'.ToString();
        internal readonly string nzv = '\0'.ToString();
        private int oac = 2;
        private int oad = 1;
        private int oaf = 1024;
        private int oag = 307;
        private List<int> oav = new List<int>();
        private List<int> oaw = new List<int>();
        private Dictionary<string, int> obd = new Dictionary<string, int>();
        private List<int> obe = new List<int>();
        private List<int> obf = new List<int>();
        private int obz = 2;
        private string ocp = string.Empty;
        private Random odm = new Random();

        /// <summary>
        /// Returns the footnote map keyed by int, creating it on first call so callers never get
        /// null; Dispose sets obv to null, so a later call starts an empty map.
        /// </summary>
        private Dictionary<int, Footnote> oea()
        {
            if (obv == null)
                obv = new Dictionary<int, Footnote>();
            return obv;
        }

        /// <summary>
        /// Lazily creates the two-level map from string key to string key to sprḺ, so callers can
        /// add entries without checking for null first.
        /// </summary>
        internal Dictionary<string, Dictionary<string, sprḺ>> ᝠ()
        {
            if (obc == null)
                obc = new Dictionary<string, Dictionary<string, sprḺ>>();
            return obc;
        }

        /// <summary>
        /// Creates the obi field stack on first use; it is emptied and dropped in Dispose.
        /// </summary>
        private Stack<Field> oeb()
        {
            if (obi == null)
                obi = new Stack<Field>();
            return obi;
        }

        /// <summary>
        /// Creates the ocy field stack on first use; oed reads the same stack without creating it.
        /// </summary>
        private Stack<Field> oec()
        {
            if (ocy == null)
                ocy = new Stack<Field>();
            return ocy;
        }

        /// <summary>
        /// Returns the field on top of ocy without removing it, or null when the stack was never
        /// created or is empty, so peeking never allocates the stack.
        /// </summary>
        private Field oed()
        {
            if (ocy != null && ocy.Count > 0)
                return ocy.Peek();
            return null;
        }

        /// <summary>
        /// Creates the package object that every write method saves through and sets it to normal
        /// compression.
        /// </summary>
        public sprᬶ()
        {
            this.nzx = new aje();
            this.nzx.ᜀ(Spire.Compression.CompressionLevel.Normal);
        }

        /// <summary>
        /// Dispose of all the resrouces
        /// </summary>
        public void Dispose()
        {
            // Calls ᜂ on the package before disposing it, then sets the field to null so a second
            // Dispose call skips this block.
            if (nzx != null)
            {
                nzx.ᜂ();
                nzx.Dispose();
                nzx = null;
            }
            // Each collection is cleared and then set to null; the null checks make repeated calls
            // harmless, and the lazy getters above rebuild their collections if used again.
            if (oam != null)
            {
                oam.Clear();
                oam = null;
            }
            if (oan != null)
            {
                oan.Clear();
                oan = null;
            }
            if (oay != null)
            {
                oay.Clear();
                oay = null;
            }
            if (oaz != null)
            {
                oaz.Clear();
                oaz = null;
            }
            if (oba != null)
            {
                oba.Clear();
                oba = null;
            }
            if (obb != null)
            {
                obb.Clear();
                obb = null;
            }
            if (obd != null)
            {
                obd.Clear();
                obd = null;
            }
            if (oav != null)
            {
                oav.Clear();
                oav = null;
            }
            if (oaw != null)
            {
                oaw.Clear();
                oaw = null;
            }
            if (obe != null)
            {
                obe.Clear();
                obe = null;
            }
            if (obf != null)
            {
                obf.Clear();
                obf = null;
            }
            if (obc != null)
            {
                obc.Clear();
                obc = null;
            }
            if (obg != null)
            {
                obg.Clear();
                obg = null;
            }
            if (obh != null)
            {
                obh.Clear();
                obh = null;
            }
            if (obi != null)
            {
                obi.Clear();
                obi = null;
            }
            if (obk != null)
            {
                obk.Clear();
                obk = null;
            }
            if (obl != null)
            {
                obl.Clear();
                obl = null;
            }
            if (obm != null)
            {
                obm.Clear();
                obm = null;
            }
            if (obn != null)
            {
                obn.Clear();
                obn = null;
            }
            if (obo != null)
            {
                obo.Clear();
                obo = null;
            }
            if (obs != null)
            {
                obs.Clear();
                obs = null;
            }
            if (obt != null)
            {
                obt.Clear();
                obt = null;
            }
            if (obu != null)
            {
                obu.Clear();
                obu = null;
            }
            if (obv != null)
            {
                obv.Clear();
                obv = null;
            }
            if (ocb != null)
            {
                ocb.Clear();
                ocb = null;
            }
            if (occ != null)
            {
                occ.Clear();
                occ = null;
            }
            if (ocd != null)
            {
                ocd.Clear();
                ocd = null;
            }
            if (oce != null)
            {
                oce.Clear();
                oce = null;
            }
            if (ocf != null)
            {
                ocf.Clear();
                ocf = null;
            }
            if (ocg != null)
            {
                ocg.Clear();
                ocg = null;
            }
            if (och != null)
            {
                och.Clear();
                och = null;
            }
            if (oci != null)
            {
                oci.Clear();
                oci = null;
            }
            if (ock != null)
            {
                ock.Clear();
                ock = null;
            }
            if (ocl != null)
            {
                ocl.Clear();
                ocl = null;
            }
            if (ocm != null)
            {
                ocm.Clear();
                ocm = null;
            }
            if (ocy != null)
            {
                ocy.Clear();
                ocy = null;
            }
            // These four fields are only set to null and are not cleared.
            if (ocq != null)
            {
                ocq = null;
            }

            if (odk != null)
            {
                odk = null;
            }

            if (odl != null)
            {
                odl = null;
            }

            if (odm != null)
            {
                odm = null;
            }
        }

        /// <summary>
        /// Writes the specified document to the file.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="document">Document.</param>
        internal void ᜀ(string path, Document document)
        {
            // FileMode.Create makes a new file or truncates an existing one, so the old contents
            // are replaced, not merged.
            using (FileStream fs = new FileStream(path, System.IO.FileMode.Create))
            {
                // A Strict conformance type switches the namespace set to strict; every other
                // value selects the non-strict set.
                WelriTec.Documents.DocumentConformanceType tcon = document.bmr();
                if(tcon == WelriTec.Documents.DocumentConformanceType.Strict)
                    document.DocxNameSpace.ᜀ(true);
                else
                    document.DocxNameSpace.ᜀ(false);

                // Delegates to the stream overload, which applies the same conformance setting
                // again and then builds and saves the package.
                ᜀ(fs, document);

                fs.Close();
            }
        }

        /// <summary>
        /// Writes the wordDocument to the stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <param name="document">Document.</param>
        internal void ᜀ(io.Stream stream, Document document)
        {
            MemoryStream ms;
            string password;
            lw hh;

            if (document.bmr() == WelriTec.Documents.DocumentConformanceType.Strict)
                document.DocxNameSpace.ᜀ(true);
            else
                document.DocxNameSpace.ᜀ(false);

            // Fills the package with every document part; this must finish before the package is
            // saved below.
            ᜀ(document);

            // For an encrypted document the package is first saved into memory, then the encryptor
            // writes it into a storage object, and only that storage reaches the output stream.
            if (document.IsEncrypted)
            {
                ms = new MemoryStream();
                nzx.ᜀ(ms, false);
                using (vs storage = document.bmq())
                {
                    hh = new lw();
                    // Rewinds the memory stream after the save so the encryptor reads the package
                    // from its first byte.
                    ms.Position = 0;
                    password = document.bgt;
                    // Encrypts the package bytes with the document's password into the storage's
                    // inner stream, and only then is the storage written to the caller's stream.
                    hh.ᜀ(ms, password, storage.ᜀ());
                    storage.ᜀ(stream);
                }
            }
            else
            {
                // Without encryption the package is saved straight to the caller's stream.
                nzx.ᜀ(stream, false);
            }
        }

        /// <summary>
        /// Writes The Document to the file
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="document">Document.</param> 
        internal void ᜁ(string path, Document document)
        {
            using (System.IO.FileStream fs = new System.IO.FileStream(path, System.IO.FileMode.Create))
            {
                // Passes the open file stream to the two-argument ᜁ overload; unlike the ᜀ path
                // overload, it sets no conformance namespace here.
                ᜁ(fs, document);
                fs.Close();
            }
        }

        /// <summary>
        /// Writes the parts of the wordDocument to the package.
        /// </summary>
        /// <param name="document">Document.</param>        
        private void ᜀ(Document document)
        {
            // Stores the document in nzy, which the part writers that follow read from, so this
            // assignment must come first.
            this.nzy = document;
            oei();
            oex();
            oeu();
            ᜠ();
            oes();
            ᜊ();
            ᜈ();
            oee();
            oev();

            // Custom document properties are written only when the collection exists and has at
            // least one entry.
            if (nzy.CustomDocumentProperties != null && nzy.CustomDocumentProperties.Count > 0)
                ᜉ();

            // Macro parts are written only when the document both contains macros and has them
            // enabled; oej below uses the same test.
            if (nzy.IsContainMacro && nzy.IsMacroEnabled)
            {
                oek();
                oel();
            }

            oen();
            oet();

            // Several parts are written only when their backing collections are non-empty, which
            // leaves empty parts out of the package.
            if (ᝆ().Count > 0)
                ᜭ();

            oem();

            // The oas flag gates one group of writes; ᜯ within that group runs only if one of its
            // three collections has entries.
            if (oas)
            {
                ᜣ();
                if (ᝀ().Count > 0 || ᝏ().Count > 0 || ᝊ().Count > 0)
                    ᜯ();
                ᜢ();
            }

            // ᜂ is called with true here and with false in the next block, each time followed by a
            // write that runs only when its collections are non-empty.
            if (ᝦ())
            {
                ᜂ(true);
                if (ᝁ().Count > 0 || odt().Count > 0 || ᝈ().Count > 0)
                    ᜱ();
            }

            if (odx())
            {
                ᜂ(false);
                if (ᝂ().Count > 0 || ods().Count > 0 || ᝉ().Count > 0)
                    ᜰ();
            }

            if (ocj)
                ᜂ(nzy.DocxPackage);

            ᜮ();

            if (ᝐ().Count > 0)
                ᜃ(nzy.DocxPackage);

            if (odo().Count > 0)
                ᜁ(nzy.DocxPackage);

            if(nzy.CustomUIPartContainer != null)
            ᜀ(nzy.CustomUIPartContainer);

            if (nzy.CustomXMLContainer != null)
            { ᜀ(nzy.CustomXMLContainer); }

            // The glossary part is written only when saving as a template and a glossary container
            // exists.
            if (nzy.IsSaveTemplate && nzy.GlossaryContainer != null)
                ᜀ(nzy.GlossaryContainer);

            // ᜋ and ᜌ run after every optional part, and the macro step oej runs between them.
            ᜋ();

            if (nzy.IsContainMacro && nzy.IsMacroEnabled)
                oej();

            ᜌ();
        }
    }
}
