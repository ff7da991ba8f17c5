using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.SystemStorageUI
{
    /// <summary>
    /// this enum is used to set up filter for browser
    /// </summary>
    public enum ISystemDefinitionBrowserFilterType: byte
    {
        /// <summary>
        /// filter read channel
        /// </summary>
        K_CHAN_R = 0,

        /// <summary>
        /// filter write channel
        /// </summary>
        K_CHAN_W,

        /// <summary>
        /// filter read/write channel
        /// </summary>
        K_CHAN_RW,

        /// <summary>
        /// filter volt channel
        /// </summary>
        K_CHAN_VOLT,

        /// <summary>
        /// filter read/write channel and without faulted
        /// </summary>
        K_CHAN_FAULT,

        /// <summary>
        /// no filter channel
        /// </summary>
        K_ALL,

        /// <summary>
        /// use custom defined channel filter
        /// </summary>
        K_CUSTOM,

        /// <summary>
        /// The _VIS members form a second set that follows the plain channel kinds; appending here
        /// keeps the numbered values of the earlier members unchanged.
        /// </summary>
        K_CHAN_R_VIS,
        K_CHAN_W_VIS,
        K_CHAN_RW_VIS,
        K_CHAN_VOLT_VIS,
        K_CHAN_FAULT_VIS,

        /// <summary>
        /// filter waveform channel
        /// </summary>
        K_WAVE,
        /// <summary>
        /// Inserting members above this point would shift every later value, since the enum is
        /// numbered implicitly from K_CHAN_R = 0.
        /// </summary>
        K_WAVE_VIS,
        /// <summary>
        /// filters of double waveform channel
        /// </summary>
        K_WAVE_DBL,     // filter double waveform
        /// <summary>
        /// Members stay byte-sized, so the enum is limited to 256 values.
        /// </summary>
        K_WAVE_CDB,     // filter complex double waveform
        K_WAVE_DBL_VIS,
        K_WAVE_CDB_VIS,

        /// <summary>
        /// a filter that is already built, handed through as K_CUSTOM is
        /// </summary>
        K_NON_EXPLICIT_INPUT = K_CUSTOM,
    }
}
