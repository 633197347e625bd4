/*
 * Resolves the per-machine, per-user and temporary folders named after the running application's
 * company and title attributes. It also holds helpers that read assembly metadata and give
 * Everyone full control of a file or folder. Each path getter first tries the entry assembly, then
 * the calling assembly, then the executing assembly. As a last resort it uses the company of the
 * assembly that holds Paths on its own. Errors on the way are ignored, and the first result is
 * cached in a static field. GlobalSettingsPath and UserSettingsPath switch to ProductTempPath as
 * the base when the special folder does not parse as an absolute URI. Only GlobalSettingsPath
 * changes the ACL of a folder it creates.
 */
using System;
using System.Reflection;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Shared.Assembly
{
    using Assembly = System.Reflection.Assembly;

    public class Paths
    {
        /// <summary>
        /// Null means not yet resolved. Once set, the value is returned as-is, even if creating the
        /// folder failed.
        /// </summary>
        private static string _GlobalSettingsPath;
        public static string GlobalSettingsPath
        {
            get
            {
                if (_GlobalSettingsPath != null)
                    return _GlobalSettingsPath;
                string path = "";
                string sDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

                // An absolute URI check on the common data folder; any other result makes
                // ProductTempPath the base instead.
                Uri uri = new Uri(sDir);
                if (!uri.IsAbsoluteUri)
                {
                    sDir = ProductTempPath;
                }

                try
                {
                    // The title gets a trailing backslash, so the result ends in "\". If
                    // GetEntryAssembly returns null, both names are "". Path.Combine then treats
                    // the rooted "\" as a fresh start and returns just "\", which the next check
                    // counts as empty.
                    path = Path.Combine(
                            sDir,
                            GetAssemblyCompany(Assembly.GetEntryAssembly()),
                            GetAssemblyTitle(Assembly.GetEntryAssembly()) + "\\"
                        );
                }
                catch (Exception)
                {
                }

                try
                {
                    // Trimming backslashes catches results such as "\" that hold no real folder
                    // name.
                    if (string.IsNullOrEmpty(path.Trim('\\')))
                    {
                        path = Path.Combine(
                                sDir,
                                GetAssemblyCompany(Assembly.GetCallingAssembly()),
                                GetAssemblyTitle(Assembly.GetCallingAssembly()) + "\\"
                            );
                    }
                }
                catch (Exception)
                {
                }

                try
                {
                    if (string.IsNullOrEmpty(path.Trim('\\')))
                    {
                        path = Path.Combine(
                                sDir,
                                GetAssemblyCompany(Assembly.GetExecutingAssembly()),
                                GetAssemblyTitle(Assembly.GetExecutingAssembly()) + "\\"
                            );
                    }
                }
                catch (Exception)
                {
                }

                if (string.IsNullOrEmpty(path.Trim('\\')))
                {
                    // This last fallback is the company name alone. It has no base folder, so it
                    // is a path relative to the current directory.
                    path = GetAssemblyCompany(typeof(Paths).Assembly) + "\\";
                }

                try
                {
                    // Permissions are widened only for a folder created here; a folder that
                    // already exists keeps its ACL. Errors are ignored, so the returned path may
                    // not exist.
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                        SetFullDirectoryPermissions(path);
                    }
                }
                catch (Exception)
                {
                }

                _GlobalSettingsPath = path;
                return _GlobalSettingsPath;
            }
        }


        private static string _UserSettingsPath;
        /// <summary>
        /// Same resolution steps as GlobalSettingsPath, but based on the roaming per-user
        /// application data folder.
        /// </summary>
        public static string UserSettingsPath
        {
            get
            {
                if (_UserSettingsPath != null)
                    return _UserSettingsPath;
                string path = "";
                string sDir = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

                var uri = new Uri(sDir);
                if (!uri.IsAbsoluteUri)
                {
                    sDir = ProductTempPath;
                }

                try
                {
                    path = Path.Combine(
                            sDir,
                            GetAssemblyCompany(Assembly.GetEntryAssembly()),
                            GetAssemblyTitle(Assembly.GetEntryAssembly()) + "\\"
                        );
                }
                catch (Exception)
                {
                }

                try
                {
                    if (string.IsNullOrEmpty(path.Trim('\\')))
                    {
                        path = Path.Combine(
                                sDir,
                                GetAssemblyCompany(Assembly.GetCallingAssembly()),
                                GetAssemblyTitle(Assembly.GetCallingAssembly()) + "\\"
                            );
                    }
                }
                catch (Exception)
                {
                }

                try
                {
                    if (string.IsNullOrEmpty(path.Trim('\\')))
                    {
                        path = Path.Combine(
                                sDir,
                                GetAssemblyCompany(Assembly.GetExecutingAssembly()),
                                GetAssemblyTitle(Assembly.GetExecutingAssembly()) + "\\"
                            );
                    }
                }
                catch (Exception)
                {
                }

                if (string.IsNullOrEmpty(path.Trim('\\')))
                {
                    path = GetAssemblyCompany(typeof(Paths).Assembly) + "\\";
                }

                try
                {
                    // The per-user folder keeps the ACL it inherits from the user's profile.
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                }
                catch (Exception)
                {
                }

                // Cached for the process even when folder creation failed.
                _UserSettingsPath = path;
                return _UserSettingsPath;
            }
        }

        private static string _TempPath;
        /// <summary>
        /// Builds the folder under the system temp path but never creates it. The parts are joined
        /// with plain backslashes, so empty company or title values leave extra backslashes in
        /// place.
        /// </summary>
        public static string ProductTempPath
        {
            get
            {
                if (_TempPath == null)
                {
                    string sDir = System.IO.Path.GetTempPath();
                    string strFilename = "";

                    try
                    {
                        strFilename = GetAssemblyCompany(Assembly.GetEntryAssembly()) + "\\" +
                                      GetAssemblyTitle(Assembly.GetEntryAssembly()) + "\\";
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        if (string.IsNullOrEmpty(strFilename.Trim('\\')))
                            strFilename = GetAssemblyCompany(Assembly.GetCallingAssembly()) + "\\" +
                                          GetAssemblyTitle(Assembly.GetCallingAssembly()) + "\\";
                    }
                    catch (Exception)
                    {
                    }

                    try
                    {
                        if (string.IsNullOrEmpty(strFilename.Trim('\\')))
                            strFilename = GetAssemblyCompany(Assembly.GetExecutingAssembly()) + "\\" +
                                          GetAssemblyTitle(Assembly.GetExecutingAssembly()) + "\\";
                    }
                    catch (Exception)
                    {
                    }

                    if (string.IsNullOrEmpty(strFilename.Trim('\\')))
                        strFilename = GetAssemblyCompany(typeof(Paths).Assembly) + "\\";

                    // TrimStart keeps Path.Combine from reading the text as rooted. For example,
                    // company "" and title "App" give "\App\". That becomes "App\", so the result
                    // is the temp path plus "App\" instead of "\App\".
                    _TempPath = Path.Combine(sDir, strFilename.TrimStart('\\'));
                }

                return _TempPath;
            }
        }
        /// <summary>
        /// Writes a new FileSecurity holding one Allow FullControl rule for the World SID. Failures
        /// are swallowed and only stop an attached debugger.
        /// </summary>
        public static void SetFullFilePermissions(string strFilename)
        {
            try
            {
                // Also erlauben bitte auf den Dateien zu arbeiten
                FileSecurity fSecurity = new FileSecurity();
                // Set the ACL access to the UI file to Everyone - Full Controll
                FileSystemAccessRule everyoneFileSystemAccessRule =
                    new FileSystemAccessRule(
                        new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                        FileSystemRights.FullControl,
                        AccessControlType.Allow
                    );
                fSecurity.SetAccessRule(everyoneFileSystemAccessRule);
                File.SetAccessControl(strFilename, fSecurity);
            }
            catch (Exception)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
        }

        /// <summary>
        /// Directory version of SetFullFilePermissions, with the same single World SID FullControl
        /// rule. GlobalSettingsPath calls it right after creating the folder.
        /// </summary>
        public static void SetFullDirectoryPermissions(string strDirectory)
        {
            try
            {
                // Also erlauben bitte auf den Dateien zu arbeiten
                DirectorySecurity fSecurity = new DirectorySecurity();
                // Set the ACL access to the UI file to Everyone - Full Controll
                FileSystemAccessRule everyoneFileSystemAccessRule =
                    new FileSystemAccessRule(
                        new SecurityIdentifier(WellKnownSidType.WorldSid, null),
                        FileSystemRights.FullControl,
                        AccessControlType.Allow
                    );
                fSecurity.SetAccessRule(everyoneFileSystemAccessRule);
                Directory.SetAccessControl(strDirectory, fSecurity);
            }
            catch (Exception)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
        }

        /// <summary>
        /// Returns the title attribute when it is present and not "". Otherwise it returns the file
        /// name without extension of the CodeBase of the assembly holding this code, not of the
        /// argument. Returns "" for a null assembly.
        /// </summary>
        public static string GetAssemblyTitle(Assembly assembly)
        {
            if (assembly != null)
            {
                var attributes = assembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes.Length > 0)
                {
                    AssemblyTitleAttribute assemblyTitleAttribute = attributes[0] as AssemblyTitleAttribute;
                    if (assemblyTitleAttribute.Title != "")
                    {
                        return assemblyTitleAttribute.Title;
                    }
                }
                return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
            return "";
        }

        public static String GetAssemblyVersion(Assembly assembly, bool bWithRevision = false)
        {
            if (assembly != null)
            {
                var strVersion = assembly.GetName().Version.ToString();
                if (bWithRevision) return strVersion;
                var iLastDotPos = strVersion.LastIndexOf(".");
                return strVersion.Substring(0, iLastDotPos);
            }
            return "";
        }

        /// <summary>
        /// Returns -1 for a null assembly. Version.Revision itself is also -1 when the version has
        /// no revision part.
        /// </summary>
        public static int GetAssemblyRevision(Assembly assembly)
        {
            if (assembly != null)
            {
                return assembly.GetName().Version.Revision;
            }
            return -1;
        }

        public static string GetAssemblyDescription(Assembly assembly)
        {
            if (assembly != null)
            {
                // Get all Description attributes on this assembly
                object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                // If there aren't any Description attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Description attribute, return its value
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
            return "";
        }

        public static string GetAssemblyProduct(Assembly assembly)
        {
            if (assembly != null)
            {
                // Get all Product attributes on this assembly
                object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                // If there aren't any Product attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Product attribute, return its value
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
            return "";
        }

        public static string GetAssemblyCopyright(Assembly assembly)
        {
            if (assembly != null)
            {
                // Get all Copyright attributes on this assembly
                object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                // If there aren't any Copyright attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Copyright attribute, return its value
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
            return "";
        }

        /// <summary>
        /// The path getters combine this result with the title. An empty company pushes them on to
        /// the next assembly in their fallback order.
        /// </summary>
        public static string GetAssemblyCompany(Assembly assembly)
        {
            if (assembly != null)
            {
                // Get all Company attributes on this assembly
                object[] attributes = assembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                // If there aren't any Company attributes, return an empty string
                if (attributes.Length == 0)
                    return "";
                // If there is a Company attribute, return its value
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
            return "";
        }

    }
}
