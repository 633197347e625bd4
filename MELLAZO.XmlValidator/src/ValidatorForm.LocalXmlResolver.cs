/*
 * Serves schema references that point at non-file URIs from local folders beside the program, so
 * imports and includes resolve from disk. ValidationMethod builds one resolver per run from the
 * schema combo index; GetEntity looks up the URI's last path segment there and falls back to
 * standard URL resolution otherwise.
 */
namespace MELLAZO.XmlValidator {

    using System;
    using System.Xml;
    using System.IO;
    using System.Reflection;

    public partial class ValidatorForm {

        public class LocalXmlResolver : XmlUrlResolver {

            /// <summary>
            /// Combo index of the run: 0 selects the SchemaV1 folder, any other value SchemaV2.
            /// </summary>
            private readonly int _iSchemaVersion;

            public LocalXmlResolver(int iSchemaVersion) {
                _iSchemaVersion = iSchemaVersion;
            }

            public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn) {

                object rv = null;
                if (!absoluteUri.IsFile) {

                    Uri uri = new Uri(Assembly.GetExecutingAssembly().Location);
                    string strSchemaPath = Path.Combine(Path.GetDirectoryName(uri.LocalPath), _iSchemaVersion == 0 ? "SchemaV1" : "SchemaV2");
                    // Only the last segment is matched, searched recursively, e.g. a URI ending in
                    // /x/y.xsd looks for y.xsd anywhere below the folder.
                    rv = FindFile(absoluteUri.Segments[absoluteUri.Segments.Length - 1], strSchemaPath);
                }
                if (rv == null) {
                    rv = base.GetEntity(absoluteUri, role, ofObjectToReturn);
                }
                return rv;
            }

            private FileStream FindFile(string strFilename, string strDirectory) {

                DirectoryInfo dir = new DirectoryInfo(strDirectory);
                FileInfo[] fis = dir.GetFiles(strFilename, SearchOption.AllDirectories);

                // The first match is opened read-only; with none, null makes GetEntity fall back
                // to the base resolver.
                if (fis.GetLength(0) > 0) {
                    return new FileStream(fis[0].FullName, FileMode.Open, FileAccess.Read);
                }

                return null;
            }
        }
    }
}
