namespace Caldera.ShellHandler
{
    /// <summary>
    /// Denotes the particular Caldera applications which are defined in this project.
    /// </summary>
    [System.Serializable]
    public enum CalderaApplication
    {
        /// <summary>
        /// Unknown is the first member and so the default value of the enum.
        /// </summary>
        Unknown,
        /// <summary>
        /// Members use implicit values; inserting or reordering changes the numbers already
        /// serialized.
        /// </summary>
        Rtd,
        Desktop,
        IM,
        TestDaemon,
        DataServer,
        Welmedex,
        XLTrading
    }
}
