/*
 * Signs an XML document with a certificate from the local machine's personal certificate store and
 * returns either the signed text or an error message. execute resets the fields through
 * initialize, stores the input, and runs executePrivate. Results come back through fields that
 * execute copies into its out parameters. Main wraps this for the command line, and executeSubmit
 * runs a separate instance on the thread pool.
 */
using GeneXus.Application;
using GeneXus.Procedure;
using GeneXus.Metadata;
using GeneXus.Cryptography;
using GeneXus.Utils;
using GeneXus.Data.NTier;
using GeneXus.Resources;
using System;
using GeneXus.Programs;
namespace GeneXus.Programs
{
	public class afirmarxml : GXProcedure
	{
		public afirmarxml( )
		{
			context = new GxContext( );
			DataStoreUtil.LoadDataStores(context);
			IsMain = true;
			context.SetDefaultTheme("Classic");
		}

		public afirmarxml( IGxContext context )
		{
			this.context = context;
			IsMain = false;
		}

		public void release( )
		{
		}

		/// <summary>
		/// Reads the XML from the file named by the first argument. The signed XML goes to standard
		/// output with exit code 0, or the error text goes to standard error with exit code 1.
		/// </summary>
		public static int Main( string[] args )
		{
			new afirmarxml().execute( System.IO.File.ReadAllText(args[0]), out string XMLFirmado, out bool error, out string FEError);
			if ( error )
			{
				Console.Error.WriteLine(FEError);
				return 1;
			}
			Console.WriteLine(XMLFirmado);
			return 0;
		}

		public void execute( string aP0_Xml ,
		                     out string aP1_XMLFirmado ,
		                     out bool aP2_error ,
		                     out string aP3_FEError )
		{
			initialize();
			AV14Xml = aP0_Xml;
			executePrivate();
			aP1_XMLFirmado = AV15XMLFirmado;
			aP2_error = AV10error;
			aP3_FEError = AV11FEError;
		}

		/// <summary>
		/// The queued instance gets its own fields, so its signed output and error are not returned
		/// to this caller.
		/// </summary>
		public void executeSubmit( string aP0_Xml )
		{
			afirmarxml objafirmarxml;
			objafirmarxml = new afirmarxml();
			objafirmarxml.context.SetSubmitInitialConfig(context);
			objafirmarxml.initialize();
			objafirmarxml.AV14Xml = aP0_Xml;
			System.Threading.ThreadPool.QueueUserWorkItem( new System.Threading.WaitCallback(executePrivateCatch), objafirmarxml);
		}

		private void executePrivateCatch( object stateInfo )
		{
			try
			{
				((afirmarxml)stateInfo).executePrivate();
			}
			catch ( Exception e )
			{
				GXUtil.SaveToEventLog("Design", e);
				throw;
			}
		}

		void executePrivate( )
		{
			try
			{
				// Asks the crypto helper to embed the base64 certificate in the signature.
				AV8CryptoUtils.gxTpr_Includebase64cert = true;
				AV12newline = "\r";
				AV13empty = "";
				// Removes every carriage return, so CRLF line endings become LF before signing.
				AV14Xml = StringUtil.StringReplace( AV14Xml, AV12newline, AV13empty);
				System.Security.Cryptography.X509Certificates.X509Certificate2 certificado1 = null;
				System.Security.Cryptography.X509Certificates.X509Store x509Store = null;
				try
				{
					// The second Find narrows the result of the first, and the loop keeps only the
					// first match. If nothing matches, certificado1 stays null and is passed to
					// signxml1 unchanged.
					x509Store = new System.Security.Cryptography.X509Certificates.X509Store(System.Security.Cryptography.X509Certificates.StoreName.My,System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine);
					x509Store.Open(System.Security.Cryptography.X509Certificates.OpenFlags.OpenExistingOnly);
					foreach ( System.Security.Cryptography.X509Certificates.X509Certificate2 certificado in x509Store.Certificates.Find(System.Security.Cryptography.X509Certificates.X509FindType.FindBySerialNumber, "x", false).Find(System.Security.Cryptography.X509Certificates.X509FindType.FindBySerialNumber, "y", false) )
					{
						certificado1 = certificado;
						break;
					}
				}
				finally
				{
					if (x509Store != null)
					{
						x509Store.Close();
					}
				}
				AV16anyobject = certificado1;
				AV15XMLFirmado = AV8CryptoUtils.signxml1( AV14Xml, "CFE", AV16anyobject, false);
				// A non-empty Errmsg from the helper marks the run as failed.
				if ( StringUtil.StrCmp(AV8CryptoUtils.gxTpr_Errmsg, "") != 0 )
				{
					AV11FEError = AV8CryptoUtils.gxTpr_Errmsg;
					AV10error = true;
				}
			}
			catch ( Exception e )
			{
				// On any exception the signed output is cleared, and the error message holds the
				// input XML followed by the full exception text.
				AV15XMLFirmado = "";
				AV11FEError = e.ToString();
				AV11FEError = "CFE DE Entrada : " + AV14Xml + " Error: " + AV11FEError;
				AV10error = true;
			}
			cleanup();
		}

		public void cleanup( )
		{
			CloseOpenCursors();
			// Connections are closed only for an instance built on a caller's context.
			if ( ! IsMain )
			{
				context.CloseConnections();
			}
			exitApplication();
		}

		protected void CloseOpenCursors( )
		{
		}

		public override void initialize( )
		{
			AV8CryptoUtils = new SdtCryptoUtils(context);
			AV12newline = "";
			AV13empty = "";
			AV14Xml = "";
			AV15XMLFirmado = "";
			AV16anyobject = new object();
			AV11FEError = "";
			context.Gx_err = 0;
		}

		bool AV10error ;
		string AV14Xml ;
		string AV15XMLFirmado ;
		string AV12newline ;
		string AV13empty ;
		string AV11FEError ;
		object AV16anyobject ;
		SdtCryptoUtils AV8CryptoUtils ;
	}
}
