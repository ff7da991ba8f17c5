using System;
using System.IO;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.SystemStorageUI
{
    /// <summary>
    /// The default node renderer: the glyph of the node's type, when there is one, and its name.
    /// </summary>
    class GlyphNameRenderer : INodeRenderer
    {
        public StackPanel RenderToStackPanel(BaseNodeType node)
        {
            StackPanel panel = new StackPanel() { Orientation = Orientation.Horizontal };

            FileInfo glyph = XSDCache.theInstance.GetGlyph(node.TypeGUID);
            if (glyph != null)
            {
                panel.Children.Add(new Image() { Source = new BitmapImage(new Uri(glyph.FullName, UriKind.Absolute)), Margin = new System.Windows.Thickness(0, 0, 3, 0) });
            }
            panel.Children.Add(new TextBlock() { Text = node.Name });

            return panel;
        }
    }
}
