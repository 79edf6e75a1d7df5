using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Security;

using LANBETRO.Exceptions;
using LANBETRO.Utility.Cryptography;

namespace LANBETRO.Utility.Xml
{
    /// <summary>
    ///  Třída reprezentuje základní funkcionalitu podpisu a verifikace podpisu xml dokumnetů.
    ///  Slouží pro podepisování a verifikování xml dokumentů pomocí certiifkátu.
    /// </summary>
    /// <remarks>
    /// Pro podepisování xml dokumentů byl navržen tento dokument <see cref="http://www.w3.org/TR/xmldsig-core/"/>
    ///  </remarks>
    public class XmlSigner
    {
        /// <summary>
        /// Privátní klíč RSA
        /// </summary>
        RSA privateRSA;

        /// <summary>
        /// Certifikát pro příslušný privátní klíč, který je již v trusted storu a je možné generovat svůj vlastní podpis.
        /// </summary>
        private X509Certificate2 cert2;

        /// <summary>
        /// Sestaví třídu pro podepisování XML pomocí důvěřeného úložiště certifikátů.
        /// </summary>
        /// <param name="keyContainerName">Jméno uloženého certifikátu označující daný certifikát.</param>
        public XmlSigner(string keyContainerName)
        {
            // The local shadows the field, which is assigned only inside SetStandardCert. The
            // current user store is searched before the local machine store.
            var cert2 = GetCertificateFromStore(keyContainerName
            , StoreLocation.CurrentUser);
            if (cert2 == null)
            {
                cert2 = GetCertificateFromStore(keyContainerName
                    , StoreLocation.LocalMachine);
            }

            // Throws IncorectCertException when neither store has a match.
            SetStandardCert(cert2);
        }

        /// <summary>
        /// Sestaví třídu pro podepisování XML pomocí certifikátu v předaném formátu X509 Certificate 2.
        /// </summary>
        /// <param name="cert">Certifikát v &lt;see cref="System.Security.Cryptography.X509Certificates.X509Certificate2"&gt;standardním formátu&lt;/see&gt;</param>
        public XmlSigner(X509Certificate2 cert)
        {
            SetStandardCert(cert);
        }

        /// <summary>
        /// Sestaví třídu pro podepisování XML pomocí certifikátu v předaném formátu Cert.
        /// </summary>
        /// <param name="cert">Certifikát ve formátu Cert</param>
        public XmlSigner(Cert cert)
        {
            if (cert == null || !cert.IsCorrect)
            {
                throw new IncorectCertException("Chybný certifikát.");
            }

            // The first chain entry becomes the certificate placed in KeyInfo and the one used to
            // verify after signing.
            this.cert2 = new X509Certificate2(cert.Chain[0].GetEncoded());
            // The cast requires an RSA key with CRT parameters; any other key type throws
            // InvalidCastException.
            privateRSA = DotNetUtilities.ToRSA((RsaPrivateCrtKeyParameters)cert.Akp);
        }

        /// <summary>
        /// Metoda podepisuje dodaný xml dokument a následně jej verifikuje.
        /// </summary>
        /// <param name="xmlDoc">Odkaz na xml dokument ve formě <see cref="System.Xml.XmlDocument"/></param>
        /// <returns>Funkce vrací informaci o tom, zda podpis proběhl v pořádku a xml je validní.</returns>
        public bool SignByCert(XmlDocument xmlDoc)
        {
            if (xmlDoc == null || xmlDoc.OuterXml.Length <= 0)
            {
                throw new ArgumentNullException("xmlDoc");
            }

            if (privateRSA == null)
            {
                throw new ArgumentNullException("privateRSA");
            }

            // Verification runs straight after signing with the certificate's public key, so a
            // private key that does not belong to cert2 shows up as a false result here.
            SignByCert(xmlDoc, privateRSA);
            return VerifySignature(xmlDoc);
        }

        /// <summary>
        /// Verifikuje podpis v zadaném xml dokumentu.
        /// </summary>
        /// <param name="xmlDoc">Odkaz na xml dokument ve formě <see cref="System.Xml.XmlDocument"/></param>
        /// <returns>Funkce vrací informaci o tom, zda podpis proběhl v pořádku studijní doklad je validní.</returns>
        public bool VerifySignature(XmlDocument xmlDoc)
        {
            if (xmlDoc == null || xmlDoc.OuterXml.Length <= 0)
            {
                throw new ArgumentNullException("xmlDoc");
            }
            // Checks against the public key of cert2, not against the certificate embedded in the
            // document's KeyInfo.
            RSA key = (RSACryptoServiceProvider)cert2.PublicKey.Key;
            return VerifyByCert(xmlDoc, key);
        }

