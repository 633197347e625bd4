// STAND-IN: the obfuscator's string table. The shipped assemblies replaced string literals with
// calls into this table; its contents are not part of these sources and are not decoded here.
// Each call returns a marker that names the number (for example "[hidden:2058]"), never a text.
namespace e5d1OZESgxkHKTAiuF
{
	internal static class eqqrt5LE3cVaS2s6Kr
	{
		internal static string e8Z2cyNK3(int n)
		{
			return "[hidden:" + n + "]";
		}
	}
}

namespace Shared.Core.Common
{
	// STAND-IN: a hidden string of the same table, read as a property.
	internal static class Translate
	{
		internal static string Key469
		{
			get { return e5d1OZESgxkHKTAiuF.eqqrt5LE3cVaS2s6Kr.e8Z2cyNK3(469); }
		}
	}
}
