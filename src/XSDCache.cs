/*
 * A process-wide singleton, created on first access, that maps node type GUIDs to existing glyph
 * image files. It also records the GUIDs whose pages are excluded from alphabetical ordering. The
 * constructor fills both collections from XMLCache in a fixed order: System Explorer pages, custom
 * devices, timing and sync, then custom steps. Every entry's relative glyph path is resolved
 * against the installation, application data or documents folder. Nothing is added after
 * construction, and GetGlyph returns null for any GUID without a cached file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using NationalInstruments.VeriStand.SystemExplorer;
using NationalInstruments.VeriStand.Internal;
using NationalInstruments.VeriStand.CustomDevice;
using NationalInstruments.VeriStand.XMLReader;

namespace NationalInstruments.VeriStand.SystemStorageUI
{
    /// <summary>
    /// Singleton helper "class" to hold a glyph cache and list of items to skip when sorting.
    /// </summary>
    class XSDCache
    {
        #region Singleton
        /// <summary>
        /// The singleton instance.
        /// </summary>
        public static XSDCache theInstance
        {
            // TheInstance is created on first access of SingletonCreator. If XSDCache's
            // constructor throws, every later access fails with a TypeInitializationException.
            get { return SingletonCreator.TheInstance; }
        }

        /// <summary>
        /// Holder of the singleton instance.
        /// </summary>
        private class SingletonCreator
        {
            /// <summary>
            /// Declaring an explicit static constructor stops the runtime from initializing the
            /// static field early, so the cache is built only when theInstance is first read.
            /// </summary>
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "Need a static constructor for error handling")]
            static SingletonCreator() { }

            public SingletonCreator() { }

            internal static readonly XSDCache TheInstance = new XSDCache();
        }

        private XSDCache()
        {
            // Both collections must exist before the Initialize calls below, since each of those
            // calls adds to them.
            m_glyphCache = new Dictionary<String, FileInfo>();
            m_skipSortCache = new List<String>();

            // The order matters: the later helpers skip GUIDs that are already cached, so a glyph
            // from an earlier source wins over a later one with the same GUID.
            InitializeSystemExplorerCache();
            InitializeCustomDeviceCache();
            InitializeTimingSyncCache();
            InitializeCustomStepCache();
        }
        #endregion

        #region GlyphCache
        /// <summary>
        /// Returns the glyph for the passed in GUID, null if it can't be found.
        /// </summary>
        /// <param name="guid">The GUID of the glyph to retrieve.</param>
        /// <returns>FileInfo for the glyph, null if the file can't be found.</returns>
        public FileInfo GetGlyph(String guid)
        {
            try
            {
                // The dictionary indexer throws KeyNotFoundException for an unknown key, and that
                // is turned into null. A null guid raises ArgumentNullException instead, which
                // this catch does not handle.
                return m_glyphCache[guid];
            }
            catch (KeyNotFoundException)
            {
                return null;
            }
        }

        private Dictionary<String, FileInfo> m_glyphCache;

        public List<String> NonSortableGUID
        {
            get
            {
                // This returns the live list rather than a copy, so callers see, and can change,
                // the cache's contents.
                return m_skipSortCache;
            }
        }

        #endregion

        #region Caches
        private void InitializeSystemExplorerCache()
        {
            XMLCache theCache = XMLCache.theInstance;
            String FileFolder = DirectoryUtilities.CommonApplicationData;
            String DocFolder = DirectoryUtilities.CommmonDocuments;
            String InstallDir = DirectoryUtilities.InstallationDirectory;
            foreach (KeyValuePair<String, SystemExplorerPage> page in theCache.SystemExplorerPages)
            {
                String guid = page.Value.GUID;
                String path = String.Empty;
                SystemExplorer.Path thePath = page.Value.Glyph;
                // A FullPath entry is used as given; the other types are prefixed with a root and
                // a backslash. For example, FrameworkDir with Path1 "Glyphs\a.png" becomes
                // <InstallDir>\Glyphs\a.png.
                switch (thePath.Type)
                {
                    case SystemExplorer.PathType.FullPath: //fullpath 
                        path = thePath.Path1;
                        break;
                    case SystemExplorer.PathType.FrameworkDir: // framework dir
                        path = InstallDir + @"\" + thePath.Path1;
                        break;
                    case SystemExplorer.PathType.AppDataDir: // user application data
                        path = FileFolder + @"\" + thePath.Path1;
                        break;
                    case SystemExplorer.PathType.DocumentDir: // user document
                        path = DocFolder + @"\" + thePath.Path1;
                        break;
                }
                FileInfo fi = new FileInfo(path);

                // Only files present at construction are cached, so a glyph whose file is missing
                // makes GetGlyph return null.
                if (fi.Exists)
                {
                    m_glyphCache.Add(guid, fi);
                }

                // The exclusion flag is recorded whether or not the glyph file exists.
                if (page.Value.ExcludeFromAlphabeticalOrder)
                {
                    m_skipSortCache.Add(page.Value.GUID);
                }
            }
        }

        private void InitializeCustomDeviceCache()
        {
            Dictionary<String, CustomDevice.CustomDevice> customDeviceDictionary = XMLCache.theInstance.CustomDevices;
            // All three device-style sources share one helper because their pages carry the same
            // GUID, Glyph and exclusion fields.
            InitializeCustomDeviceOrTimingSyncCache(ref customDeviceDictionary); 
        }

        private void InitializeTimingSyncCache()
        {
            Dictionary<String, CustomDevice.CustomDevice> timingSyncDictionary = XMLCache.theInstance.TimingAndSync;
            InitializeCustomDeviceOrTimingSyncCache(ref timingSyncDictionary); 
        }

        private void InitializeCustomStepCache()
        {
            Dictionary<String, CustomDevice.CustomDevice> customStepDictionary = XMLCache.theInstance.CustomSteps;
            InitializeCustomDeviceOrTimingSyncCache(ref customStepDictionary); 
        }

        /// <summary>
        /// Helper function for caching the glyphs
        /// </summary>
        /// <param name="dictionary">Either the Custom Device or Timing Sync dictionary.</param>
        private void InitializeCustomDeviceOrTimingSyncCache(ref Dictionary<String, CustomDevice.CustomDevice> dictionary)
        {
            String FileFolder = DirectoryUtilities.CommonApplicationData;
            String DocFolder = DirectoryUtilities.CommmonDocuments;
            // The three root folders are read once per call and reused for every page of every
            // entry.
            String InstallDir = DirectoryUtilities.InstallationDirectory;

            foreach (KeyValuePair<String, CustomDevice.CustomDevice> device in dictionary)
            {
                foreach (CustomDevicePage cdp in device.Value.Pages)
                {
                    String guid = cdp.GUID;
                    String path = String.Empty;
                    NationalInstruments.VeriStand.CustomDevice.Path thePath = cdp.Glyph;
                    // This resolves paths by the same rules as the System Explorer pages, but uses
                    // the CustomDevice Path and PathType types.
                    switch (thePath.Type)
                    {
                        case NationalInstruments.VeriStand.CustomDevice.PathType.FullPath: //fullpath 
                            path = thePath.Path1;
                            break;
                        case NationalInstruments.VeriStand.CustomDevice.PathType.FrameworkDir: // framework dir
                            path = InstallDir + @"\" + thePath.Path1;
                            break;
                        case NationalInstruments.VeriStand.CustomDevice.PathType.AppDataDir: // user application data
                            path = FileFolder + @"\" + thePath.Path1;
                            break;
                        case NationalInstruments.VeriStand.CustomDevice.PathType.DocumentDir: // user document
                            path = DocFolder + @"\" + thePath.Path1;
                            break;
                    }
                    FileInfo fi = new FileInfo(path);

                    // When a GUID is already cached, the existing glyph is kept; for example, a
                    // custom step page that reuses a custom device page's GUID keeps the device's
                    // glyph.
                    if (fi.Exists && !m_glyphCache.ContainsKey(guid))
                    {
                        m_glyphCache.Add(guid, fi);
                    }

                    if (cdp.ExcludeFromAlphabeticalOrder)
                    {
                        // This adds the GUID without checking for duplicates, so a GUID shared by
                        // several excluded pages appears more than once.
                        m_skipSortCache.Add(cdp.GUID);
                    }
                }
            }
        }

        /// <summary>
        /// List of File Types GUID that should not be sorted. These items should cause the parent to bubble to the top of the list
        /// </summary>
        private List<String> m_skipSortCache; 
        #endregion
    }
}
