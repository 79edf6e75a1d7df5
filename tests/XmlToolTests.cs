using System.IO;

using LANBETRO.Cooperation.Utility;
using Xunit;

namespace LANBETRO.Tests
{
    public class XmlToolTests
    {
        [Fact]
        public void StopsWithStatusCodeBeforeSigning()
        {
            var tool = new XmlTool();
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
            string output = Path.Combine(dir, "out.xml");
            string badXml = Path.Combine(dir, "bad.xml");
            string cer = Path.Combine(dir, "signer.cer");
            File.WriteAllText(badXml, "<doc><item>");
            File.Copy("data/signer.pfx", cer);

            Assert.Equal(-2, tool.SignXml("data/in.xml", output, "data/missing.pfx", "secret", "", "", ""));
            Assert.Equal(-3, tool.SignXml("data/in.xml", output, "data/signer.pfx", "wrong", "", "", ""));
            Assert.Equal(-4, tool.SignXml("data/missing.xml", output, "data/signer.pfx", "secret", "", "", ""));
            Assert.Equal(-5, tool.SignXml("data/in.xml", "", "data/signer.pfx", "secret", "", "", ""));
            Assert.Equal(-6, tool.SignXml("data/in.xml", output, "data/signer.pfx", "secret", "", "data/missing.xsd", "urn:test"));
            Assert.Equal(-7, tool.SignXml(badXml, output, "data/signer.pfx", "secret", "", "", ""));
            Assert.Equal(-14, tool.SignXml("data/in.xml", output, cer, "secret", "", "", ""));
            Assert.False(File.Exists(output));
        }
    }
}
