/*
 * Checks two helpers without a server: the mailto link builder's encoding and parameter order, and
 * that CipherManager round-trips a password containing non-ASCII letters.
 */
using RalneRex.Collaborator.SDK;
using RalneRex.Collaborator.VisualStudio.Utils;
using Xunit;

namespace CollaboratorVSExtension.Tests
{
    public class MailAndCipherTests
    {
        [Fact]
        public void MailLinkEncodesRecipientsAndOrdersParameters()
        {
            // The space in the recipient becomes + and the @ becomes %40, while the subject uses
            // %20 and %23; a body of a single space is left out of the link.
            var builder = new MailToURLBuilder("a b@example.org");
            builder.AddCC("c@example.org");
            builder.SetSubject("Review #7");
            builder.SetBody(" ");

            Assert.Equal("mailto:a+b%40example.org?cc=c%40example.org&subject=Review%20%237", builder.ToUrl());
        }

        [Fact]
        public void StoredPasswordDecryptsToTheOneThatWasStored()
        {
            string stored = CipherManager.Encrypt("s3cret äö");

            Assert.NotEqual("s3cret äö", stored);
            Assert.Equal("s3cret äö", CipherManager.Decrypt(stored));
            Assert.Equal(string.Empty, CipherManager.Decrypt(""));
        }
    }
}
