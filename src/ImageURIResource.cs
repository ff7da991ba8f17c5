/*
 * Builds absolute file URIs for five fixed glyph images once, in the constructor, and exposes them
 * through read-only properties. Each image is looked for under a "UI Controls\Glyphs" folder
 * inside the common application data directory. A property is null when its file does not exist or
 * when building the path throws.
 */
using System;
using System.ComponentModel;
using System.IO;
using NationalInstruments.VeriStand.Internal;

namespace NationalInstruments.VeriStand.SystemStorageUI
{
    /// <summary>
    /// Wrapper for Image URI resources
    /// </summary>
    public class ImageURIResource : INotifyPropertyChanged
    {
        #region Defines

        string m_glyphDir;

        Uri m_browseGlyphPath;
        Uri m_treeGlyphPath;
        Uri m_aliasGlyphPath;
        Uri m_parameterGlyphPath;
        Uri m_searchGlyphPath;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public ImageURIResource()
        {
            // This must be set before the createGlyphPath calls below, because each of them
            // appends its file name to this directory.
            m_glyphDir = DirectoryUtilities.CommonApplicationData + @"\UI Controls\Glyphs";

            m_browseGlyphPath = createGlyphPath("browse.png");
            m_aliasGlyphPath = createGlyphPath("alias.png");
            m_treeGlyphPath = createGlyphPath("tree.png");
            m_searchGlyphPath = createGlyphPath("find.png");
            m_parameterGlyphPath = createGlyphPath("parameter.png");

        }
        #endregion

        #region Method

        /// <summary>
        /// Create Glyph and return it.
        /// </summary>
        private Uri createGlyphPath(string fileName)
        {
            try
            {
                // The path is joined with a literal backslash, so "browse.png" becomes
                // <CommonApplicationData>\UI Controls\Glyphs\browse.png.
                FileInfo fi = new FileInfo(m_glyphDir + @"\" + fileName);
                if (fi != null && fi.Exists)
                {
                    // FullName is already an absolute path, so the Uri is created as Absolute and
                    // yields a file URI.
                    return new Uri(fi.FullName, UriKind.Absolute);
                }
                // A missing file and an exception in the catch below both give null, so callers
                // cannot tell the two cases apart.
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// BrowseGlyph path
        /// </summary>
        public Uri BrowseGlyphPath
        {
            // This is null if browse.png was absent when the object was constructed, and it is not
            // re-checked afterwards.
            get { return m_browseGlyphPath; }
        }

        /// <summary>
        /// TreeGlyph path
        /// </summary>
        public Uri TreeGlyphPath
        {
            get { return m_treeGlyphPath; }
        }

        /// <summary>
        /// AliasGlyph path
        /// </summary>
        public Uri AliasGlyphPath
        {
            get { return m_aliasGlyphPath; }
        }

        /// <summary>
        /// ParameterGlyph path
        /// </summary>
        public Uri ParameterGlyphPath
        {
            get { return m_parameterGlyphPath; }
        }

        /// <summary>
        /// SearchGlyph path
        /// </summary>
        public Uri SearchGlyphPath
        {
            get { return m_searchGlyphPath; }
        }
        #endregion

        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region PropertyChanged
        /// <summary>
        /// Raise Property Changed
        /// </summary>
        /// <param name="propertyName"></param>
        protected void RaisePropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot null the delegate being invoked.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
