/*
 * Round-trips XML signing with an XmlSigner built from a Cert or from an X509Certificate2, and
 * checks that a bad certificate or an unsigned document fails with an exception rather than a
 * false result.
 */
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Xml;

using LANBETRO.Exceptions;
using LANBETRO.Utility.Cryptography;
using LANBETRO.Utility.Xml;
using Xunit;

namespace LANBETRO.Tests
{
    public class XmlSignerTests
    {
        private static XmlDocument Load(string path)
        {
            // Whitespace is preserved so the document that is verified is exactly the one that was
            // signed; normalised whitespace could change the signed content.
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.Load(path);
            return doc;
        }

        [Fact]
        public void SignsAndVerifiesUntilDocumentChanges()
        {
            var signers = new[]
            {
                new XmlSigner(new Cert("data/signer.pfx", "secret")),
                new XmlSigner(new X509Certificate2("data/signer.pfx", "secret"))
            };
            foreach (var signer in signers)
            {
                XmlDocument doc = Load("data/in.xml");
                Assert.True(signer.SignByCert(doc));
                // Signing is expected to append the Signature element as the last child of the
                // root.
                Assert.Equal("Signature", doc.DocumentElement.LastChild.LocalName);

                doc.DocumentElement.FirstChild.InnerText = "changed";
                Assert.False(signer.VerifySignature(doc));
            }
        }

        [Fact]
        public void RejectsIncorrectCertAndUnsignedDocument()
        {
            Assert.Throws<IncorectCertException>(() => new XmlSigner(new Cert("data/signer.pfx", "wrong")));
            var signer = new XmlSigner(new Cert("data/signer.pfx", "secret"));
            // An unsigned document throws CryptographicException instead of returning false.
            Assert.Throws<CryptographicException>(() => signer.VerifySignature(Load("data/in.xml")));
        }
    }
}
