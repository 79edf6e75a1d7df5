using System.Drawing;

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
            var rect = new LANBETRO.Utility.Geometric.Rectangle(new Point(10, 20), 100, 50);
            var byInput = new Cert(new CertInput("data/signer.pfx", "secret", "", true, rect));

            foreach (var cert in new[] { byPath, byInput })
            {
                Assert.True(cert.IsCorrect);
                Assert.NotNull(cert.Akp);
                Assert.Single(cert.Chain);
            }
            Assert.Same(rect, byInput.Container);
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
