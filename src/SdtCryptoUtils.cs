/*
 * Creates an enveloped RSA XML signature over a whole document and places it inside a chosen
 * element, optionally embedding the signing certificate. Failures come back as an empty string
 * with gxTpr_Errmsg set rather than as exceptions, so callers need to check that property.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using GeneXus.Application;
namespace GeneXus.Programs
{
	public class SdtCryptoUtils
	{
		public SdtCryptoUtils( IGxContext context )
		{
		}

		public bool gxTpr_Includebase64cert { get; set; }
		public string gxTpr_Errmsg { get; set; } = "";

		// Signs the document as an enveloped XML signature and appends it to the first element named tag;
		// on failure returns "" with the message in gxTpr_Errmsg.
		public string signxml1( string xml, string tag, object certificate, bool preserveWhitespace )
		{
			gxTpr_Errmsg = "";
			try
			{
				X509Certificate2 cert = (X509Certificate2)certificate;
				XmlDocument doc = new XmlDocument { PreserveWhitespace = preserveWhitespace };
				doc.LoadXml(xml);
				SignedXml signed = new SignedXml(doc) { SigningKey = cert.GetRSAPrivateKey() };
				// The empty URI signs the whole document. The enveloped transform leaves the
				// Signature element out of the digest, so appending it afterwards keeps the
				// signature valid.
				Reference reference = new Reference("");
				reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
				signed.AddReference(reference);
				if ( gxTpr_Includebase64cert )
				{
					signed.KeyInfo.AddClause(new KeyInfoX509Data(cert));
				}
				signed.ComputeSignature();
				// GetXml builds the element in another document, so it must be imported first. If
				// no element matches tag, the first item is null and the resulting exception ends
				// in the catch.
				doc.GetElementsByTagName(tag)[0].AppendChild(doc.ImportNode(signed.GetXml(), true));
				return doc.OuterXml;
			}
			catch ( Exception e )
			{
				gxTpr_Errmsg = e.Message;
				return "";
			}
		}
	}
}
