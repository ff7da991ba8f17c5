/*
 * Turns a browser filter-type enum value into a tree of traversal node filters that decides which
 * system definition nodes the browser offers. ConvertFilterTypeToFilterObj builds channel,
 * waveform or waveform-data-type filters, and for each _VIS variant it ANDs the result with a
 * visible-nodes filter. ConvertFilterTypeToFilterAlias covers only the channel kinds. It reuses
 * the first method with the plain (non-_VIS) type, wraps that result in an alias-dependent filter,
 * and applies the visibility AND outside it. Every call builds new filter objects, and no state is
 * kept between calls.
 */
using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.SystemStorageUI
{
    /// <summary>
    /// Stateless holder of the two static conversions; the enum values come in pairs of a base kind
    /// and its _VIS twin, which share one case body.
    /// </summary>
    internal class SystemDefinitionBrowserFilterType
    {
        /// <summary>
        /// The kind of a filter that is already built: both conversions hand it through.
        /// </summary>
        internal const ISystemDefinitionBrowserFilterType FullSystemDefinition = ISystemDefinitionBrowserFilterType.K_CUSTOM;

        /// <summary>
        /// Returns a new filter tree for filterType. customFilter is read only for K_CUSTOM, so any
        /// other type may be given null for it. Enum values not listed here yield null, and callers
        /// must handle that.
        /// </summary>
        internal static ITraverseNodeFilter ConvertFilterTypeToFilterObj(ISystemDefinitionBrowserFilterType filterType, ITraverseNodeFilter customFilter)
        {
            switch (filterType)
            {
                // Each pair of case labels shares one body; the inner if on filterType decides
                // whether the visibility wrapper is added.
                case ISystemDefinitionBrowserFilterType.K_CHAN_RW:
                case ISystemDefinitionBrowserFilterType.K_CHAN_RW_VIS:
                    ITraverseNodeFilter readFilter = new TravNdMatchChannelFilter(TravNdMatchChannelFilter.ChannelFilterType.ReadOnly);
                    ITraverseNodeFilter writeFilter = new TravNdMatchChannelFilter(TravNdMatchChannelFilter.ChannelFilterType.WriteOnly);
                    // Read-write is the Or of the ReadOnly and WriteOnly channel filters, so a
                    // channel that matches only ReadOnly still passes.
                    ITraverseNodeFilter readOrWriteFilter = new TravNdCompoundFilter(new ITraverseNodeFilter[] { readFilter, writeFilter }, TravNdCompoundFilter.CompoundEvaluation.Or);

                    if (filterType == ISystemDefinitionBrowserFilterType.K_CHAN_RW_VIS)
                    {
                        // With And, a node must pass the visible-nodes test and the read-or-write
                        // test; for example, K_CHAN_RW_VIS gives And(Visible, Or(ReadOnly,
                        // WriteOnly)).
                        return new TravNdCompoundFilter(new ITraverseNodeFilter[] { new TravNdVisibleNodes(), readOrWriteFilter }, TravNdCompoundFilter.CompoundEvaluation.And);
                    }
                    else
                    {
                        return readOrWriteFilter;
                    }
                case ISystemDefinitionBrowserFilterType.K_CHAN_R:
                case ISystemDefinitionBrowserFilterType.K_CHAN_R_VIS:
                    if (filterType == ISystemDefinitionBrowserFilterType.K_CHAN_R_VIS)
                    {
                        // Same shape as the read-write case, with the single ReadOnly channel
                        // filter in place of the Or.
                        return new TravNdCompoundFilter(new ITraverseNodeFilter[] { new TravNdVisibleNodes(), new TravNdMatchChannelFilter(TravNdMatchChannelFilter.ChannelFilterType.ReadOnly) }, TravNdCompoundFilter.CompoundEvaluation.And);
                    }
                    else
                    {
                        return new TravNdMatchChannelFilter(TravNdMatchChannelFilter.ChannelFilterType.ReadOnly);
                    }
                case ISystemDefinitionBrowserFilterType.K_CHAN_W:
                case ISystemDefinitionBrowserFilterType.K_CHAN_W_VIS:
                    if (filterType == ISystemDefinitionBrowserFilterType.K_CHAN_W_VIS)
                    {
                        // Visible writable channels: the WriteOnly channel filter is combined with
                        // the visible-nodes filter.
                        return new TravNdCompoundFilter(new ITraverseNodeFilter[] { new TravNdVisibleNodes(), new TravNdMatchChannelFilter(TravNdMatchChannelFilter.ChannelFilterType.WriteOnly) }, TravNdCompoundFilter.CompoundEvaluation.And);
                    }
                    else
                    {
                        return new TravNdMatchChannelFilter(TravNdMatchChannelFilter.ChannelFilterType.WriteOnly);
                    }
                case ISystemDefinitionBrowserFilterType.K_CHAN_FAULT:
                case ISystemDefinitionBrowserFilterType.K_CHAN_FAULT_VIS:
                    if (filterType == ISystemDefinitionBrowserFilterType.K_CHAN_FAULT_VIS)
                    {
                        // Fault kind: matches channels through the Fault channel filter type, and
                        // the _VIS variant adds the same visibility And.
                        return new TravNdCompoundFilter(new ITraverseNodeFilter[] { new TravNdVisibleNodes(), new TravNdMatchChannelFilter(TravNdMatchChannelFilter.ChannelFilterType.Fault) }, TravNdCompoundFilter.CompoundEvaluation.And);
                    }
                    else
                    {
                        return new TravNdMatchChannelFilter(TravNdMatchChannelFilter.ChannelFilterType.Fault);
                    }
                case ISystemDefinitionBrowserFilterType.K_CHAN_VOLT:
                case ISystemDefinitionBrowserFilterType.K_CHAN_VOLT_VIS:
                    if (filterType == ISystemDefinitionBrowserFilterType.K_CHAN_VOLT_VIS)
                    {
                        // Volatile kind: same pattern, using the Volatile channel filter type.
                        return new TravNdCompoundFilter(new ITraverseNodeFilter[] { new TravNdVisibleNodes(), new TravNdMatchChannelFilter(TravNdMatchChannelFilter.ChannelFilterType.Volatile) }, TravNdCompoundFilter.CompoundEvaluation.And);
                    }
                    else
                    {
                        return new TravNdMatchChannelFilter(TravNdMatchChannelFilter.ChannelFilterType.Volatile);
                    }
                case ISystemDefinitionBrowserFilterType.K_WAVE:
                case ISystemDefinitionBrowserFilterType.K_WAVE_VIS:
                    if (filterType == ISystemDefinitionBrowserFilterType.K_WAVE_VIS)
                    {
                        // Waveform kinds match on node type (WaveformChannel) and not on a channel
                        // filter type.
                        return new TravNdCompoundFilter(new ITraverseNodeFilter[] { new TravNdVisibleNodes(), new TravNdMatchNodeTypeFilter(NodeType.WaveformChannel) }, TravNdCompoundFilter.CompoundEvaluation.And);
                    }
                    else
                    {
                        return new TravNdMatchNodeTypeFilter(NodeType.WaveformChannel);
                    }
                case ISystemDefinitionBrowserFilterType.K_WAVE_DBL:
                case ISystemDefinitionBrowserFilterType.K_WAVE_DBL_VIS:
                    if (filterType == ISystemDefinitionBrowserFilterType.K_WAVE_DBL_VIS)
                    {
                        // Narrower than K_WAVE: matches on the waveform data type DBL instead of
                        // the node type.
                        return new TravNdCompoundFilter(new ITraverseNodeFilter[] { new TravNdVisibleNodes(), new TravNdMatchWFMDataType(WaveformTypeDataType.DBL) }, TravNdCompoundFilter.CompoundEvaluation.And);
                    }
                    else
                    {
                        return new TravNdMatchWFMDataType(WaveformTypeDataType.DBL);
                    }
                case ISystemDefinitionBrowserFilterType.K_WAVE_CDB:
                case ISystemDefinitionBrowserFilterType.K_WAVE_CDB_VIS:
                    if (filterType == ISystemDefinitionBrowserFilterType.K_WAVE_CDB_VIS)
                    {
                        // Same as the DBL case, with the CDB waveform data type.
                        return new TravNdCompoundFilter(new ITraverseNodeFilter[] { new TravNdVisibleNodes(), new TravNdMatchWFMDataType(WaveformTypeDataType.CDB) }, TravNdCompoundFilter.CompoundEvaluation.And);
                    }
                    else
                    {
                        return new TravNdMatchWFMDataType(WaveformTypeDataType.CDB);
                    }
                case ISystemDefinitionBrowserFilterType.K_CUSTOM:
                    // Returns the caller's object as given, with no visibility wrapper added, so
                    // it may be null.
                    return customFilter;
                default:
                    // Any other enum value produces no filter.
                    return null;
            }

        }

        /// <summary>
        /// Builds the alias form of a channel filter. Waveform kinds are not handled here; they
        /// fall to default and return null, while ConvertFilterTypeToFilterObj returns a filter for
        /// them.
        /// </summary>
        internal static ITraverseNodeFilter ConvertFilterTypeToFilterAlias(ISystemDefinitionBrowserFilterType filterType, ITraverseNodeFilter customFilter)
        {
            ITraverseNodeFilter aliasFilter;
            switch (filterType)
            {
                case ISystemDefinitionBrowserFilterType.K_CHAN_RW:
                case ISystemDefinitionBrowserFilterType.K_CHAN_RW_VIS:                    
                    // The base K_CHAN_RW is passed even for the _VIS case, so the inner tree has
                    // no visibility test. Visibility is applied once, outside the alias wrapper.
                    // K_CHAN_RW_VIS gives And(Visible, AliasDependent(Or(ReadOnly, WriteOnly))).
                    aliasFilter = new TravNdAliasDependentFilter(ConvertFilterTypeToFilterObj(ISystemDefinitionBrowserFilterType.K_CHAN_RW, customFilter));
                    
                    // Visibility is checked on the node itself, next to the alias-dependent
                    // filter, and not on whatever the inner channel filter examines.
                    if (filterType == ISystemDefinitionBrowserFilterType.K_CHAN_RW_VIS)
                    {
                        return new TravNdCompoundFilter(new ITraverseNodeFilter[] { new TravNdVisibleNodes(), aliasFilter }, TravNdCompoundFilter.CompoundEvaluation.And);
                    }
                    else
                    {
                        return aliasFilter;
                    }
                case ISystemDefinitionBrowserFilterType.K_CHAN_R:
                case ISystemDefinitionBrowserFilterType.K_CHAN_R_VIS:
                    // Read-only alias filter: the plain K_CHAN_R result is wrapped, so the inner
                    // filter is the bare ReadOnly channel match.
                    aliasFilter = new TravNdAliasDependentFilter(ConvertFilterTypeToFilterObj(ISystemDefinitionBrowserFilterType.K_CHAN_R, customFilter));
                    if (filterType == ISystemDefinitionBrowserFilterType.K_CHAN_R_VIS)
                    {
                        return new TravNdCompoundFilter(new ITraverseNodeFilter[] { new TravNdVisibleNodes(), aliasFilter }, TravNdCompoundFilter.CompoundEvaluation.And);
                    }
                    else
                    {
                        return aliasFilter;
                    }
                case ISystemDefinitionBrowserFilterType.K_CHAN_W:
                case ISystemDefinitionBrowserFilterType.K_CHAN_W_VIS:
                    // Write-only alias filter, built the same way from the plain K_CHAN_W filter.
                    aliasFilter = new TravNdAliasDependentFilter(ConvertFilterTypeToFilterObj(ISystemDefinitionBrowserFilterType.K_CHAN_W, customFilter));
                    if (filterType == ISystemDefinitionBrowserFilterType.K_CHAN_W_VIS)
                    {
                        return new TravNdCompoundFilter(new ITraverseNodeFilter[] { new TravNdVisibleNodes(), aliasFilter }, TravNdCompoundFilter.CompoundEvaluation.And);
                    }
                    else
                    {
                        return aliasFilter;
                    }
                case ISystemDefinitionBrowserFilterType.K_CHAN_FAULT:
                case ISystemDefinitionBrowserFilterType.K_CHAN_FAULT_VIS:
                    // Fault alias filter, built from the plain K_CHAN_FAULT filter and made
                    // visible only for the _VIS type.
                    aliasFilter = new TravNdAliasDependentFilter(ConvertFilterTypeToFilterObj(ISystemDefinitionBrowserFilterType.K_CHAN_FAULT, customFilter));
                    if (filterType == ISystemDefinitionBrowserFilterType.K_CHAN_FAULT_VIS)
                    {
                        return new TravNdCompoundFilter(new ITraverseNodeFilter[] { new TravNdVisibleNodes(), aliasFilter }, TravNdCompoundFilter.CompoundEvaluation.And);
                    }
                    else
                    {
                        return aliasFilter;
                    }
                case ISystemDefinitionBrowserFilterType.K_CHAN_VOLT:
                case ISystemDefinitionBrowserFilterType.K_CHAN_VOLT_VIS:
                    // Volatile alias filter, built from the plain K_CHAN_VOLT filter in the same
                    // way.
                    aliasFilter = new TravNdAliasDependentFilter(ConvertFilterTypeToFilterObj(ISystemDefinitionBrowserFilterType.K_CHAN_VOLT, customFilter));
                    if (filterType == ISystemDefinitionBrowserFilterType.K_CHAN_VOLT_VIS)
                    {
                        return new TravNdCompoundFilter(new ITraverseNodeFilter[] { new TravNdVisibleNodes(), aliasFilter }, TravNdCompoundFilter.CompoundEvaluation.And);
                    }
                    else
                    {
                        return aliasFilter;
                    }
                case ISystemDefinitionBrowserFilterType.K_CUSTOM:
                    // The custom filter is returned without an alias-dependent wrapper, so for
                    // K_CUSTOM both conversions return the same object.
                    return customFilter;
                default:
                    // Unhandled values, including every waveform kind, return null.
                    return null;
            }
        }
    }
}
