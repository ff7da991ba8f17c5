using System;
using System.ComponentModel;
using NationalInstruments.VeriStand.SystemStorage;
using NationalInstruments.VeriStand.Internal;
using System.IO;

namespace NationalInstruments.VeriStand.SystemStorageUI
{
    /// <summary>
    /// Wrapper for hold the result of UI search.
    /// </summary>
    class SingleNodeBrowserUIResult : INotifyPropertyChanged
    {

        #region Defines

        int m_truncatedChars;
        BaseNodeType m_node;
        Uri m_glyphPath;

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SingleNodeBrowserUIResult()
        {
            m_node = null;
        }
        #endregion

        #region Method

        /// <summary>
        /// Unregister to node property change. Even without property change in node, property change event can be raised. (Scroll for example.)
        /// </summary>
        public void UnregisterPropertyChange()
        {
            if (m_node != null)
            {
                m_node.PropertyChanged -= m_node_PropertyChanged;
            }
        }

        /// <summary>
        /// Set node that should be displayed
        /// </summary>
        /// <param name="node"></param>
        public void SetNewNode(BaseNodeType node)
        {
            // Unhooking the previous node first keeps an old node's changes from updating this
            // display after it has been replaced.
            UnregisterPropertyChange();

            m_node = node;

            if (m_node != null)
            {
                FileInfo fi = XSDCache.theInstance.GetGlyph(m_node.TypeGUID);
                if (fi != null)
                {
                    m_glyphPath = new Uri(fi.FullName, UriKind.Absolute);
                }
                else
                {
                    m_glyphPath = null;
                }

                // Subscribed only while the node is current; call UnregisterPropertyChange before
                // dropping this object, or the node keeps it alive.
                m_node.PropertyChanged += m_node_PropertyChanged;
            }
            else
            {
                m_glyphPath = null;
            }

            // All four are raised even when the node is unchanged or null, so bound text and icon
            // always reset.
            RaisePropertyChanged("Name");
            RaisePropertyChanged("Path");
            RaisePropertyChanged("TruncatedPath");
            RaisePropertyChanged("GlyphPath");
        }

        /// <summary>
        /// Called if user scroll the text.
        /// </summary>
        /// <param name="numberOfCharacters"></param>
        public void SetTruncatedCharsNumber(int numberOfCharacters)
        {
            // No change notification is raised here, so TruncatedPath shows the new width only
            // after the next path or node change.
            m_truncatedChars = numberOfCharacters;
        }

        /// <summary>
        /// Used to raise property change for "child's" properties.
        /// </summary>
        void m_node_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is BaseNodeType)
            {
                if (e.PropertyName == "Name")
                {
                    RaisePropertyChanged("Name");
                }
                else 
                    if (e.PropertyName == "NodePath")
                    {
                        RaisePropertyChanged("Path");
                        RaisePropertyChanged("TruncatedPath");
                    }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Node or null
        /// </summary>
        public BaseNodeType Node
        {
            get { return m_node; }
        }

        /// <summary>
        /// Name of node or empty string
        /// </summary>
        public String Name
        {
            get { return m_node != null ? m_node.Name : String.Empty; }
        }

        /// <summary>
        /// Path of node or empty string. 
        /// </summary>
        public String Path
        {
            get { return m_node != null ? m_node.NodePath : String.Empty; }
        }

        /// <summary>
        /// Truncated path or empty string
        /// </summary>
        public String TruncatedPath
        {
            get
            {
                if (m_node != null)
                {
                    String path = m_node.NodePath;

                    // A path shorter than the width, or a width too small for the "...", is shown
                    // whole; otherwise the result is exactly m_truncatedChars long. Example: width
                    // 10 on "abcdefghijkl" (12) gives "..." plus the last 7, "...fghijkl".
                    if (path.Length < m_truncatedChars || m_truncatedChars < 3)
                    {
                        return path;
                    }
                    else
                    {
                        return "..." + path.Substring(path.Length - (m_truncatedChars - 3), m_truncatedChars - 3);
                    }
                }
                else
                {
                    return String.Empty;
                }
            }
        }

        /// <summary>
        /// Node type glyph
        /// </summary>
        public Uri GlyphPath
        {
            get { return m_glyphPath; }   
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
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
