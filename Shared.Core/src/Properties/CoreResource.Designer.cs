using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;
namespace Shared.Core.Properties
{
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
	[DebuggerNonUserCode]
	public class CoreResource
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal CoreResource()
		{
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (CoreResource.resourceMan == null)
				{
					CoreResource.resourceMan = new ResourceManager("Shared.Core.Properties.CoreResource", typeof(CoreResource).Assembly);
				}
				return CoreResource.resourceMan;
			}
		}
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return CoreResource.resourceCulture;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				CoreResource.resourceCulture = value;
			}
		}
		public static string STR_AuthFileNotFound
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return CoreResource.ResourceManager.GetString(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(2070), CoreResource.resourceCulture);
			}
		}
		public static string STR_FailedToFetchServerCert
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return CoreResource.ResourceManager.GetString(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(2114), CoreResource.resourceCulture);
			}
		}
		public static string STR_InvalidAuthFile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return CoreResource.ResourceManager.GetString(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(2172), CoreResource.resourceCulture);
			}
		}
		public static string STR_InvalidProfile
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return CoreResource.ResourceManager.GetString(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(2214), CoreResource.resourceCulture);
			}
		}
		public static string STR_InvalidServerUrl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return CoreResource.ResourceManager.GetString(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(2254), CoreResource.resourceCulture);
			}
		}
		public static string STR_ProfileDirectoryNotFound
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return CoreResource.ResourceManager.GetString(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(2298), CoreResource.resourceCulture);
			}
		}
		public static string STR_ProfileNameEmpty
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return CoreResource.ResourceManager.GetString(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(2358), CoreResource.resourceCulture);
			}
		}
		public static string STR_ServerCertNotFound
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return CoreResource.ResourceManager.GetString(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(2402), CoreResource.resourceCulture);
			}
		}
		public static string STR_SettingsNotFound
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return CoreResource.ResourceManager.GetString(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(2450), CoreResource.resourceCulture);
			}
		}
		public static string STR_UnsupportedPath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return CoreResource.ResourceManager.GetString(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(2494), CoreResource.resourceCulture);
			}
		}
	}
}
