// Stand-in for the GeneXus runtime, which no registry serves: only the members that src/ calls.
using System;
using GeneXus.Application;
namespace GeneXus.Metadata { }
namespace GeneXus.Cryptography { }
namespace GeneXus.Resources { }
namespace GeneXus.Application
{
	public interface IGxContext
	{
		int Gx_err { get; set; }
		void SetDefaultTheme( string theme );
		void SetSubmitInitialConfig( IGxContext context );
		void CloseConnections( );
	}

	public class GxContext : IGxContext
	{
		public int Gx_err { get; set; }
		public void SetDefaultTheme( string theme ) { }
		public void SetSubmitInitialConfig( IGxContext context ) { }
		/// <summary>
		/// Empty in this stub, whereas the GeneXus runtime closes the context's open database
		/// connections.
		/// </summary>
		public void CloseConnections( ) { }
	}
}
namespace GeneXus.Procedure
{
	public abstract class GXProcedure
	{
		protected IGxContext context;
		protected bool IsMain;
		public abstract void initialize( );
		protected void exitApplication( ) { }
	}
}
namespace GeneXus.Data.NTier
{
	public static class DataStoreUtil
	{
		public static void LoadDataStores( IGxContext context ) { }
	}
}
namespace GeneXus.Utils
{
	public static class StringUtil
	{
		public static string StringReplace( string s, string from, string to ) => s.Replace(from, to);
		public static int StrCmp( string a, string b ) => string.CompareOrdinal(a, b);
	}

	public static class GXUtil
	{
		public static void SaveToEventLog( string source, Exception e ) => Console.Error.WriteLine(source + ": " + e);
	}
}
