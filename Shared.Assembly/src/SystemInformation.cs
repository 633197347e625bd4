/*
 * Collects a snapshot of operating system, memory, processor, video and .NET runtime details into
 * XML-serializable data classes. Query is the entry point. It runs three WMI queries plus
 * RuntimeEnvironment and Environment calls, and copies selected properties into the parts of a new
 * SystemInformation. The part classes are plain holders with protected fields behind public
 * read/write properties. XmlSerializer writes those properties as elements by default.
 */
using System;
using System.Management;
using System.Runtime.InteropServices;
using System.Xml.Serialization;

namespace Shared.Assembly
{
    /// <summary>
    /// The public parameterless constructor lets XmlSerializer create the object. It also means the
    /// five parts are never null on a new instance.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.renrodor.de/COMPACT_FEEDBACK_MESSAGE")]
    public class SystemInformation
    {
        protected DotNETRuntime m_DotNETRuntime;
        protected Graphics m_Graphics;
        protected Memory m_Memory;
        protected OperatingSystem m_OperatingSystem;
        protected Processor m_Processor;

        public SystemInformation()
        {
            m_DotNETRuntime = new DotNETRuntime();
            m_Graphics = new Graphics();
            m_Memory = new Memory();
            m_OperatingSystem = new OperatingSystem();
            m_Processor = new Processor();
        }

        public OperatingSystem OperatingSystem
        {
            get { return m_OperatingSystem; }
            set { m_OperatingSystem = value; }
        }

        public Processor Processor
        {
            get { return m_Processor; }
            set { m_Processor = value; }
        }

        public Graphics Graphics
        {
            get { return m_Graphics; }
            set { m_Graphics = value; }
        }

        public Memory Memory
        {
            get { return m_Memory; }
            set { m_Memory = value; }
        }

        public DotNETRuntime DotNETRuntime
        {
            get { return m_DotNETRuntime; }
            set { m_DotNETRuntime = value; }
        }

