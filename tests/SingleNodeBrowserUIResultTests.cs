/*
 * Checks that the picker result shows a node's name, path, glyph and truncated path. A rename
 * raises change events for Name, Path and TruncatedPath, in that order. After the result moves to
 * another node, renaming the old node raises nothing.
 */
using System.Collections.Generic;
using NationalInstruments.VeriStand.SystemStorage;
using Xunit;

namespace NationalInstruments.VeriStand.SystemStorageUI.Tests
{
    public class SingleNodeBrowserUIResultTests
    {
        [Fact]
        public void ThePickerShowsTheNodeAndFollowsItsRenameUntilReplaced()
        {
            // Needed because the glyph comes from the ExplorerGuid page.
            HostDefinitions.SetUp();
            RootType root = new RootType("SD", "/tmp/system.def");
            SectionType node = new SectionType("Chan", HostDefinitions.ExplorerGuid);
            root.AttachedChildNodeWithoutCheck(node);
            SingleNodeBrowserUIResult result = new SingleNodeBrowserUIResult();
            List<string> raised = new List<string>();
            result.PropertyChanged += (sender, e) => raised.Add(e.PropertyName);

            result.SetNewNode(node);
            Assert.Equal("Chan", result.Name);
            Assert.Equal("SD/Chan", result.Path);
            Assert.EndsWith("explorer.png", result.GlyphPath.LocalPath);
            Assert.Equal("SD/Chan", result.TruncatedPath);
            // A limit of 8 is at least the 7 characters of "SD/Chan", so the path is unchanged.
            // With 6, the result is "..." plus the last 3 characters, "han", which is 6 characters
            // in all.
            result.SetTruncatedCharsNumber(8);
            Assert.Equal("SD/Chan", result.TruncatedPath);
            result.SetTruncatedCharsNumber(6);
            Assert.Equal("...han", result.TruncatedPath);

            raised.Clear();
            node.Name = "Renamed";
            Assert.Equal(new[] { "Name", "Path", "TruncatedPath" }, raised);
            Assert.Equal("SD/Renamed", result.Path);

            result.SetNewNode(root);
            raised.Clear();
            node.Name = "Again";
            // After the switch to root, the old node's events no longer reach the result.
            Assert.Empty(raised);
        }
    }
}
