// A stand-in for the host application's API: its folders and the page definitions whose glyphs
// the library shows. The host, or a test, fills them. It is no part of the library.
using System;
using System.Collections.Generic;

namespace NationalInstruments.VeriStand.Internal
{
    public static class DirectoryUtilities
    {
        public static string CommonApplicationData { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

        public static string CommmonDocuments { get; set; } = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);

        public static string InstallationDirectory { get; set; } = AppDomain.CurrentDomain.BaseDirectory;
    }
}

namespace NationalInstruments.VeriStand.SystemExplorer
{
    public enum PathType { FullPath, FrameworkDir, AppDataDir, DocumentDir }

    public class Path
    {
        public PathType Type { get; set; }

        public string Path1 { get; set; }
    }

    public class SystemExplorerPage
    {
        public string GUID { get; set; }

        public Path Glyph { get; set; }

        public bool ExcludeFromAlphabeticalOrder { get; set; }
    }
}

namespace NationalInstruments.VeriStand.CustomDevice
{
    public enum PathType { FullPath, FrameworkDir, AppDataDir, DocumentDir }

    public class Path
    {
        public PathType Type { get; set; }

        public string Path1 { get; set; }
    }

    public class CustomDevicePage
    {
        public string GUID { get; set; }

        public Path Glyph { get; set; }

        public bool ExcludeFromAlphabeticalOrder { get; set; }
    }

    public class CustomDevice
    {
        public List<CustomDevicePage> Pages { get; } = new List<CustomDevicePage>();
    }
}

namespace NationalInstruments.VeriStand.XMLReader
{
    public class XMLCache
    {
        public static XMLCache theInstance { get; } = new XMLCache();

        public Dictionary<string, SystemExplorer.SystemExplorerPage> SystemExplorerPages { get; } = new Dictionary<string, SystemExplorer.SystemExplorerPage>();

        public Dictionary<string, CustomDevice.CustomDevice> CustomDevices { get; } = new Dictionary<string, CustomDevice.CustomDevice>();

        public Dictionary<string, CustomDevice.CustomDevice> TimingAndSync { get; } = new Dictionary<string, CustomDevice.CustomDevice>();

        public Dictionary<string, CustomDevice.CustomDevice> CustomSteps { get; } = new Dictionary<string, CustomDevice.CustomDevice>();
    }
}
