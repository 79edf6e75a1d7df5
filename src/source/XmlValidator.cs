using System;
using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace LANBETRO.Utility.Xml
{
    /// <summary>
    /// Class <c>XmlValidator</c> represents functionality for validating XML files by XSD schema.
    /// Functions can use only files and strings, not streams.
    /// </summary>
    public class XmlValidator
    {
        /// <summary>
        /// Indicate if the validation behavior should or shouldn't handle warnings  
        /// </summary>
        private Boolean validateWarning = true;

        /// <summary>
        /// Indicate wether the xml object is valid 
        /// </summary>
        private Boolean isValidXml = true;

        /// <summary>
        /// String to hold Validation error details; 
        /// </summary>
        private string validationError = String.Empty;

        /// <summary>
        /// Gets or sets the ValidateWarning variable;
        /// </summary>
        public Boolean ValidateWarning
        {
            get { return this.validateWarning; }
            protected set { this.validateWarning = value; }
        }

        /// <summary>
        /// Get the IsValidXml flag. True if the Xml is valid
        /// </summary>
        public Boolean IsValidXml
        {
            get { return this.isValidXml; }
            protected set { this.isValidXml = value; }
        }

        /// <summary>
        /// Get the Error message if xml is invalid. Blank if xml is valid
        /// </summary>
        public string ValidationError
        {
            get { return this.validationError; }
            protected set { this.validationError = value; }
        }

        /// <summary>
        /// Constructor that sets the behavior of Validation with Warning or not
        /// </summary>
        /// <param name="validateWarning">Set the Validation Attribute to report or not report Xsd Warning as Invalid</param>
        public XmlValidator(Boolean validateWarning)
        {
            this.ValidateWarning = validateWarning;
        }

        /// <summary>
        /// Validate XML against Schema
        /// </summary>
        /// <param name="xml">XML document</param>
        /// <param name="schemaNamespace">XML schema namespace</param>
        /// <param name="schemaUri">File with XSD schema</param>
        public Boolean ValidXmlDoc(string xml, string schemaNamespace, string schemaUri)
        {
            try
            {
                // Empty input gives false and leaves ValidationError as it was.
                if (String.IsNullOrEmpty(xml))
                {
                    return false;
                }
                StringReader strReader = new StringReader(xml);
                return ValidXmlDoc(strReader, schemaNamespace, schemaUri);
            }
            catch (Exception e)
            {
                this.ValidationError = e.Message;
                return false;
            }

        }

        /// <summary>
        /// Validate XML against Schema
        /// </summary>
        /// <param name="xml">XML document</param>
        /// <param name="schemaNamespace">XML schema namespace</param>
        /// <param name="schemaUri">File with XSD schema</param>
        public Boolean ValidXmlDoc(XmlDocument xml, string schemaNamespace, string schemaUri)
        {
            try
            {
                if (xml == null)
                {
                    return false;
                }
                // The document is written out to text and read back, because validation here works
                // on a text reader.
                StringWriter strWriter = new StringWriter();
                XmlTextWriter xmlWriter = new XmlTextWriter(strWriter);
                xml.WriteTo(xmlWriter);
                string strXml = strWriter.ToString();
                StringReader strReader = new StringReader(strXml);
                return ValidXmlDoc(strReader, schemaNamespace, schemaUri);
            }
            catch (Exception e)
            {
                this.ValidationError = e.Message;
                return false;
            }

        }

        /// <summary>
        /// Validate XML against Schema
        /// </summary>
        /// <param name="xml">XML document</param>
        /// <param name="schemaNamespace">XML schema namespace</param>
        /// <param name="schemaUri">File with XSD schema</param>
        public Boolean ValidXmlDoc(StringReader xml, string schemaNamespace, string schemaUri)
        {
            // Missing input or schema arguments give false without setting ValidationError.
            if (xml==null || String.IsNullOrEmpty(schemaNamespace) || String.IsNullOrEmpty(schemaUri))
            {
                return false;
            }

            // Reset on each call, because the callback can only clear it.
            isValidXml = true;
            XmlValidatingReader xmlSchemaReader = null;
            XmlTextReader xmlRead = null;
            XmlSchemaCollection xsdSchemaCollection = new XmlSchemaCollection();
            // This runs before the try, so an unreadable or malformed schema throws to the caller.
            // Through the string or XmlDocument overload, that exception is caught and becomes
            // false with its message in ValidationError.
            xsdSchemaCollection.Add(schemaNamespace, schemaUri);
            try
            {
                xmlRead = new XmlTextReader(xml);
                xmlSchemaReader = new XmlValidatingReader(xmlRead);
                xmlSchemaReader.ValidationType = ValidationType.Auto;
                if (xsdSchemaCollection != null)
                    xmlSchemaReader.Schemas.Add(xsdSchemaCollection);
                // Validation events fire only as the reader advances, so the loop below reads the
                // whole document. The result is whatever flag the callback leaves.
                xmlSchemaReader.ValidationEventHandler += new ValidationEventHandler(this.ValidationCallBack);
                //go trough whole validate xml  					
                while (xmlSchemaReader.Read()) ;
                xmlSchemaReader.Close();
                return isValidXml;
            }
            catch (Exception e)
            {
                this.ValidationError = e.Message;
                return false;
            }
            finally
            {
                if (xmlSchemaReader != null)
                    xmlSchemaReader.Close();
                if (xmlRead != null)
                    xmlRead.Close();
            }
        }

        /// <summary>
        /// Validation event handler.  Check the Severity Level of Validation failure
        /// </summary>
        /// <param name="sender">param sender</param>
        /// <param name="args">Validation event argument.</param>
        private void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            switch (args.Severity)
            {
                case XmlSeverityType.Warning:
                    // A warning fails validation only when ValidateWarning is set, but its message
                    // is recorded either way.
                    if (this.ValidateWarning == true)
                        this.IsValidXml = false;
                    // Each event overwrites ValidationError, so only the last message remains.
                    this.ValidationError = string.Format("Varování: {0}\n", args.Message);
                    break;
                case XmlSeverityType.Error:
                    // Errors always fail validation, whatever ValidateWarning says.
                    this.IsValidXml = false;
                    this.ValidationError = string.Format("Chyba: {0}\n", args.Message);
                    break;
                default:
                    break;
            }
        }
    }
}
