/*
 * Checks that each browser filter kind, turned into a node filter and into an alias filter, lets
 * through the expected members of a fixed node set. Passing runs a filter over Nodes and joins the
 * names that pass with single spaces, so an expected string fixes both which nodes pass and their
 * order. An empty string means no node passes. The theory pairs each kind with its visible twin,
 * and a null alias expectation means the kind yields no alias filter at all. The fact checks that
 * kinds which carry a prebuilt filter return that same instance from both conversions.
 */
using System.Linq;
using NationalInstruments.VeriStand.SystemStorage;
using Xunit;
using Kind = NationalInstruments.VeriStand.SystemStorageUI.ISystemDefinitionBrowserFilterType;

namespace NationalInstruments.VeriStand.SystemStorageUI.Tests
{
    public class FilterKindTests
    {
        static readonly ChannelType Read = new ChannelType("Read", false);
        static readonly ChannelType Write = new ChannelType("Write", true);
        /// <summary>
        /// Writable, faulting, volatile and hidden at once, so it is expected in the write,
        /// read-write, fault and volatile lists but never in a visible list. Its alias AliasHidden
        /// is itself visible and stays in the visible alias lists.
        /// </summary>
        static readonly ChannelType Hidden = new ChannelType("Hidden", true) { CanFault = true, Volatile = true, Visible = false };
        /// <summary>
        /// The order here is the order of names in every expected string. The section is expected
        /// to pass no listed kind.
        /// </summary>
        static readonly BaseNodeType[] Nodes =
        {
            Read,
            Write,
            Hidden,
            new ChannelType("Faulty", false) { CanFault = true },
            new ChannelType("Volatile", false) { Volatile = true },
            new ChannelType("Dbl", WaveformTypeDataType.DBL),
            new ChannelType("Cdb", WaveformTypeDataType.CDB) { Visible = false },
            new AliasType("AliasRead", Read),
            new AliasType("AliasWrite", Write) { Visible = false },
            new AliasType("AliasHidden", Hidden),
            new SectionType("Section", "section"),
        };

        /// <summary>
        /// For example, K_CHAN_R_VIS yields "Read Faulty Volatile Dbl": the non-writable channels,
        /// minus Cdb, which is hidden.
        /// </summary>
        static string Passing(ITraverseNodeFilter filter)
        {
            return string.Join(" ", Nodes.Where(filter.CheckWithFilter).Select(node => node.Name));
        }

        [Theory]
        [InlineData(Kind.K_CHAN_R, Kind.K_CHAN_R_VIS, "Read Faulty Volatile Dbl Cdb", "Read Faulty Volatile Dbl", "AliasRead", "AliasRead")]
        [InlineData(Kind.K_CHAN_W, Kind.K_CHAN_W_VIS, "Write Hidden", "Write", "AliasWrite AliasHidden", "AliasHidden")]
        [InlineData(Kind.K_CHAN_RW, Kind.K_CHAN_RW_VIS, "Read Write Hidden Faulty Volatile Dbl Cdb", "Read Write Faulty Volatile Dbl", "AliasRead AliasWrite AliasHidden", "AliasRead AliasHidden")]
        [InlineData(Kind.K_CHAN_FAULT, Kind.K_CHAN_FAULT_VIS, "Hidden Faulty", "Faulty", "AliasHidden", "AliasHidden")]
        [InlineData(Kind.K_CHAN_VOLT, Kind.K_CHAN_VOLT_VIS, "Hidden Volatile", "Volatile", "AliasHidden", "AliasHidden")]
        [InlineData(Kind.K_WAVE, Kind.K_WAVE_VIS, "Dbl Cdb", "Dbl", null, null)]
        [InlineData(Kind.K_WAVE_DBL, Kind.K_WAVE_DBL_VIS, "Dbl", "Dbl", null, null)]
        [InlineData(Kind.K_WAVE_CDB, Kind.K_WAVE_CDB_VIS, "Cdb", "", null, null)]
        public void EachKindAndItsVisibleTwinLetThroughTheirNodesAndTheAliasesOfThem(Kind kind, Kind visibleKind, string nodes, string visibleNodes, string aliases, string visibleAliases)
        {
            Assert.Equal(nodes, Passing(SystemDefinitionBrowserFilterType.ConvertFilterTypeToFilterObj(kind, null)));
            Assert.Equal(visibleNodes, Passing(SystemDefinitionBrowserFilterType.ConvertFilterTypeToFilterObj(visibleKind, null)));

            ITraverseNodeFilter aliasFilter = SystemDefinitionBrowserFilterType.ConvertFilterTypeToFilterAlias(kind, null);
            ITraverseNodeFilter visibleAliasFilter = SystemDefinitionBrowserFilterType.ConvertFilterTypeToFilterAlias(visibleKind, null);
            // Comparing null with null separates a kind that has no alias filter from one whose
            // filter passes nothing, which gives "".
            Assert.Equal(aliases, aliasFilter == null ? null : Passing(aliasFilter));
            Assert.Equal(visibleAliases, visibleAliasFilter == null ? null : Passing(visibleAliasFilter));
        }

        [Fact]
        public void TheKindsOfAFilterAlreadyBuiltHandItThrough()
        {
            ITraverseNodeFilter custom = new TravNdVisibleNodes();
            // For these three kinds, the filter passed in as the second argument is expected back
            // unchanged. For the other kinds above, null is passed there.
            foreach (Kind kind in new[] { Kind.K_CUSTOM, Kind.K_NON_EXPLICIT_INPUT, SystemDefinitionBrowserFilterType.FullSystemDefinition })
            {
                Assert.Same(custom, SystemDefinitionBrowserFilterType.ConvertFilterTypeToFilterObj(kind, custom));
                Assert.Same(custom, SystemDefinitionBrowserFilterType.ConvertFilterTypeToFilterAlias(kind, custom));
            }
        }
    }
}
