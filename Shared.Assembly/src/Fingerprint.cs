/*
 * Builds hardware identity strings for the local Windows machine from WMI data and hashes them
 * into fingerprint values. Each XxxId method reads one hardware area through Identifier.
 * Identifier enumerates instances from a per-class collection cached by GetMoc. Each XxxId method
 * then stores its result in a static field, so a non-empty value is read only once per process.
 * The ValueWith... methods join those ids under text labels, hash the text with MD5 and cache the
 * hex result. Each variant drops one more trailing part: first the MAC, then the video, then the
 * disk. IsVirtualMachine reuses the same cached ids and searches them for hypervisor names.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Diagnostics;

namespace Shared.Assembly
{
    /// <summary>
    /// Static class, so every cache below is shared by all callers in the process. Nothing ever
    /// clears these caches.
    /// </summary>
    public static class Fingerprint
    {
        /// <summary>
        /// Cached hash results; an empty string means the value has not been computed yet.
        /// </summary>
        private static string _fingerprintWithMac = String.Empty;
        private static string _fingerprintWithoutMac = String.Empty;
        private static string _fingerprintWithoutMacVideo = String.Empty;
        private static string _fingerprintWithoutMacVideoDisk = String.Empty;

        /// <summary>
        /// Cached component ids. A null or empty value makes the getter query again on the next
        /// call. A stored "Not allowed..." text is non-empty, so it stays for the life of the
        /// process.
        /// </summary>
        private static string _strCpuId;
        private static string _strBiosId;
        private static string _strDiskId;
        private static string _strBaseId;
        private static string _strVideoId;
        private static string _strMacId;

        /// <summary>
        /// WMI instance collections keyed by WMI class name, such as "Win32_BIOS". Entries are
        /// added once and never removed.
        /// </summary>
        private static readonly Dictionary<string, ManagementObjectCollection> _dicMocs = new Dictionary<string, ManagementObjectCollection>();
        
        #region Private methods

        /// <summary>
        /// On the first request for a class, runs GetInstances and keeps the collection. Later
        /// Identifier calls enumerate that same collection again. So all properties of one class,
        /// for example the six Win32_BIOS reads, come from a single query.
        /// </summary>
        private static ManagementObjectCollection GetMoc(string wmiClass)
        {
            ManagementObjectCollection moc;
            if (!_dicMocs.TryGetValue(wmiClass, out moc))
            {
                var mc = new ManagementClass(wmiClass);
                moc = mc.GetInstances();
                _dicMocs.Add(wmiClass, moc);
            }
            return moc;
        }


        /// <summary>
        /// Checks BIOS, baseboard, disk and video ids in that order and returns true on the first
        /// match. Lowercasing makes the test case-insensitive: a BIOS id such as "VBOX 1.2" becomes
        /// "vbox 1.2" and matches "vbox". Calling this also fills the id caches that the
        /// fingerprint methods use.
        /// </summary>
        public static bool IsVirtualMachine()
        {
            try
            {
                var strBiosId = BiosId();
                if (!String.IsNullOrEmpty(strBiosId))
                {
                    strBiosId = strBiosId.ToLower();
                    if ((strBiosId.Contains("vbox")) || (strBiosId.Contains("virtualbox")) || (strBiosId.Contains("vmware")))
                    {
                        // Virtuell
                        return true;
                    }
                }

                var strBaseId = BaseId();
                if (!String.IsNullOrEmpty(strBaseId))
                {
                    strBaseId = strBaseId.ToLower();
                    if (strBaseId.Contains("oracle"))
                    {
                        // Virtuell
                        return true;
                    }
                }

                var strDiskId = DiskId();
                if (!String.IsNullOrEmpty(strDiskId))
                {
                    strDiskId = strDiskId.ToLower();
                    if (strDiskId.Contains("virtual") || strDiskId.Contains("vmware") || strDiskId.Contains("vbox"))
                    {
                        // Virtuell
                        return true;
                    }
                }

                var strVideoId = VideoId();
                if (!String.IsNullOrEmpty(strVideoId))
                {
                    strVideoId = strVideoId.ToLower();
                    if (strVideoId.Contains("virtual") || strVideoId.Contains("vmware") || strVideoId.Contains("vbox"))
                    {
                        // Virtuell
                        return true;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception ends the checks and the method returns false. A debugger stop
                // happens only while one is attached; otherwise the error passes silently.
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
            }
            return false;
        }

        /// <summary>
        /// Hashes text of the form "CPU &gt;&gt; x\nBIOS &gt;&gt; y\n...\nMAC &gt;&gt; z". Any
        /// change in one component, even a single character, gives a different hash.
        /// </summary>
        public static String ValueWithMac()
        {
            // The MD5 hex text is never empty, so the hash is computed on the first call only.
            // Later hardware changes are not seen until the process restarts.
            if (string.IsNullOrEmpty(_fingerprintWithMac))
            {
                _fingerprintWithMac = GetHash(
                        "CPU >> " + CpuId() +
                        "\nBIOS >> " + BiosId() +
                        "\nBASE >> " + BaseId() +
                        "\nDISK >> " + DiskId() +
                        "\nVIDEO >> " + VideoId() +
                        "\nMAC >> " + MacId()
                    );
            }
            return _fingerprintWithMac;
        }

        /// <summary>
        /// Same layout as ValueWithMac, but without the MAC line. The result stays the same when
        /// network adapters change.
        /// </summary>
        public static String ValueWithoutMac()
        {
            if (string.IsNullOrEmpty(_fingerprintWithoutMac))
            {
                _fingerprintWithoutMac = GetHash(
                        "CPU >> " + CpuId() +
                        "\nBIOS >> " + BiosId() +
                        "\nBASE >> " + BaseId() +
                        "\nDISK >> " + DiskId() +
                        "\nVIDEO >> " + VideoId()
                    );
            }
            return _fingerprintWithoutMac;
        }


        /// <summary>
        /// Hashes only the CPU, BIOS, baseboard and disk ids.
        /// </summary>
        public static String ValueWithoutMacVideo()
        {
            if (string.IsNullOrEmpty(_fingerprintWithoutMacVideo))
            {
                _fingerprintWithoutMacVideo = GetHash(
                        "CPU >> " + CpuId() +
                        "\nBIOS >> " + BiosId() +
                        "\nBASE >> " + BaseId() +
                        "\nDISK >> " + DiskId()
                    );
            }
            return _fingerprintWithoutMacVideo;
        }


        /// <summary>
        /// Hashes only the CPU, BIOS and baseboard ids, the smallest of the four inputs.
        /// </summary>
        public static String ValueWithoutMacVideoDisk()
        {
            if (string.IsNullOrEmpty(_fingerprintWithoutMacVideoDisk))
            {
                _fingerprintWithoutMacVideoDisk = GetHash(
                        "CPU >> " + CpuId() +
                        "\nBIOS >> " + BiosId() +
                        "\nBASE >> " + BaseId()
                    );
            }
            return _fingerprintWithoutMacVideoDisk;
        }

        /// <summary>
        /// ASCIIEncoding turns each non-ASCII character into '?' before hashing. The 16-byte MD5
        /// digest is then formatted by GetHexString.
        /// </summary>
        private static String GetHash(string s)
        {
            var sec = new MD5CryptoServiceProvider();
            var enc = new ASCIIEncoding();
            var bt = enc.GetBytes(s);
            return GetHexString(sec.ComputeHash(bt));
        }

        /// <summary>
        /// Writes each byte as two uppercase hex digits, high nibble first. For 0xAB: n1 = 10
        /// becomes 'A' and n2 = 11 becomes 'B', giving "AB". For 0x0C the result is "0C".
        /// </summary>
        private static String GetHexString(byte[] bt)
        {
            string s = String.Empty;
            for (int i = 0; i < bt.Length; i++)
            {
                byte b = bt[i];
                int n, n1, n2;
                n = (int)b;
                n2 = (n & 0x0F);
                n1 = ((n >> 4) & 0x0F);
                if (n1 > 9)
                    s += ((char)(n1 - 10 + (int)'A')).ToString();
                else
                    s += n1.ToString();
                if (n2 > 9)
                    s += ((char)(n2 - 10 + (int)'A')).ToString();
                else
                    s += n2.ToString();
                // Adds a dash after every second byte except the last. A 16-byte digest therefore
                // becomes 8 groups of 4 hex digits joined by 7 dashes, 39 characters in all.
                if ((i + 1) != bt.Length && (i + 1) % 2 == 0) s += "-";
            }
            return s;
        }

        #endregion
        #region Public Methods

        /// <summary>
        /// Returns the wmiProperty text of the first instance whose wmiMustBeTrue property reads
        /// "True", or "" if there is none. An instance whose property read throws is skipped. An
        /// exception from the wmiMustBeTrue read is not caught here, so it reaches the caller.
        /// </summary>
        private static String Identifier(string wmiClass, string wmiProperty, string wmiMustBeTrue)
        {
            string res = "";
            foreach (ManagementObject obj in GetMoc(wmiClass))
            {
                if (obj[wmiMustBeTrue].ToString() == "True")
                {
                    if (res == "")
                    {
                        // Get the first one only
                        try {
                            res = obj[wmiProperty].ToString();
                            // Stops at the first value that was read, so later matching instances
                            // are ignored.
                            break;
                        } catch {
                            // Loh weil variabler WMI Name den es vielleicht nicht gibt
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Returns the text of wmiProperty from the first instance where it is non-null, or "" if
        /// no instance has it. If that text is empty, the search goes on to the next instance.
        /// Errors from enumerating the collection itself are not caught here and reach the XxxId
        /// caller.
        /// </summary>
        private static String Identifier(string wmiClass, string wmiProperty)
        {
            string res = "";
            foreach (ManagementObject obj in GetMoc(wmiClass))
            {
                if (res == "")
                {
                    // Get the first one only
                    try
                    {
                        // Null values are skipped rather than converted, so one instance lacking
                        // the property does not end the search.
                        if (obj[wmiProperty] != null)
                        {
                            res = obj[wmiProperty].ToString();
                            break;
                        }
                    }
                    catch
                    {
                        // Loh weil variabler WMI Name den es vielleicht nicht gibt
                        if (Debugger.IsAttached)
                        {
                            Debugger.Break();
                        }
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Tries UniqueId, then ProcessorId, then Name, falling back to Manufacturer when Name is
        /// empty. Each step runs only if the one before gave "".
        /// </summary>
        public static String CpuId()
        {
            try
            {
                if (string.IsNullOrEmpty(_strCpuId))
                {
                    //Uses first CPU identifier.
                    _strCpuId = Identifier("Win32_Processor", "UniqueId");
                    if (_strCpuId == "")
                    {
                        _strCpuId = Identifier("Win32_Processor", "ProcessorId");
                        if (_strCpuId == "")
                        {
                            _strCpuId = Identifier("Win32_Processor", "Name");
                            if (_strCpuId == "")
                            {
                                _strCpuId = Identifier("Win32_Processor", "Manufacturer");
                            }
                            // The clock speed is appended only on the Name or Manufacturer path.
                            // For example, Name "CPU X" and MaxClockSpeed 3000 give "CPU X3000".
                            _strCpuId += Identifier("Win32_Processor", "MaxClockSpeed");
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The fixed text is cached like a real id, so a failed read is not retried.
                _strCpuId = "Not allowed to acces CPU ID";
            }
            return _strCpuId;
        }

        public static String BiosId()
        {
            try
            {
                if (string.IsNullOrEmpty(_strBiosId))
                {
                    // The six values are joined with no separator, and an empty property adds
                    // nothing. Each value is taken from the first BIOS instance where that
                    // property is non-null.
                    _strBiosId = Identifier("Win32_BIOS", "Manufacturer")
                                 + Identifier("Win32_BIOS", "SMBIOSBIOSVersion")
                                 + Identifier("Win32_BIOS", "IdentificationCode")
                                 + Identifier("Win32_BIOS", "SerialNumber")
                                 + Identifier("Win32_BIOS", "ReleaseDate")
                                 + Identifier("Win32_BIOS", "Version");
                }
            }
            catch (Exception)
            {
                _strBiosId = "Not allowed to acces BIOS ID";
            }
            return _strBiosId;
        }

        public static String DiskId()
        {
            try
            {
                if (string.IsNullOrEmpty(_strDiskId))
                {
                    // Each property is looked up on its own. Model and Signature can therefore
                    // come from different drives if the first drive lacks one of them.
                    _strDiskId = Identifier("Win32_DiskDrive", "Model")
                                 + Identifier("Win32_DiskDrive", "Manufacturer")
                                 + Identifier("Win32_DiskDrive", "Signature")
                                 + Identifier("Win32_DiskDrive", "TotalHeads");
                }
            }
            catch (Exception)
            {
                _strDiskId = "Not allowed to acces MAC ID";
            }
            return _strDiskId;
        }

        public static String BaseId()
        {
            try
            {
                if (string.IsNullOrEmpty(_strBaseId))
                {
                    // Model, manufacturer, name and serial number of the baseboard, joined without
                    // separators.
                    _strBaseId =
                        Identifier("Win32_BaseBoard", "Model")
                        + Identifier("Win32_BaseBoard", "Manufacturer")
                        + Identifier("Win32_BaseBoard", "Name")
                        + Identifier("Win32_BaseBoard", "SerialNumber");
                }
            }
            catch (Exception)
            {
                _strBaseId = "Not allowed to access Base ID";
            }
            return _strBaseId;
        }

        public static String VideoId()
        {
            try
            {
                if (string.IsNullOrEmpty(_strVideoId))
                {
                    // Driver version plus name of the first video controller that has each
                    // property. A driver update therefore changes this id.
                    _strVideoId = Identifier("Win32_VideoController", "DriverVersion")
                                  + Identifier("Win32_VideoController", "Name");
                }
            }
            catch (Exception)
            {
                _strVideoId = "Not allowed to access Video ID";
            }
            return _strVideoId;
        }

        public static string MacId()
        {
            try
            {
                if (string.IsNullOrEmpty(_strMacId))
                {
                    // Uses the MACAddress of the first adapter configuration whose IPEnabled reads
                    // "True". If WMI finds none without throwing, the value stays "" and is
                    // queried again on the next call.
                    _strMacId = Identifier("Win32_NetworkAdapterConfiguration", "MACAddress", "IPEnabled");
                }
            }
            catch (Exception)
            {
                // Runs only when the WMI path threw. The fallback uses the .NET network interface
                // list instead of WMI.
                try
                {
                    // Win 32 has fetched....try other thing
                    var allNetworkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
                    if ((allNetworkInterfaces != null) && (allNetworkInterfaces.Length > 0))
                    {
                        // Takes whichever interface comes first in the returned array, with no
                        // filtering by type or state. Its address may be empty.
                        _strMacId = allNetworkInterfaces[0].GetPhysicalAddress().ToString();
                    }
                }
                catch (Exception)
                {
                    _strMacId = "Not allowed to acces MAC ID";
                }

                // Covers an empty fallback result, so after a WMI failure the id is never empty.
                if (string.IsNullOrEmpty(_strMacId))
                {
                    _strMacId = "Not allowed to acces MAC ID";
                }
            }
            return _strMacId;
        }

        #endregion

    }
}
