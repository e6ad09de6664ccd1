/*
 * Holds the string keys under which bootstrap, loader, market-data adapter, bus, launcher and user
 * settings are named. Most follow a "prefix:name" form, but several values differ from what their
 * constant names suggest, so the literal value is the real key. The class is static and internal,
 * so only code in the same assembly can refer to these names.
 */
namespace Caldera.ShellHandler
{
    internal static class DomainProperties
    {
        /// <summary>
        /// Keys from here to the HTTP version all share the "bootstrap:" prefix.
        /// </summary>
        public const string BootstrapResetCache					= "bootstrap:resetCache";
        public const string BootstrapUsername					= "bootstrap:username";
        public const string BootstrapPassword					= "bootstrap:password";
        public const string BootstrapServiceRoot				= "bootstrap:serviceRoot";
        public const string BootstrapApplication				= "bootstrap:application";
        public const string BootstrapMdkServer					= "bootstrap:mdkServer";
        public const string BootstrapMdkUserName				= "bootstrap:mdkUserName";
        public const string BootstrapMdkPassword				= "bootstrap:mdkPassword";
        public const string BootstrapHttpVersion				= "bootstrap:httpVersion";

        public const string LoaderCompression					= "loader:compression";

        public const string MdkAdapterRealtimeEngineDns			= "mdkadapter:realtimeEngineDns";
        public const string MdkAdapterDelayedEngineDns			= "mdkadapter:delayedEngineDns";
        public const string MdkAdapterEnginePort				= "mdkadapter:enginePort";
        /// <summary>
        /// The stored key starts with "sharesutils:", not with the prefix its constant name
        /// implies, so any lookup must use this exact string.
        /// </summary>
        public const string SharedUtilsBackupUserXSSession      = "sharesutils:backupUserXSSession";
        public const string MdkAdapterDatabaseId                = "mdkadapter:databaseId";
        public const string MdkAdapterStpVersion                = "mdkadapter:stpVersion";

        public const string MdkAdapterMaxAlerts					= "mdkadapter:maxAlerts";
        public const string MdkAdapterCurrentAlerts				= "mdkadapter:currentAlerts";
		public const string MdkAdapterTotalTicks				= "mdkadapter:totalTicks";

        public const string BootstrapPreAuthenticate            = "bootstrap:preauthenticate";
        /// <summary>
        /// The value begins with "boostrap:" rather than "bootstrap:", so code that builds keys by
        /// hand from the usual prefix would not match it; use the constant.
        /// </summary>
        public const string BootstrapRtdServerPort              = "boostrap:boostrapRtdServerPort";

        /// <summary>
        /// This key also uses the "boostrap:" prefix, even though its constant name carries no
        /// prefix at all.
        /// </summary>
        public const string SyncRootName                        = "boostrap:syncRootName";
        public const string LauncherMainForm                    = "launcher:MainForm";

        /// <summary>
        /// This value has no colon or prefix at all, unlike the other keys, and is spelled as
        /// written here.
        /// </summary>
        public const string BootstrapReturnCode					= "boodstrapReturnedCode";
        public const string UserXSMioServer						= "userXS:MIOServer";
        public const string BootstrapMioServer					= "bootstrap:mioServer";


        public const string LauncherArguments					= "launcher:arguments";
        public const string BootstrapBus                  = "bootstrap:bus";
        public const string BootstrapBusServer             = "bootstrap:busserver";

        public const string BootstrapBusConnection         = "bootstrap:busconnection";
        public const string BusChannelData                 = "bus:channeldata";


        /// <summary>
        /// These keys differ only in their final segment, so a typo in any one of them names a
        /// separate, unrelated setting.
        /// </summary>
        public const string BootstrapNoQuotesUser            = "bootstrap:noquotesuser";
        public const string BootstrapNoEodBondsUser          = "bootstrap:noeodbondsuser";
        public const string BootstrapNoEodCdsUser            = "bootstrap:noeodcdsuser";
        public const string BootstrapNoEodCdsIndexUser       = "bootstrap:noeodcdsindexuser";
        public const string BootstrapNoEodLoansUser          = "bootstrap:noeodloansuser";
        public const string BootstrapNoIdcUser               = "bootstrap:noidcuser";
		public const string BootstrapNoEodTranchesUser       = "bootstrap:noeodtranchesuser";

        public const string BootstrapUserDataPath = "bootstrap:userDataPath";
        public const string BootstrapUserXS2ServicePath = "bootstrap:userXS2ServicePath";

    }
}
