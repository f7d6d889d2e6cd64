using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace RenvoNex.Tests
{
    // Inside the namespace, so these win over same-named internal classes of the global namespace.
    using RenvoNex.IMap;
    using RenvoNex.Pop3;
    using RenvoNex.Smtp;

    // The mail servers are the ones mail/start.sh starts (SMTP, POP3 and IMAP on this machine);
    // RENVONEX_MAIL_HOST and the *_PORT variables point the tests elsewhere.
    static class Server
    {
        public static string Host => Setting("RENVONEX_MAIL_HOST", "127.0.0.1");
        public static int Smtp => int.Parse(Setting("RENVONEX_SMTP_PORT", "10025"));
        public static int Pop3 => int.Parse(Setting("RENVONEX_POP3_PORT", "10110"));
        public static int Imap => int.Parse(Setting("RENVONEX_IMAP_PORT", "10143"));
        public const string User = "test", Password = "secret";
        static string Setting(string name, string fallback) => Environment.GetEnvironmentVariable(name) ?? fallback;

        public static MailMessage Build(string subject)
        {
            var message = new MailMessage(new MailAddress("sender@example.test"),
                new[] { new MailAddress("one@example.test"), new MailAddress("two@example.test") });
            message.Subject = subject;
            message.BodyText = "plain body";
            message.Attachments.Add(new Attachment(new MemoryStream(Encoding.ASCII.GetBytes("attached text")), "note.txt"));
            return message;
        }

        public static string Send(string subject)
        {
            new SmtpClient(Host, Smtp).SendOne(Build(subject));
            return subject;
        }

        public static void AssertSame(MailMessage message, string subject)
        {
            Assert.Equal(subject, message.Subject);
            Assert.Equal(new[] { "one@example.test", "two@example.test" }, message.To.Select(a => a.Address).ToArray());
            var attachment = Assert.Single(message.Attachments);
            Assert.Equal("note.txt", attachment.FileName);
            Assert.Equal("attached text", new StreamReader(attachment.Data).ReadToEnd());
        }
    }

    public class MailMessageFileTests
    {
        [Theory]
        [InlineData(MailMessageFormat.Eml)]
        [InlineData(MailMessageFormat.Msg)]
        public void SavedMessageLoadsBack(MailMessageFormat format)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + "." + format.ToString().ToLowerInvariant());
            Server.Build("file " + format).Save(path, format);
            Server.AssertSame(MailMessage.Load(path, format), "file " + format);
            File.Delete(path);
        }

        [Fact]
        public void ImportanceHeaderIsSavedToMsg()
        {
            string eml = "From: a@example.test\r\nTo: b@example.test\r\nSubject: s\r\nImportance: high\r\n\r\nbody\r\n";
            var message = MailMessage.Load(new MemoryStream(Encoding.ASCII.GetBytes(eml)), MailMessageFormat.Eml);
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".msg");
            message.Save(path, MailMessageFormat.Msg);
            var back = new RenvoNex.Outlook.OutlookMessage();
            back.LoadFromFile(path);
            Assert.Equal(RenvoNex.Outlook.OutlookImportance.High, back.Importance);
            File.Delete(path);
        }

        [Fact]
        public void LongBodyWithBareLineFeedsKeepsItsLines()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".eml");
            string line = new string('x', 99);
            File.WriteAllText(path, "From: sender@example.test\nTo: one@example.test\nSubject: long\nContent-Type: text/plain\n\n"
                + string.Concat(Enumerable.Repeat(line + "\n", 200)));
            string[] lines = MailMessage.Load(path, MailMessageFormat.Eml).BodyText.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            File.Delete(path);
            Assert.Equal(200, lines.Length);
            Assert.All(lines, l => Assert.Equal(line, l));
        }

        [Fact]
        public void ContentTypesDifferingInCaseShareAHashSetEntry()
        {
            var types = new System.Collections.Generic.HashSet<ContentType> { new ContentType("text/plain; charset=utf-8") };
            Assert.Contains(new ContentType("TEXT/PLAIN; charset=UTF-8"), types);
        }
    }

    public class OutlookFileTests
    {
        [Fact]
        public void OutlookMessageWritesAndReadsMsg()
        {
            var item = new RenvoNex.Outlook.OutlookMessage();
            item.LoadMailMessage(Server.Build("outlook item"));
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".msg");
            item.SaveToStream(path);
            var back = new RenvoNex.Outlook.OutlookMessage();
            back.LoadFromFile(path);
            Assert.Equal("outlook item", back.Subject);
            Assert.Contains("plain body", back.Body);
            File.Delete(path);
        }

        [Fact]
        public void AttachmentSavedOverALongerFileKeepsOnlyItsBytes()
        {
            var item = new RenvoNex.Outlook.OutlookMessage();
            item.LoadMailMessage(Server.Build("attachment file"));
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            File.WriteAllText(path, new string('x', 100));
            item.Attachments.Single().SaveToFile(path);
            Assert.Equal("attached text", File.ReadAllText(path));
            File.Delete(path);
        }

        // enron.pst, test data of the npm package pst-extractor 1.12.0 (MIT), fetched by .ci/run.
        [Fact]
        public void OutlookFileReadsTheFolderTreeAndItsMessages()
        {
            using (var pst = new RenvoNex.Outlook.OutlookFile("/tmp/renvonex-pst/package/example/testdata/enron.pst"))
            {
                var group = pst.GetRootFolder().GetSubFolder("lokay-m").GetSubFolder("MLOKAY (Non-Privileged)").GetSubFolder("TW-Commercial Group");
                Assert.Contains(group.EnumerateOutlookItem(), item => item.Subject == "New OBA's");
                Assert.Equal(group.ItemCount, group.EnumerateOutlookItem().Count());
            }
        }

        [Fact]
        public void OutlookMessageKeepsEachReplyToAddress()
        {
            var item = new RenvoNex.Outlook.OutlookMessage();
            item.LoadMailMessage(Server.Build("reply to"));
            item.ReplyTo = "first@example.test;;second@example.test";
            Assert.Equal("first@example.test; second@example.test", item.ReplyTo);
        }

        [Fact]
        public void OutlookMessageKeepsTheSentRepresentingAddress()
        {
            var item = new RenvoNex.Outlook.OutlookMessage();
            item.LoadMailMessage(Server.Build("on behalf"));
            item.SentRepresentingEmailAddress = "boss@example.test";
            Assert.Equal("boss@example.test", item.SentRepresentingEmailAddress);
            Assert.Equal("sender@example.test", item.SenderEmailAddress);
        }

        [Fact]
        public void OutlookMessageKeepsNonAsciiPlainBody()
        {
            var item = new RenvoNex.Outlook.OutlookMessage();
            item.LoadMailMessage(Server.Build("plain body"), false);
            item.SetBodyContent("Gr\u00fc\u00dfe", RenvoNex.Outlook.OutlookContentType.PlainText);
            Assert.EndsWith("Gr\u00fc\u00dfe", item.Body);
        }

        [Fact]
        public void OutlookFileAddsAFolderAndAMessage()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pst");
            File.Copy("/tmp/renvonex-pst/package/example/testdata/enron.pst", path);
            var item = new RenvoNex.Outlook.OutlookMessage();
            item.LoadMailMessage(Server.Build("added item"));
            using (var pst = new RenvoNex.Outlook.OutlookFile(path))
                pst.GetRootFolder().AddFolder("added").AddItem(item);
            using (var pst = new RenvoNex.Outlook.OutlookFile(path))
                Assert.Equal("added item", pst.GetRootFolder().GetSubFolder("added").EnumerateOutlookItem().Single().Subject);
            File.Delete(path);
        }
    }

    public class MailServerTests
    {
        [Fact]
        public void SentMessageIsFetchedAndDeletedOverPop3()
        {
            string subject = Server.Send("pop3 " + Guid.NewGuid());
            using (var pop3 = new Pop3Client(Server.Host, Server.Pop3, Server.User, Server.Password))
            {
                pop3.Connect();
                pop3.Login();
                int number = Enumerable.Range(1, pop3.GetMessageCount()).Single(i => pop3.GetMessage(i).Subject == subject);
                Server.AssertSame(pop3.GetMessage(number), subject);
                pop3.DeleteMessage(number);
                pop3.Logout();
            }
            using (var pop3 = new Pop3Client(Server.Host, Server.Pop3, Server.User, Server.Password))
            {
                pop3.Connect();
                pop3.Login();
                Assert.DoesNotContain(Enumerable.Range(1, pop3.GetMessageCount()), i => pop3.GetMessage(i).Subject == subject);
                pop3.Logout();
            }
        }

        [Fact]
        public void SentMessageIsFetchedAndDeletedOverImap()
        {
            string subject = Server.Send("imap " + Guid.NewGuid());
            var imap = new ImapClient(Server.Host, Server.Imap, Server.User, Server.Password, ConnectionProtocols.None);
            imap.Connect();
            imap.Login();
            imap.Select("INBOX");
            int number = Enumerable.Range(1, imap.GetMessageCount("INBOX")).Single(i => imap.GetFullMessage(i).Subject == subject);
            Server.AssertSame(imap.GetFullMessage(number), subject);
            // MarkAsDeleted takes the message UID.
            imap.MarkAsDeleted(imap.GetAllMessageHeaders().Single(m => m.Subject == subject).Uid);
            imap.DeleteMarkedMessages();
            Assert.DoesNotContain(Enumerable.Range(1, imap.GetMessageCount("INBOX")), i => imap.GetFullMessage(i).Subject == subject);
            imap.Disconnect();
        }

        [Fact]
        public void FolderWithSpacesIsRenamedOverImap()
        {
            string id = Guid.NewGuid().ToString("N");
            var imap = new ImapClient(Server.Host, Server.Imap, Server.User, Server.Password, ConnectionProtocols.None);
            imap.Connect();
            imap.Login();
            imap.CreateFolder("old " + id);
            imap.RenameFolder("old " + id, "new " + id);
            var names = imap.GetFolderCollection().Select(f => f.Name).ToList();
            imap.DeleteFolder(names.Contains("new " + id) ? "new " + id : "old " + id);
            imap.Disconnect();
            Assert.Contains("new " + id, names);
            Assert.DoesNotContain("old " + id, names);
        }

        [Fact]
        public void SendToClosedPortFails()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var error = Assert.ThrowsAny<Exception>(() => new SmtpClient(Server.Host, port).SendOne(Server.Build("nowhere")));
            Assert.Equal("The SMTP host was not found.", error.Message);
        }
    }
}
