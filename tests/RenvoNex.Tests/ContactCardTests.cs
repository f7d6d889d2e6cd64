using System.IO;
using System.Text;
using Xunit;

namespace RenvoNex.Tests
{
    using RenvoNex.Outlook;

    public class ContactCardTests
    {
        [Fact]
        public void AddressEndingInSemicolonKeepsItsEscapedSemicolon()
        {
            var contact = new OutlookContact();
            contact.HomeAddress = new OutlookContactAddress { Street = "Main Street 1", Country = "Land;" };
            var stream = new MemoryStream();
            contact.SaveAsContact(stream);
            string card = Encoding.UTF8.GetString(stream.ToArray());
            Assert.Contains("Land\\;", card);
        }
    }
}
