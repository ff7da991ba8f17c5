/*
 * Checks that the error list holds one entry per node, in the order added, and that removing a
 * node's entry drops it. Refreshing a node replaces its entry with a new object for the same node.
 */
using System.Linq;
using NationalInstruments.VeriStand.SystemStorage;
using Xunit;

namespace NationalInstruments.VeriStand.SystemStorageUI.Tests
{
    public class UI_ErrorCollectionTests
    {
        [Fact]
        public void TheErrorListKeepsOneEntryForEachNodeInError()
        {
            BaseNodeType first = new ChannelType("first", false);
            BaseNodeType second = new ChannelType("second", false);
            UI_ErrorCollection errors = new UI_ErrorCollection();

            errors.CreateNewErrorEntryForNode(first);
            errors.CreateNewErrorEntryForNode(second);
            Assert.Equal(new[] { first, second }, errors.Select(entry => entry.Node));

            errors.RemoveErrorEntryForNode(first);
            UI_ErrorEntry before = errors.Single();
            errors.RefreshEntryForNode(second);
            Assert.Same(second, errors.Single().Node);
            // The entry is not the same instance, so refreshing builds a new entry rather than
            // updating the old one.
            Assert.NotSame(before, errors.Single());
        }
    }
}
