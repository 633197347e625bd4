/*
 * Reads manifest resources from the entry assembly. BuildResourceName joins cleaned name segments
 * into a resource name. GetBinaryResourceStream opens a resource stream, and SaveBinaryResource
 * and GetTextResource both use it. GetLocalizedTextResource picks a culture-specific resource name
 * and then calls GetTextResource.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
namespace Shared.Core.Utils
{
	using Assembly = System.Reflection.Assembly;

	public static class ResourceHelper
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static string CleanupResourcePathSegment(string strSegment)
		{
			// Slashes become dots and outer dots are trimmed, so "/Data/Files/" gives
			// "Data.Files". A null input or an all-dot input gives null.
			string strCleaned = strSegment?.Replace('/', '.').Replace('\\', '.').Trim('.');
			if (string.IsNullOrEmpty(strCleaned))
			{
				return null;
			}
			return strCleaned;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string BuildResourceName(string strNamespace, string strDir, string strFilename)
		{
			List<string> list = new List<string>();
			list.Add(CleanupResourcePathSegment(strNamespace));
			list.Add(CleanupResourcePathSegment(strDir));
			list.Add(CleanupResourcePathSegment(strFilename));
			// Null segments are dropped so a missing directory leaves no empty slot between
			// separators.
			list.RemoveAll(strSegment => strSegment == null);
			return string.Join(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(136), list);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Stream GetBinaryResourceStream(string strResource)
		{
			// Looks in the entry assembly, not in this library. A missing name raises a plain
			// Exception instead of returning null. The caller must dispose the stream.
			Stream manifestResourceStream = Assembly.GetEntryAssembly().GetManifestResourceStream(strResource);
			if (manifestResourceStream == null)
			{
				throw new Exception(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(1944));
			}
			return manifestResourceStream;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SaveBinaryResource(string strResource, string strFilename)
		{
			using (Stream binaryResourceStream = GetBinaryResourceStream(strResource))
			{
				// FileMode.Create overwrites any existing file at strFilename.
				using (Stream stream = new FileStream(strFilename, FileMode.Create, FileAccess.Write))
				{
					CoreTools.CopyStream(binaryResourceStream, stream);
				}
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetLocalizedTextResource(string strResource, string strExtension)
		{
			// Removes the last occurrence of strExtension and any trailing dots, so
			// "Docs.help.txt" with "txt" gives "Docs.help".
			string strBaseName = CoreTools.ReplaceLastInstance(strResource, strExtension, "").TrimEnd('.');
			// The culture is read from the calling thread, so the choice can differ between
			// threads. A culture name with the prefix picks one suffix, and any other name picks
			// the other.
			if (Thread.CurrentThread.CurrentCulture.Name.StartsWith(e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(2000)))
			{
				strResource = strBaseName + e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(2008) + strExtension;
			}
			else
			{
				strResource = strBaseName + e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(2020) + strExtension;
			}
			return GetTextResource(strResource);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string GetTextResource(string strResource)
		{
			using (Stream binaryResourceStream = GetBinaryResourceStream(strResource))
			{
				// StreamReader uses its default encoding detection. Disposing the reader also
				// closes the resource stream.
				using (StreamReader streamReader = new StreamReader(binaryResourceStream))
				{
					return streamReader.ReadToEnd();
				}
			}
		}
	}
}
