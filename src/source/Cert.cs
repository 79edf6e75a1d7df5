using System;
using System.Collections;
using System.IO;

using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace LANBETRO.Utility.Cryptography
{
    /// <summary>
    /// Loads a PKCS#12 file during construction. Callers must check IsCorrect before using Akp or
    /// Chain, because both stay null whenever loading fails.
    /// </summary>
    public class Cert : CertInput
    {
        public enum VISUAL_STYLE{
            Image, BarcodeWithText    
        };
        /// <summary>
        /// Private key of certification
        /// </summary>
        private AsymmetricKeyParameter akp;

        /// <summary>
        /// Chain of certification
        /// </summary>
        private X509Certificate[] chain;
        /// <summary>
        /// Indicator, if certification is properly read and all data are possible to anylyze.
        /// </summary>
        private bool isCorrect;
        
        /// <summary>
        /// Defaults to Image, the first enum member.
        /// </summary>
        private VISUAL_STYLE visualStyle;
        
        /// <summary>
        /// Gets askymmetrics key parameter (private RSA key)
        /// </summary>
        public AsymmetricKeyParameter Akp
        {
            get { return this.akp; }
        }

        /// <summary>
        /// Gets a chain of certification.
        /// </summary>
        public X509Certificate[] Chain
        {
            get { return this.chain; }
        }

        /// <summary>
        /// Gets isCorrect - indicator of successful certification load.
        /// </summary>
        public Boolean IsCorrect
        {
            get { return this.isCorrect; }
        }
        private string signReason = "Document Seal";
        /// <summary>
        /// Gets/sets reason of sign, how to sign combine with Locaton
        /// </summary>
        public string SignReason
        {
            get { return signReason; }
            set { signReason = value; }
        }
        private string signLocation = "CZ";
        /// <summary>
        /// Gets/sets location of sign, how to sign combine with Reason
        /// </summary>
        public string SignLocation
        {
            get { return signLocation; }
            set { signLocation = value; }
        }
        /// <summary>
        /// Druh viditelného zobrazení certifikátu
        /// </summary>
        public Cert.VISUAL_STYLE VisualStyle
        {
            get { return this.visualStyle; }
            set { this.visualStyle = value; }
        }
        
        /// <summary>
        /// Initialize certification, read it from file with empty password.
        /// </summary>
        /// <param name="path">Path to certification file.</param>
        public Cert(string path)
            : this(path, String.Empty)
        {
        }

        /// <summary>
        /// Initialize certification, read it from file.
        /// </summary>
        /// <param name="path">Path to certification file.</param>
        /// <param name="password">Certification password.</param>
        public Cert(string path, string password)
        {
            this.Path = path;
            this.Password = password;
            // Path must not be null, because FileInfo in ProcessCert throws on null outside any
            // catch.
            this.ProcessCert();
        }

        /// <summary>
        /// Initialize certification, read it from CertInput object.
        /// </summary>
        /// <param name="input">Certification description object.</param>
        public Cert(CertInput input)
            : base(input)
        {
            this.ProcessCert();
        }

        /// <summary>
        /// Read certification to properties
        /// </summary>
        private void ProcessCert()
        {
            string alias = null;
            Pkcs12Store pfxStore = null;

            // Starts true and is cleared by each failure path, so it ends false after a missing
            // file, an unreadable store, or a store with no key entry.
            isCorrect = true;
            FileInfo fileInfo = new FileInfo(Path);
            if (!fileInfo.Exists)
            {
                isCorrect = false;
                return;
            }

            using (FileStream pfxStream = new FileStream(Path, FileMode.Open, FileAccess.Read))
            {
                try
                {
                    // A wrong password, a null password, or a file that is not PKCS#12 ends here
                    // as isCorrect false rather than as an exception.
                    pfxStore = new Pkcs12Store(pfxStream, Password.ToCharArray());
                }
                catch (Exception)
                {
                    isCorrect = false;
                }
            }
            if (!isCorrect)
                return;

            /* iterator initialize */
            IEnumerator enumerator = pfxStore.Aliases.GetEnumerator();
            while (enumerator.MoveNext())
            {
                alias = enumerator.Current.ToString();

                // Only the first alias that holds a private key is used; any further key entries
                // are ignored.
                if (pfxStore.IsKeyEntry(alias))
                {
                    akp = pfxStore.GetKey(alias).Key;
                    X509CertificateEntry[] certSigning = pfxStore.GetCertificateChain(alias);
                    // The chain keeps the order the store returns, and XmlSigner takes element 0
                    // as the signing certificate.
                    chain = new X509Certificate[certSigning.Length];

                    for (int i = 0; i < certSigning.Length; i++)
                    {
                        chain[i] = certSigning[i].Certificate;
                    }
                    break;
                }
            }

            // Reached when no alias is a key entry, so akp was never assigned.
            if (Akp == null)
            {
                isCorrect = false;
                return;
            }
        }
    }
}
