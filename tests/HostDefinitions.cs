/*
 * Builds a temporary folder tree and host page definitions, with a placeholder file for each
 * glyph, once per test run in the static constructor. Each of the four GUIDs is registered through
 * a different path kind: a full path, the install folder, the app data folder and the documents
 * folder. Device writes the glyph into the folder that matches its path type but stores only the
 * file name, so the lookup has to join them. Folder creates nested directories and returns the
 * full path. Glyph writes a small file and returns its path.
 */
using System;
using System.IO;
using NationalInstruments.VeriStand.CustomDevice;
using NationalInstruments.VeriStand.Internal;
using NationalInstruments.VeriStand.SystemExplorer;
using NationalInstruments.VeriStand.XMLReader;

namespace NationalInstruments.VeriStand.SystemStorageUI.Tests
{
    /// <summary>
    /// The host's folders and page definitions, with glyph files, set up once a run: XSDCache
    /// reads them once, on first use, so every test that reaches it calls SetUp first.
    /// </summary>
    static class HostDefinitions
    {
        public const string ExplorerGuid = "6d1fbd1e-0000-4000-8000-000000000001";
        public const string DeviceGuid = "6d1fbd1e-0000-4000-8000-000000000002";
        public const string TimingGuid = "6d1fbd1e-0000-4000-8000-000000000003";
        public const string StepGuid = "6d1fbd1e-0000-4000-8000-000000000004";

        static HostDefinitions()
        {
            // The folder name includes a new GUID, so separate runs never share files.
            string root = Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "SystemStorageUI.Tests." + Guid.NewGuid())).FullName;
            DirectoryUtilities.InstallationDirectory = Folder(root, "install");
            DirectoryUtilities.CommonApplicationData = Folder(root, "appdata");
            DirectoryUtilities.CommmonDocuments = Folder(root, "documents");
            // This file is what lets SearchGlyphPath resolve in GlyphTests.
            File.WriteAllText(System.IO.Path.Combine(Folder(DirectoryUtilities.CommonApplicationData, "UI Controls", "Glyphs"), "find.png"), "png");

            // The explorer page stores a full path, so its glyph lies in a folder outside the
            // three host folders.
            XMLCache.theInstance.SystemExplorerPages["explorer"] = new SystemExplorerPage
            {
                GUID = ExplorerGuid,
                Glyph = new SystemExplorer.Path { Type = SystemExplorer.PathType.FullPath, Path1 = Glyph(Folder(root, "full"), "explorer.png") },
            };
            XMLCache.theInstance.CustomDevices["device"] = Device(DeviceGuid, CustomDevice.PathType.FrameworkDir, DirectoryUtilities.InstallationDirectory, "device.png");
            // A second page of a GUID already cached: the first glyph stays.
            XMLCache.theInstance.CustomDevices["device"].Pages.AddRange(Device(ExplorerGuid, CustomDevice.PathType.FrameworkDir, DirectoryUtilities.InstallationDirectory, "other.png").Pages);
            XMLCache.theInstance.TimingAndSync["timing"] = Device(TimingGuid, CustomDevice.PathType.AppDataDir, DirectoryUtilities.CommonApplicationData, "timing.png");
            XMLCache.theInstance.CustomSteps["step"] = Device(StepGuid, CustomDevice.PathType.DocumentDir, DirectoryUtilities.CommmonDocuments, "step.png");
            // This flag makes NonSortableGUID list StepGuid and makes the Zeta section sort first
            // in the search list.
            XMLCache.theInstance.CustomSteps["step"].Pages[0].ExcludeFromAlphabeticalOrder = true;
        }

        /// <summary>
        /// The body is empty on purpose: a call runs the static constructor, at most once, before
        /// the test reaches the caches.
        /// </summary>
        public static void SetUp()
        {
        }

        static CustomDevice.CustomDevice Device(string guid, CustomDevice.PathType type, string folder, string fileName)
        {
            Glyph(folder, fileName);
            CustomDevice.CustomDevice device = new CustomDevice.CustomDevice();
            device.Pages.Add(new CustomDevicePage { GUID = guid, Glyph = new CustomDevice.Path { Type = type, Path1 = fileName } });
            return device;
        }

        static string Folder(string parent, params string[] names)
        {
            return Directory.CreateDirectory(System.IO.Path.Combine(parent, System.IO.Path.Combine(names))).FullName;
        }

        static string Glyph(string folder, string fileName)
        {
            string path = System.IO.Path.Combine(folder, fileName);
            File.WriteAllText(path, "png");
            return path;
        }
    }
}
