using System.Collections.Generic;
using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.SystemStorageUI
{
    /// <summary>
    /// Builds the list that a browser tab searches: the nodes its tree shows below the root that
    /// pass the leaf filter, in the order the tree shows them.
    /// </summary>
    class NameSearchUtility
    {
        #region Defines

        ITraverseNodeFilter m_leafFilter;
        ITraverseNodeFilter m_branchFilter;
        BaseNodeType m_root;
        List<BaseNodeType> m_itemsToSearch = new List<BaseNodeType>();

        #endregion

        #region Method

        /// <summary>
        /// Each kind is turned into its filter as the browsers do.
        /// </summary>
        public void SetItemSearchFilter(ISystemDefinitionBrowserFilterType leafFilterType, ITraverseNodeFilter leafFilter,
                                        ISystemDefinitionBrowserFilterType branchFilterType, ITraverseNodeFilter branchFilter)
        {
            m_leafFilter = SystemDefinitionBrowserFilterType.ConvertFilterTypeToFilterObj(leafFilterType, leafFilter);
            m_branchFilter = SystemDefinitionBrowserFilterType.ConvertFilterTypeToFilterObj(branchFilterType, branchFilter);
        }

        public void SetSearchRoots(BaseNodeType root)
        {
            m_root = root;
        }

        /// <summary>
        /// Rebuilds the list; a null root gives an empty one.
        /// </summary>
        public void InvokeRepopulateSearchList()
        {
            m_itemsToSearch = new List<BaseNodeType>();
            if (m_root != null)
            {
                AddShownChildren(m_root, XSDCache.theInstance.NonSortableGUID.ToArray());
            }
        }

        private void AddShownChildren(BaseNodeType parent, string[] nonSortableGuids)
        {
            foreach (BaseNodeType child in parent.GetSortedNodeChildren(false, true, nonSortableGuids, m_leafFilter, m_branchFilter))
            {
                if (m_leafFilter == null || m_leafFilter.CheckWithFilter(child))
                {
                    m_itemsToSearch.Add(child);
                }
                AddShownChildren(child, nonSortableGuids);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// A copy of the list, which the caller owns.
        /// </summary>
        public List<BaseNodeType> ItemsToSearchCopy
        {
            get { return new List<BaseNodeType>(m_itemsToSearch); }
        }

        #endregion
    }
}
