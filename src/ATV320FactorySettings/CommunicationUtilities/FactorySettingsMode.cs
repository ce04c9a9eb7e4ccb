namespace ATV320FactorySettings.CommunicationUtilities
{
    /// <summary>
    /// Configuration type of the drive (CGTY).
    /// </summary>
    public enum FactorySettingsMode
    {
        /// <summary>
        /// Machine builder configuration: the customer configurations cannot be stored or restored.
        /// </summary>
        OEM = 0,

        /// <summary>
        /// Customer configuration.
        /// </summary>
        CUS = 1,

        /// <summary>
        /// Bundle configuration.
        /// </summary>
        BB = 2,

        /// <summary>
        /// Name the save service uses for CUS.
        /// </summary>
        CUSTOMER = CUS,

        /// <summary>
        /// Name the save service uses for BB.
        /// </summary>
        TOKOB = BB
    }
}
