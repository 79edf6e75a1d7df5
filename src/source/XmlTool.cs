using System;
using System.EnterpriseServices;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Schema;

using LANBETRO.Exceptions;
using LANBETRO.Utility.Cryptography;
using LANBETRO.Utility.Xml;

namespace LANBETRO.Cooperation.Utility
{
    /// <summary>
    /// Class is designed for signing and validating XML documents. It is a Serviced Component.
    /// Success Status Code: Ok = 0
    /// Error Status Codes: negative values
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class XmlTool : ServicedComponent
    {
        /// <summary>
        /// Enumerator of sign errors
        /// </summary>
        private enum SIGNER_ERR
        {
            //Positive Status Code
            Ok = 0,
            //Negtive Status Code
            Err = -1, MissCert = -2, ErrCert = -3, MissInput = -4, MissOutput = -5,
            MissSchema = -6, XmlInput = -7, SchemaOutput = -8, Sign = -9, VerifySign = -10,
            WriteOutput = -11, AuthOutput = -12, SchemaErr = -13, NotAllowCert=-14
        };  

        /// <summary>
        /// Sign a given XML document with a certificate passed either by store or as an original X509 file.
        /// </summary>
        /// <param name="inputXml">Path to input XML document</param>
        /// <param name="outputXml">Path to output XML document</param>
        /// <param name="certPath">Path to certificate in pfx format (only if storeCont is empty!)</param>
        /// <param name="certPwd">Certificate password (only if storeCont is empty!)</param>
        /// <param name="storeCont">Certificate subject name in the certificate store</param>
        /// <param name="schemaUri">Path to the xml schema definition (xsd)</param>
        /// <param name="schemaNamespace">Namespace of the xml</param>
        /// <returns></returns>
        public int SignXml(string inputXml, string outputXml, string certPath,
            string certPwd, string storeCont, string schemaUri, string schemaNamespace)
        {
            // Every outcome is reported as a SIGNER_ERR value rather than an exception: 0 on
            // success, negative otherwise. The checks run in order, so the first one that fails
            // decides the code.
            XmlDocument xmlDoc = null;
            XmlSigner signer = null;

            // A store subject name takes precedence; certPath and certPwd are read only when
            // storeCont is null or empty.
            if (String.IsNullOrEmpty(storeCont) && !System.IO.File.Exists(certPath))
            {
                return (int)SIGNER_ERR.MissCert;
            }

            if (!System.IO.File.Exists(inputXml))
            {
                return (int)SIGNER_ERR.MissInput;
            }

            if (String.IsNullOrEmpty(outputXml))
            {
                return (int)SIGNER_ERR.MissOutput;
            }

            if (!String.IsNullOrEmpty(schemaUri) && !System.IO.File.Exists(schemaUri))
            {
                return (int)SIGNER_ERR.MissSchema;
            }

            try
            {
                xmlDoc = new XmlDocument();
                // Whitespace is kept as loaded so the digest covers the same text that is later
                // saved. The resolver is cleared so no external DTD or entity is fetched during
                // loading.
                xmlDoc.PreserveWhitespace = true;
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(inputXml);
            }
            catch (XmlException)
            {
                return (int)SIGNER_ERR.XmlInput;
            }
            catch (Exception)
            {
                return (int)SIGNER_ERR.Err;
            }
            try
            {
                if (!String.IsNullOrEmpty(storeCont))
                {
                    signer = new XmlSigner(storeCont);
                }
                else
                {
                    var fileInfo = new System.IO.FileInfo(certPath);
                    // The extension comparison ignores case. Any other file, even an existing one,
                    // gives NotAllowCert.
                    string extension = fileInfo.Extension.ToLower();
                    if (extension == ".pfx" || extension == ".p12")
                    {
                        Cert cert = new Cert(certPath, certPwd);
                        if (cert == null || !cert.IsCorrect)
                        {
                            return (int)SIGNER_ERR.ErrCert;
                        }
                        signer = new XmlSigner(cert);
                    }else{
                        return (int)SIGNER_ERR.NotAllowCert;
                    }
                }

                if (!signer.SignByCert(xmlDoc))
                {
                    return (int)SIGNER_ERR.VerifySign;
                }

                // Validation runs on the signed document, so the schema sees the Signature element
                // appended under the root.
                if (!String.IsNullOrEmpty(schemaUri))
                {
                    // With false, warnings do not make the document invalid.
                    XmlValidator validator = new XmlValidator(false);
                    if (!validator.ValidXmlDoc(xmlDoc, schemaNamespace, schemaUri))
                    {
                        return (int)SIGNER_ERR.SchemaOutput;
                    }
                }
            }
            catch (IncorectCertException)
            {
                return (int)SIGNER_ERR.ErrCert;
            }
            catch (XmlSchemaException)
            {
                return (int)SIGNER_ERR.SchemaErr;
            }
            catch (Exception)
            {
                return (int)SIGNER_ERR.Err;
            }

            try
            {
                // Written only after signing, verification and validation have all passed, so no
                // output file is created on failure. An XmlException while saving is reported with
                // the XmlInput code.
                xmlDoc.Save(outputXml);
            }
            catch (XmlException)
            {
                return (int)SIGNER_ERR.XmlInput;
            }
            catch (UnauthorizedAccessException)
            {
                return (int)SIGNER_ERR.AuthOutput;
            }
            catch (Exception)
            {
                return (int)SIGNER_ERR.Err;
            }

            return (int)SIGNER_ERR.Ok;
        }
    }
}
