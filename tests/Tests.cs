/*
 * Tests check XML signing through the afirmarxml procedure and through SdtCryptoUtils.signxml1,
 * using one PFX certificate loaded from cert.pfx.
 */
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;
using GeneXus.Application;
using GeneXus.Programs;
using Xunit;

public class Tests
{
	const string Cfe = "<CFE><Dato>1</Dato></CFE>";
	/// <summary>
	/// Static, so the PFX file is read once and the same certificate is shared by every test.
	/// </summary>
	static readonly X509Certificate2 Cert = new X509Certificate2("cert.pfx", "test");

	[Fact]
	public void ProcedureReportsMissingCertificate()
	{
		new afirmarxml(new GxContext()).execute("<CFE>\r\n</CFE>", out string signedXml, out bool error, out string message);
		Assert.True(error);
		Assert.Equal("", signedXml);
		Assert.NotEqual("", message);
	}

	[Fact]
	public void SignsWithCertificate()
	{
		var crypto = new SdtCryptoUtils(new GxContext()) { gxTpr_Includebase64cert = true };
		var doc = new XmlDocument();
		doc.LoadXml(crypto.signxml1(Cfe, "CFE", Cert, false));
		Assert.Equal("", crypto.gxTpr_Errmsg);
		var signed = new SignedXml(doc);
		// The test relies on the Signature element being appended as the root element's last
		// child.
		signed.LoadXml((XmlElement)doc.DocumentElement.LastChild);
		// Passing true checks only the signature value and skips certificate chain validation, so
		// a self-signed test certificate passes.
		Assert.True(signed.CheckSignature(Cert, true));
		Assert.Equal(System.Convert.ToBase64String(Cert.RawData), doc.GetElementsByTagName("X509Certificate", SignedXml.XmlDsigNamespaceUrl)[0].InnerText);
	}

	[Fact]
	public void LeavesCertificateOutUnlessAsked()
	{
		Assert.DoesNotContain("X509Data", new SdtCryptoUtils(new GxContext()).signxml1(Cfe, "CFE", Cert, false));
	}

	[Theory]
	[InlineData(false, "CFE")]
	[InlineData(true, "Missing")]
	public void FailuresReturnEmpty(bool withCertificate, string tag)
	{
		var crypto = new SdtCryptoUtils(new GxContext());
		// Either case must return an empty string: a valid tag with no certificate, or a
		// certificate with a tag absent from the XML.
		Assert.Equal("", crypto.signxml1(Cfe, tag, withCertificate ? Cert : null, false));
		Assert.NotEqual("", crypto.gxTpr_Errmsg);
	}
}
