/*
 * Builds a small tree and checks that the search list keeps only read-only channels under enabled
 * targets. It also checks their order: the section kept out of alphabetical order comes first,
 * then the other nodes sorted by name. Setting null roots empties the list.
 */
using System.Linq;
using NationalInstruments.VeriStand.SystemStorage;
using Xunit;

namespace NationalInstruments.VeriStand.SystemStorageUI.Tests
{
    public class NameSearchUtilityTests
    {
        /// <summary>
        /// Returns the child, so that calls nest to build deeper branches in one line.
        /// </summary>
        static BaseNodeType Add(BaseNodeType parent, BaseNodeType child)
        {
            parent.AttachedChildNodeWithoutCheck(child);
            return child;
        }

        [Fact]
        public void TheSearchListHoldsTheNodesTheTreeShowsInItsOrder()
        {
            HostDefinitions.SetUp();
            RootType root = new RootType("System Definition", "/tmp/system.def");
            BaseNodeType targets = root.Targets;
            BaseNodeType enabled = Add(targets, new TargetType("B", true));
            Add(enabled, new ChannelType("b2", false));
            Add(enabled, new ChannelType("b1", false));
            Add(enabled, new ChannelType("written", true));
            // A is disabled, so TravNdEnabledTargets drops a1. "written" is writable, so K_CHAN_R
            // drops it.
            Add(Add(targets, new TargetType("A", false)), new ChannelType("a1", false));
            // A type that the host keeps out of alphabetical order comes first.
            Add(Add(root, new SectionType("Zeta", HostDefinitions.StepGuid)), new ChannelType("z1", false));

            NameSearchUtility search = new NameSearchUtility();
            search.SetItemSearchFilter(ISystemDefinitionBrowserFilterType.K_CHAN_R, null, ISystemDefinitionBrowserFilterType.K_CUSTOM, new TravNdEnabledTargets());
            search.SetSearchRoots(root);
            search.InvokeRepopulateSearchList();
            // b2 was added before b1 but is listed after it, so children are sorted by name.
            Assert.Equal(new[] { "z1", "b1", "b2" }, search.ItemsToSearchCopy.Select(node => node.Name));

            search.SetSearchRoots(null);
            search.InvokeRepopulateSearchList();
            Assert.Empty(search.ItemsToSearchCopy);
        }
    }
}
