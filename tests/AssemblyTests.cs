/*
 * Checks the assembly attribute readers and the settings and temp folders against a known test
 * assembly. Also checks that machine fingerprints repeat, and that system information serializes
 * into the feedback XML namespace.
 */
using System.IO;
using System.Xml.Serialization;
using Shared.Assembly;
using Xunit;

namespace Tests
{
	public class PathsTests
	{
		[Fact]
		public void AssemblyAttributesAndFoldersAreRead()
		{
			var assembly = typeof(MELLAZO.XmlValidator.ValidatorForm).Assembly;
			Assert.Equal("CityGML XmlValidator", Paths.GetAssemblyProduct(assembly));
			Assert.Equal("MELLAZO", Paths.GetAssemblyCompany(assembly));
			Assert.Equal("1.0.0", Paths.GetAssemblyVersion(assembly));
			// With the second argument set, the version gains the revision as its fourth part.
			Assert.Equal("1.0.0.1", Paths.GetAssemblyVersion(assembly, true));
			Assert.Equal(1, Paths.GetAssemblyRevision(assembly));
			// A null assembly gives -1 as its revision and an empty title instead of throwing.
			Assert.Equal(-1, Paths.GetAssemblyRevision(null));
			Assert.Equal("", Paths.GetAssemblyTitle(null));
			Assert.True(Directory.Exists(Paths.UserSettingsPath));
			Assert.True(Directory.Exists(Paths.GlobalSettingsPath));
			Assert.StartsWith(Path.GetTempPath(), Paths.ProductTempPath);
		}
	}

	public class FingerprintTests
	{
		[Fact]
		public void FingerprintsAreStableHashes()
		{
			string withMac = Fingerprint.ValueWithMac();
			Assert.False(string.IsNullOrEmpty(withMac));
			Assert.Equal(withMac, Fingerprint.ValueWithMac());
			// A fingerprint must repeat on the same machine, and the variant without MAC, video
			// and disk must differ from the one with MAC.
			Assert.NotEqual(withMac, Fingerprint.ValueWithoutMacVideoDisk());
		}
	}

	public class SystemInformationTests
	{
		[Fact]
		public void SystemInformationIsWrittenInTheFeedbackNamespace()
		{
			var writer = new StringWriter();
			new XmlSerializer(typeof(SystemInformation)).Serialize(writer, new SystemInformation());
			Assert.Contains("http://www.renrodor.de/COMPACT_FEEDBACK_MESSAGE", writer.ToString());
			Assert.Contains("<Processor", writer.ToString());
		}
	}
}
