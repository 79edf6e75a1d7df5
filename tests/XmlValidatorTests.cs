/*
 * Checks XmlValidator against data/s.xsd for both string and XmlDocument input. The constructor
 * flag decides whether schema warnings count as invalid, and ValidationError keeps the message of
 * a failure.
 */
using System.Xml;

using LANBETRO.Utility.Xml;
using Xunit;

namespace LANBETRO.Tests
{
    public class XmlValidatorTests
    {
        private const string Good = "<doc xmlns=\"urn:test\"><item>x</item></doc>";
        private const string Bad = "<doc xmlns=\"urn:test\"><item>x</item><item2/></doc>";

        [Fact]
        public void ValidatesStringAndXmlDocumentAgainstSchema()
        {
            Assert.True(new XmlValidator(true).ValidXmlDoc(Good, "urn:test", "data/s.xsd"));
            var validator = new XmlValidator(false);
            Assert.False(validator.ValidXmlDoc(Bad, "urn:test", "data/s.xsd"));
            // The message names the offending element, here the undeclared item2.
            Assert.Contains("item2", validator.ValidationError);

            var doc = new XmlDocument();
            doc.LoadXml(Good);
            Assert.True(new XmlValidator(true).ValidXmlDoc(doc, "urn:test", "data/s.xsd"));
            doc.LoadXml(Bad);
            Assert.False(new XmlValidator(false).ValidXmlDoc(doc, "urn:test", "data/s.xsd"));
        }

        [Fact]
        public void WarningIsInvalidOnlyWhenValidateWarning()
        {
            // There is no schema for urn:other, so this document raises only a warning. It passes
            // with the flag off and fails with it on, and the message then starts with the warning
            // prefix.
            const string other = "<doc xmlns=\"urn:other\"><item2/></doc>";
            Assert.True(new XmlValidator(false).ValidXmlDoc(other, "urn:test", "data/s.xsd"));
            var strict = new XmlValidator(true);
            Assert.False(strict.ValidXmlDoc(other, "urn:test", "data/s.xsd"));
            Assert.StartsWith("Varování", strict.ValidationError);
        }
    }
}