        /// <summary>
        /// Exceptions from WMI or from the conversions are not caught here. They reach the caller,
        /// and any searcher not yet disposed at that point stays open.
        /// </summary>
        public static SystemInformation Query()
        {
            // The constructor already creates the five parts. The assignments below replace them
            // with new empty instances before anything is filled in.
            SystemInformation sysInfo = new SystemInformation();
            sysInfo.m_DotNETRuntime = new DotNETRuntime();
            sysInfo.m_Graphics = new Graphics();
            sysInfo.m_Memory = new Memory();
            sysInfo.m_OperatingSystem = new OperatingSystem();
            sysInfo.m_Processor = new Processor();

            ManagementObjectSearcher mosOperatingSystem =
                new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");

            // Every returned instance overwrites the fields, so the last one wins. ToString on a
            // null Name, Version or ServicePackMajorVersion throws.
            foreach (ManagementObject moObj in mosOperatingSystem.Get())
            {
                sysInfo.OperatingSystem.Name = moObj["Name"].ToString();
                sysInfo.OperatingSystem.Version = moObj["Version"].ToString();
                sysInfo.OperatingSystem.ServicePack = moObj["ServicePackMajorVersion"].ToString();
                // These WMI values go through Convert.ToUInt32, which throws OverflowException
                // above uint.MaxValue.
                sysInfo.Memory.TotalVisible = Convert.ToUInt32(moObj["TotalVisibleMemorySize"]);
                sysInfo.Memory.FreePhysical = Convert.ToUInt32(moObj["FreePhysicalMemory"]);
                sysInfo.Memory.TotalVirtual = Convert.ToUInt32(moObj["TotalVirtualMemorySize"]);
                sysInfo.Memory.FreeVirtual = Convert.ToUInt32(moObj["FreeVirtualMemory"]);
            }
            mosOperatingSystem.Dispose();

            sysInfo.DotNETRuntime.Version = RuntimeEnvironment.GetSystemVersion();

            ManagementObjectSearcher mosProcessor =
                new ManagementObjectSearcher("SELECT * FROM Win32_Processor");

            // As with the OS query, the last processor instance wins. MaxClockSpeed must fit in a
            // short, or Convert.ToInt16 throws.
            foreach (ManagementObject moObj in mosProcessor.Get())
            {
                sysInfo.Processor.Name = moObj["Name"].ToString();
                sysInfo.Processor.Speed = Convert.ToInt16(moObj["MaxClockSpeed"]);
            }
            mosProcessor.Dispose();

            // Environment.ProcessorCount is the logical processor count, which can differ from the
            // number of Win32_Processor instances.
            sysInfo.Processor.Count = Convert.ToInt16(Environment.ProcessorCount);

            ManagementObjectSearcher mosVideoController =
                new ManagementObjectSearcher("SELECT * FROM Win32_VideoController");

            // Only the first controller is used because of the break below. Caption is read
            // without a null check, while the other properties are set only when present.
            foreach (ManagementObject moObj in mosVideoController.Get())
            {
                sysInfo.Graphics.Name = moObj["Caption"].ToString();
                if (moObj["AdapterRAM"] != null)
                    sysInfo.Graphics.Memory = Convert.ToUInt32(moObj["AdapterRAM"]);
                if (moObj["CurrentVerticalResolution"] != null)
                    sysInfo.Graphics.VerticalResolution = Convert.ToInt16(moObj["CurrentVerticalResolution"]);
                if (moObj["CurrentHorizontalResolution"] != null)
                    sysInfo.Graphics.HorizontalResolution = Convert.ToInt16(moObj["CurrentHorizontalResolution"].ToString());
                if (moObj["CurrentNumberOfColors"] != null)
                {
                    sysInfo.Graphics.Colors = Convert.ToInt64(moObj["CurrentNumberOfColors"].ToString());
                }
                break;
            }
            mosVideoController.Dispose();

            return sysInfo;
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class OperatingSystem
    {
        protected string m_strName;
        protected string m_strServicePack;
        protected string m_strVersion;

        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public string Version
        {
            get { return m_strVersion; }
            set { m_strVersion = value; }
        }

        public string ServicePack
        {
            get { return m_strServicePack; }
            set { m_strServicePack = value; }
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class Processor
    {
        protected short m_sCount;
        protected short m_sSpeed;
        protected string m_strName;

        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public short Speed
        {
            get { return m_sSpeed; }
            set { m_sSpeed = value; }
        }

        public short Count
        {
            get { return m_sCount; }
            set { m_sCount = value; }
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class Graphics
    {
        protected long m_lColors;
        protected uint m_nMemory;
        protected short m_sHorizontalRes;
        protected short m_sVerticalRes;
        protected string m_strName;

        public string Name
        {
            get { return m_strName; }
            set { m_strName = value; }
        }

        public short VerticalResolution
        {
            get { return m_sVerticalRes; }
            set { m_sVerticalRes = value; }
        }

        public short HorizontalResolution
        {
            get { return m_sHorizontalRes; }
            set { m_sHorizontalRes = value; }
        }

        public long Colors
        {
            get { return m_lColors; }
            set { m_lColors = value; }
        }

        public uint Memory
        {
            get { return m_nMemory; }
            set { m_nMemory = value; }
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    public class Memory
    {
        protected uint m_nFreePhyiscal;
        protected uint m_nFreeVirtual;
        protected uint m_nTotalVirtual;
        protected uint m_nTotalVisible;

        public uint TotalVisible
        {
            get { return m_nTotalVisible; }
            set { m_nTotalVisible = value; }
        }

        public uint FreePhysical
        {
            get { return m_nFreePhyiscal; }
            set { m_nFreePhyiscal = value; }
        }

        public uint TotalVirtual
        {
            get { return m_nTotalVirtual; }
            set { m_nTotalVirtual = value; }
        }

        public uint FreeVirtual
        {
            get { return m_nFreeVirtual; }
            set { m_nFreeVirtual = value; }
        }
    }

    [Serializable]
    [XmlType(AnonymousType = true, Namespace = "http://www.renrodor.de/COMPACT_FEEDBACK_MESSAGE")]
    public class DotNETRuntime
    {
        protected string m_strVersion;

        public string Version
        {
            get { return m_strVersion; }
            set { m_strVersion = value; }
        }
    }
}
