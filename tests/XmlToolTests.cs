/*
 * Drives XmlTool.SignXml end to end through files and checks its integer status codes: 0 on
 * success with a PFX file or with a certificate from the user store, and distinct negative codes
 * for each kind of failure. Successful output is reloaded and its signature verified with the same
 * PFX, and each test writes into its own fresh temp directory. The store test needs Mono's certmgr
 * and ln on the path.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

using LANBETRO.Cooperation.Utility;
using LANBETRO.Utility.Cryptography;
using LANBETRO.Utility.Xml;
using Xunit;

namespace LANBETRO.Tests
{
    public class XmlToolTests
    {
        /// <summary>
        /// A random directory name keeps tests from reusing each other's out.xml, which matters for
        /// the final File.Exists check.
        /// </summary>
        private static string NewDir()
        {
            return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        }

        private static bool Verifies(string path)
        {
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.Load(path);
            return new XmlSigner(new Cert("data/signer.pfx", "secret")).VerifySignature(doc);
        }

        /// <summary>
        /// Puts the test certificate with its key into Mono's user store, as the README says.
        /// </summary>
        private static void AddToUserStore()
        {
            // certmgr imports the PFX with password secret into the user's My store under
            // ~/.mono/certs. The symlink below also exposes that store as MY, because on a
            // case-sensitive file system the two names are separate directories.
            Process.Start(new ProcessStartInfo("certmgr", "-add -c -p secret My data/signer.pfx") { UseShellExecute = false, RedirectStandardOutput = true }).WaitForExit();
            string certs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "certs");
            if (!Directory.Exists(Path.Combine(certs, "MY")))
            {
                Process.Start(new ProcessStartInfo("ln", "-s My " + Path.Combine(certs, "MY")) { UseShellExecute = false }).WaitForExit();
            }
        }

        [Fact]
        public void SignsWithPfxFile()
        {
            string output = Path.Combine(NewDir(), "out.xml");
            Assert.Equal(0, new XmlTool().SignXml("data/in.xml", output, "data/signer.pfx", "secret", "", "", ""));
            Assert.True(Verifies(output));
        }

        [Fact]
        public void SignsWithCertificateFromStore()
        {
            AddToUserStore();
            string output = Path.Combine(NewDir(), "out.xml");
            // An empty path and password with a name in the fifth argument select the store
            // lookup. A name with no match, like Nobody, gives -3, the same code as a wrong PFX
            // password.
            Assert.Equal(0, new XmlTool().SignXml("data/in.xml", output, "", "", "Security Test Signer", "", ""));
            Assert.True(Verifies(output));
            Assert.Equal(-3, new XmlTool().SignXml("data/in.xml", output, "", "", "Nobody", "", ""));
        }

        [Fact]
        public void ValidatesSignedOutputAgainstSchema()
        {
            string output = Path.Combine(NewDir(), "out.xml");
            Assert.Equal(0, new XmlTool().SignXml("data/in.xml", output, "data/signer.pfx", "secret", "", "data/s.xsd", "urn:test"));
            Assert.Equal(-8, new XmlTool().SignXml("data/bad.xml", output, "data/signer.pfx", "secret", "", "data/s.xsd", "urn:test"));
        }

        [Fact]
        public void StopsWithStatusCodeBeforeSigning()
        {
            var tool = new XmlTool();
            string dir = NewDir();
            string output = Path.Combine(dir, "out.xml");
            string malformed = Path.Combine(dir, "malformed.xml");
            string cer = Path.Combine(dir, "signer.cer");
            File.WriteAllText(malformed, "<doc><item>");
            // The copy keeps the PFX bytes under a .cer name, and the tool is expected to answer
            // it with -14.
            File.Copy("data/signer.pfx", cer);

            Assert.Equal(-2, tool.SignXml("data/in.xml", output, "data/missing.pfx", "secret", "", "", ""));
            Assert.Equal(-3, tool.SignXml("data/in.xml", output, "data/signer.pfx", "wrong", "", "", ""));
            Assert.Equal(-4, tool.SignXml("data/missing.xml", output, "data/signer.pfx", "secret", "", "", ""));
            Assert.Equal(-5, tool.SignXml("data/in.xml", "", "data/signer.pfx", "secret", "", "", ""));
            Assert.Equal(-6, tool.SignXml("data/in.xml", output, "data/signer.pfx", "secret", "", "data/missing.xsd", "urn:test"));
            Assert.Equal(-7, tool.SignXml(malformed, output, "data/signer.pfx", "secret", "", "", ""));
            Assert.Equal(-14, tool.SignXml("data/in.xml", output, cer, "secret", "", "", ""));
            // None of these failures may leave an output file behind.
            Assert.False(File.Exists(output));
        }
    }
}
