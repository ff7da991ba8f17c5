namespace NationalInstruments.VeriStand.SystemStorageUI
{
    /// <summary>
    /// What BeginSearch hands the background search: the browser, the search string and the
    /// search session, all taken when the search began.
    /// </summary>
    class StorageChanAndAliasBrowserWorkerThreadParam
    {
        public StorageChannelAndAliasBrowser uiControl;
        public string searchString;
        public long searchSession;

        public StorageChanAndAliasBrowserWorkerThreadParam(StorageChannelAndAliasBrowser uiControl, string searchString, long searchSession)
        {
            this.uiControl = uiControl;
            this.searchString = searchString;
            this.searchSession = searchSession;
        }
    }
}
