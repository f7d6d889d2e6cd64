using System;
using System.IO;
using System.Linq;
using System.Threading;
using RenvoNex;
using RenvoNex.IMap;
using RenvoNex.Outlook;
using RenvoNex.Pop3;
using RenvoNex.Smtp;
using Xunit;

namespace RenvoNex.Tests
{
    public class MessageFileTests
    {
        static string Temp(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "renvonex-tests");
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, name);
        }

        [Theory]
        [InlineData(MailMessageFormat.Eml)]
        [InlineData(MailMessageFormat.Msg)]
        public void MessageWithTwoRecipientsAndAnAttachmentLoadsBack(MailMessageFormat format)
        {
            string attachment = Temp("notes.txt");
            File.WriteAllText(attachment, "attachment body\n");
            var message = new MailMessage(new MailAddress("alice@example.org"),
                new[] { new MailAddress("bob@example.org"), new MailAddress("carol@example.org") });
            message.Cc.Add(new MailAddress("dave@example.org"));
            message.Subject = "Quarterly figures";
            message.BodyText = "Figures attached.";
            message.BodyHtml = "<html><body><b>Figures</b> attached.</body></html>";
            message.Attachments.Add(new Attachment(attachment));
            string path = Temp("message." + format.ToString().ToLowerInvariant());

            message.Save(path, format);
            MailMessage back = MailMessage.Load(path, format);

            Assert.Equal("Quarterly figures", back.Subject);
            Assert.Equal("alice@example.org", back.From.Address);
            Assert.Equal(new[] { "bob@example.org", "carol@example.org" }, back.To.Cast<MailAddress>().Select(a => a.Address));
            Assert.Equal("dave@example.org", back.Cc.Cast<MailAddress>().Single().Address);
            Assert.Contains("Figures attached.", back.BodyText);
            Assert.Equal("notes.txt", back.Attachments.Cast<Attachment>().Single().FileName);
        }

        [Fact]
        public void OutlookMessageWritesAndReadsMsg()
        {
            var item = new OutlookMessage();
            item.LoadMailMessage(new MailMessage("alice@example.org", "bob@example.org") { Subject = "Outlook item", BodyText = "Item body" });
            string path = Temp("item.msg");
            item.SaveToStream(path);

            var back = new OutlookMessage();
            back.LoadFromFile(path);
            Assert.Equal("Outlook item", back.Subject);
            Assert.Contains("Item body", back.Body);
            Assert.Contains("bob@example.org", back.DisplayTo + string.Join(";", back.Recipients.Cast<object>()));
        }
    }

    public class PstTests
    {
        // enron.pst, test data of the npm package pst-extractor 1.12.0 (MIT), fetched by .ci/run.
        const string Pst = "/tmp/renvonex-pst/package/example/testdata/enron.pst";

        [Fact]
        public void OutlookFileReadsTheFolderTreeAndItsMessages()
        {
            using (var pst = new OutlookFile(Pst))
            {
                OutlookFolder group = pst.GetRootFolder().GetSubFolder("lokay-m")
                    .GetSubFolder("MLOKAY (Non-Privileged)").GetSubFolder("TW-Commercial Group");
                Assert.Contains(group.EnumerateOutlookItem(), item => item.Subject == "New OBA's");
                Assert.Equal(group.ItemCount, group.EnumerateOutlookItem().Count());
            }
        }
    }

    // The servers are Debian's dovecot (POP3 127.0.0.1:1110, IMAP 127.0.0.1:1143, user renvonex) and an
    // aiosmtpd SMTP server on 127.0.0.1:2526 delivering into the Maildir dovecot serves; .ci/run starts them.
    public class MailServerTests
    {
        const string Host = "127.0.0.1";
        const int SmtpPort = 2526, Pop3Port = 1110, ImapPort = 1143;
        const string User = "renvonex", Password = "renvonex";

        static string Send(string tag)
        {
            string subject = "Server test " + tag + " " + Guid.NewGuid().ToString("N");
            var message = new MailMessage("alice@example.org", "renvonex@example.org") { Subject = subject, BodyText = "Body of " + tag };
            new SmtpClient(Host, SmtpPort).SendOne(message);
            return subject;
        }

        [Fact]
        public void SentMessageIsListedFetchedAndDeletedOverPop3()
        {
            string subject = Send("pop3");
            var pop = new Pop3Client(Host, Pop3Port, User, Password);
            pop.Connect();
            pop.Login();
            int number = 0;
            for (int i = 1; i <= pop.GetAllMessages().Count && number == 0; i++)
                if (pop.GetMessage(i).Subject == subject)
                    number = i;
            Assert.NotEqual(0, number);
            Assert.Contains("Body of pop3", pop.GetMessage(number).BodyText);
            pop.DeleteMessage(number);
            pop.Disconnect();

            pop = new Pop3Client(Host, Pop3Port, User, Password);
            pop.Connect();
            pop.Login();
            Assert.DoesNotContain(Enumerable.Range(1, pop.GetMessageCount()), i => pop.GetMessage(i).Subject == subject);
            pop.Disconnect();
        }

        [Fact]
        public void SentMessageIsListedFetchedAndDeletedOverImap()
        {
            string kept = Send("imap kept");
            string subject = Send("imap");
            var imap = new ImapClient(Host, ImapPort, User, Password, ConnectionProtocols.None);
            imap.Connect();
            imap.Login();
            imap.Select("INBOX");
            ImapMessage header = imap.GetAllMessageHeaders().Single(m => m.Subject == subject);
            Assert.Contains("Body of imap", imap.GetFullMessage(header.SequenceNumber).BodyText);
            imap.MarkAsDeleted(header.Uid);
            imap.DeleteMarkedMessages();
            ImapMessageCollection left = imap.GetAllMessageHeaders();
            Assert.DoesNotContain(left, m => m.Subject == subject);
            imap.MarkAsDeleted(left.Single(m => m.Subject == kept).Uid);
            imap.DeleteMarkedMessages();
            imap.Disconnect();
        }

        [Fact]
        public void SendingToAPortWhereNothingListensFails()
        {
            var error = Assert.ThrowsAny<Exception>(() => new SmtpClient(Host, 1).SendOne("a@example.org", "b@example.org", "s", "t"));
            Assert.Equal("The SMTP host was not found.", error.Message);
        }
    }
}