        /// <summary>
        /// Funkce podepíše xml dokument předaný odkazem privátním klíčem.
        /// </summary>
        /// <remarks>
        /// Postup podepisování xml je tento:
        /// 1. Vytvořím instanci XmlDocument s plným jménem souboru,
        /// 2. Vytvořím instanci SignedXmlDocument a předám ji instanci XmlDocumentu,
        ///3. Nastavím SigningKey této instance na ten, který je v certifikátu,
        ///4. Nastavím metodu s jakou budu počítat hash (Canonicalization method)
        ///5. Vytvořím novou SignedInfo a přiřadím ji tuto hodnotu do SignedDocument,
        ///6. Vytvořím novou instanci objektu Reference. Předám instanci objektu XmlDocument, nastavím referenční uri,
        ///6.1 Nastavím typ Transform will be enveloped ve smyslu envelope ~ obálka
        ///7. Přidám Reference objekt, který jsme vytvořily do objektu SignedDocument,
        ///8. Vytvořím novou instanci objektu KeyInfo, 
        ///8.1 Nastavíme hodnotu KeyInfo na Certifikát, který máme načtený.
        ///8.2 Přiřadím KeyInfo objekt do objektu SignedDocument,
        ///9. Zavolám metodu ComputeSignature na getSigningDocument objektu a tím dokument podepíšu.
        ///10. Získám XmlElement a tím uložím dokument podepsaný certfikátem.
        ///11. Proces podpisu xml.
        ///</remarks>
        /// <param name="xmlDoc">Odkaz na načtený xml dokument k podpisu.</param>
        /// <param name="key">Privátní klíč z certifikátu k podpisu xml dokumentu.</param>
        private void SignByCert(XmlDocument xmlDoc, RSA key)
        {
            SignedXml signedXmlDoc = new SignedXml(xmlDoc);
            signedXmlDoc.SigningKey = key;

            // Inclusive canonical XML without comments; verification must canonicalize the same
            // way.
            signedXmlDoc.SignedInfo.CanonicalizationMethod = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";

            // Create a reference to be signed
            Reference reference = new Reference("");

            // The empty URI references the whole document. The enveloped transform leaves the
            // Signature element out of the digest, which is why it can be appended to the document
            // afterwards without breaking the signature.
            reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());

            signedXmlDoc.AddReference(reference);

            KeyInfo keyInfo = new KeyInfo();
            keyInfo.AddClause(new KeyInfoX509Data(cert2));

            signedXmlDoc.KeyInfo = keyInfo;

            // Compute the signature.
            signedXmlDoc.ComputeSignature();

            // Retrieve the value of the "Signature" element in the "SignedXml" object.
            XmlElement xmlDigitalSignature = signedXmlDoc.GetXml();

            // Append the element to the XML document.
            xmlDoc.DocumentElement.AppendChild(xmlDigitalSignature);
        }

        /// <summary>
        /// Funkce verifikuje xml pomocí předaného XmlDocumenu a privátního klíče
        /// </summary>
        /// <remarks>Postup při verifikaci podpisu je následující:
        /// 1. Načtu <see cref="XmlDocument"/> a vytvoří instanci SignedXMl,</br>
        /// 2. Nastavím instanci SignedXMl - předám XmlDocument,</br>
        /// 3. Získám element XML. Pokud jsou všechny elementu čisté, chytnu pouze první,</br>
        /// 4. Načtu získaný element z XmlElementu, </br>
        /// 5. Kontroluju RSA klíč, který mám k dispozici.</br>
        /// </remarks>
        /// <param name="xmlDoc">Odkaz načtený <see cref="System.Xml.XmlDocument">XMLDocument</see></param>
        /// <param name="key">Předaný RSA privátní klíč.</param>
        /// <returns>Informaci o tom, zda proběhla verifikace xml dokumentu v pořádku.</returns>
        private bool VerifyByCert(XmlDocument xmlDoc, RSA key)
        {
            SignedXml signedXml = new SignedXml(xmlDoc);
            // Find the "Signature" node and create a new XmlNodeList object.
            XmlNodeList nodeList = xmlDoc.GetElementsByTagName("Signature");
            
            // The search matches the element name "Signature" anywhere in the document. A document
            // that already held such an element before signing therefore has two and throws here,
            // and a prefixed name such as ds:Signature is not matched.
            if(nodeList == null || nodeList.Count <= 0){
                throw new CryptographicException("Nenalezena sekce podpisu (Signature)!");
            }
            if(nodeList.Count > 1){
                throw new CryptographicException("Nalezeno více sekcí podpisu (Signature)!");
            }

            signedXml.LoadXml((XmlElement)nodeList[0]);

            // Check the signature and return the result.                                             
            return signedXml.CheckSignature(key);
        }

        /// <summary>
        /// Metoda pro nastavení všech parametrů podpisu, které jsou předány v objektu certifikátu
        /// </summary>
        /// <param name="cert">Certifikát ve formátu X509 Certificate 2</param>
        private void SetStandardCert(X509Certificate2 cert)
        {
            if (cert == null)
            {
                throw new IncorectCertException("Chybný certifikát.");
            }

            this.cert2 = cert;
            // A certificate without a private key leaves privateRSA null. Construction still
            // succeeds, and the public SignByCert then throws ArgumentNullException.
            this.privateRSA = (RSACryptoServiceProvider)this.cert2.PrivateKey;
        }

        /// <summary>
        /// Získává certifikát z oblasti obsahující trusted certifikáty.
        /// </summary>
        /// <remarks>Pokud neexistuje, vrací <c>NULL</c> .</remarks>
        /// <param name="certName">Název certifikátu.</param>
        /// <param name="location">Lokace certifikátu.</param>
        /// <returns>Certifikát ve formátu <see cref="X509Certificate2"/>.</returns>
        private X509Certificate2 GetCertificateFromStore(string certName, StoreLocation location)
        {
            // Get the certificate store for the given location.
            X509Store store = new X509Store(location);
            try
            {
                store.Open(OpenFlags.ReadOnly);

                // Place all certificates in an X509Certificate2Collection object.
                // get certificates from store and filter them by subject name
                X509Certificate2Collection certCollection = store.Certificates;

                // FindBySubjectName matches part of the subject name, and validOnly false keeps
                // expired or untrusted certificates. When several fit, the first match wins.
                X509Certificate2Collection currentCerts = certCollection.Find(X509FindType.FindBySubjectName, certName, false);

                if (currentCerts.Count == 0)
                {
                    return null;
                }
                return currentCerts[0]; // nejaky aktualni certifikat (volba prvniho)
            }
            finally
            {
                // Runs on every exit, including the early null return.
                store.Close();
            }
        }
    }
}
