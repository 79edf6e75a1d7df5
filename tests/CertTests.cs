/*
 * Checks that Cert loads a PFX either from a path and password or from a CertInput, and that a
 * failed load shows up as IsCorrect being false rather than as a thrown exception.
 */
using LANBETRO.Utility.Cryptography;
using Xunit;

namespace LANBETRO.Tests
{
    public class CertTests
    {
        [Fact]
        public void LoadsKeyAndChainByPathAndThroughCertInput()
        {
            var byPath = new Cert("data/signer.pfx", "secret");
            var byInput = new Cert(new CertInput("data/signer.pfx", "secret", "", false, null));

            foreach (var cert in new[] { byPath, byInput })
            {
                Assert.True(cert.IsCorrect);
                Assert.NotNull(cert.Akp);
                // The test PFX is expected to hold exactly one certificate, so Chain has a single
                // entry.
                Assert.Single(cert.Chain);
            }
        }

        [Fact]
        public void IsNotCorrectForWrongPasswordMissingFileOrNoKey()
        {
            Assert.False(new Cert("data/signer.pfx", "wrong").IsCorrect);
            Assert.False(new Cert("data/missing.pfx", "secret").IsCorrect);
            Assert.False(new Cert("data/nokey.pfx", "secret").IsCorrect);
        }
    }
}
