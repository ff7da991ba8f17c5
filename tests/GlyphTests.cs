/*
 * Checks that page glyphs resolve to the files that HostDefinitions writes, one path type per
 * GUID, and that the button glyphs depend on which files exist in the glyph folder.
 */
using Xunit;

namespace NationalInstruments.VeriStand.SystemStorageUI.Tests
{
    public class GlyphTests
    {
        [Fact]
        public void TheHostsDefinitionsGiveEachPageItsGlyphThroughEachPathType()
        {
            HostDefinitions.SetUp();
            XSDCache cache = XSDCache.theInstance;

            Assert.EndsWith("explorer.png", cache.GetGlyph(HostDefinitions.ExplorerGuid).FullName);
            Assert.EndsWith("device.png", cache.GetGlyph(HostDefinitions.DeviceGuid).FullName);
            Assert.EndsWith("timing.png", cache.GetGlyph(HostDefinitions.TimingGuid).FullName);
            Assert.EndsWith("step.png", cache.GetGlyph(HostDefinitions.StepGuid).FullName);
            // A GUID with no page yields null instead of throwing.
            Assert.Null(cache.GetGlyph("unknown"));
            // Only the step page is flagged as excluded from alphabetical order, so it alone is
            // listed.
            Assert.Equal(new[] { HostDefinitions.StepGuid }, cache.NonSortableGUID);
        }

        [Fact]
        public void TheButtonGlyphsAreTheFilesPresentInTheGlyphFolder()
        {
            HostDefinitions.SetUp();
            ImageURIResource glyphs = new ImageURIResource();

            Assert.EndsWith("find.png", glyphs.SearchGlyphPath.LocalPath);
            // HostDefinitions writes only find.png into the glyph folder, and the tree glyph is
            // expected to be null.
            Assert.Null(glyphs.TreeGlyphPath);
        }
    }
}
