/*
 * Finds data-provider factories through MEF and hands them out by name from a process-wide
 * singleton. RegisterProviders builds a catalog from this assembly and a plugin folder, composes a
 * new singleton and calls RefreshProviders. RefreshProviders rebuilds the name-to-provider map,
 * keeping the highest version when a name repeats. Later catalog changes raise ExportsChanged, and
 * so do file changes in the plugin folder seen by a FileSystemWatcher; each one rebuilds the map
 * again. Lookups read whichever map was last swapped in, and each factory is created on first
 * access to its Lazy value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.IO;
using System.Reflection;
using Sollavo.Util.Logging;

namespace Sollavo.TalvelixApiCommon.Plugin
{
	/// <summary>
	/// Carries the caller's credentials to each factory when its data permission is requested.
	/// </summary>
	public class PluginContext
	{
		public string Username { get; private set; }
		public string Password { get; private set; }

		public PluginContext(string userName, string password)
		{
			Username = userName;
			Password = password;
		}
	}

	public class PluginDataProviderConfig
	{
		static private CompositionContainer s_container;
		/// <summary>
		/// Filled by ComposeParts; AllowRecomposition lets MEF replace it when the catalog changes.
		/// </summary>
		[ImportMany(AllowRecomposition = true)]
		private IEnumerable<Lazy<IPluginDataProviderFactory, IPluginDataProviderFactoryMeta>> m_dataProviders;
		/// <summary>
		/// Built by RefreshProviders and replaced as a whole rather than edited in place.
		/// </summary>
		private Dictionary<string, Lazy<IPluginDataProviderFactory, IPluginDataProviderFactoryMeta>> m_providerMap = new Dictionary<string, Lazy<IPluginDataProviderFactory, IPluginDataProviderFactoryMeta>>();

		/// <summary>
		/// Until RegisterProviders runs, this instance has an empty map, so every lookup finds
		/// nothing.
		/// </summary>
		static PluginDataProviderConfig s_instance = new PluginDataProviderConfig();

		private PluginDataProviderConfig()
		{
		}

		public static PluginDataProviderConfig GetInstance()
		{
			return s_instance;
		}

		/// <summary>
		/// Reading Value creates each factory the first time it is used.
		/// </summary>
		public IPluginDataProviderFactory[] GetAllDataProviders()
		{
            List<IPluginDataProviderFactory> list = new List<IPluginDataProviderFactory>();
            foreach (Lazy<IPluginDataProviderFactory, IPluginDataProviderFactoryMeta> item in m_providerMap.Values)
            {
                list.Add(item.Value);
            }
            return list.ToArray();
		}

		/// <summary>
		/// Names match exactly and case-sensitively; an unknown name returns null.
		/// </summary>
		public IPluginDataProviderFactory GetDataProviderFactory(string providerName)
		{
            IPluginDataProviderFactory result;
            lock (this)
            {
                Lazy<IPluginDataProviderFactory, IPluginDataProviderFactoryMeta> factory = null;
                if (m_providerMap.TryGetValue(providerName, out factory))
                {
                    result = factory.Value;
                }
                else
                {
                    result = null;
                }
            }
            return result;
		}

		public IPluginDataPermission[] GetAllDataPermissions(PluginContext context)
		{
            List<IPluginDataPermission> list = new List<IPluginDataPermission>();
            foreach (Lazy<IPluginDataProviderFactory, IPluginDataProviderFactoryMeta> item in m_providerMap.Values)
            {
                // Every provider is asked with the same context, and its result is added as
                // returned.
                IPluginDataPermission permission = item.Value.GetDataPermission(context);
                list.Add(permission);
            }
            return list.ToArray();
		}

		private IEnumerable<Lazy<IPluginDataProviderFactory, IPluginDataProviderFactoryMeta>> DataProviders
		{
			get { return m_dataProviders; }
		}

		private static void RefreshProviders()
		{
			// The map is built from scratch out of the current imports and then swapped in under
			// the singleton's lock.
			Dictionary<string, Lazy<IPluginDataProviderFactory, IPluginDataProviderFactoryMeta>> newMap = new Dictionary<string, Lazy<IPluginDataProviderFactory, IPluginDataProviderFactoryMeta>>();
            lock (s_instance)
            {
                foreach (Lazy<IPluginDataProviderFactory, IPluginDataProviderFactoryMeta> item in s_instance.m_dataProviders)
                {
                    Lazy<IPluginDataProviderFactory, IPluginDataProviderFactoryMeta> current = null;
                    // When a name repeats, the later import replaces the earlier one only if its
                    // version is strictly higher; on a tie the first one seen stays. Example: 1.2
                    // then 1.10 keeps 1.10, because Version compares each part as a number.
                    if (newMap.TryGetValue(item.Metadata.Name, out current))
                    {
                        // check versions
                        // A missing version, or one that TryParse cannot read (it then writes
                        // null), counts as 0.1.
                        Version oldVer;
                        if (string.IsNullOrEmpty(current.Metadata.Version) || !Version.TryParse(current.Metadata.Version, out oldVer))
                        {
                            oldVer = new Version("0.1");
                        }

                        Version newVer;
                        if (string.IsNullOrEmpty(item.Metadata.Version) || !Version.TryParse(item.Metadata.Version, out newVer))
                        {
                            newVer = new Version("0.1");
                        }

                        if (newVer > oldVer)
                        {
                            Sollavo.Util.Logging.LogHelper.log(string.Format("Removing Plugin {0} Version={1}", current.Metadata.Name, current.Metadata.Version), Sollavo.Util.Logging.LogLevel.INFO);
                            newMap.Remove(item.Metadata.Name);

                            Sollavo.Util.Logging.LogHelper.log(string.Format("Adding Plugin {0} Version={1}", item.Metadata.Name, item.Metadata.Version), Sollavo.Util.Logging.LogLevel.INFO);
                            newMap.Add(item.Metadata.Name, item);
                        }
                    }
                    else
                    {
                        Sollavo.Util.Logging.LogHelper.log(string.Format("Adding Plugin {0} Version={1}", item.Metadata.Name, item.Metadata.Version), Sollavo.Util.Logging.LogLevel.INFO);
                        newMap.Add(item.Metadata.Name, item);
                    }
                }
                s_instance.m_providerMap = newMap;
            }
		}

		/// <summary>
		/// The library's own assembly is always included. The plugin folder is added only if it
		/// exists; without it the watcher below cannot be created, and that is logged.
		/// </summary>
		public static void RegisterProviders(string path)
		{
			var catalog = new AggregateCatalog();
			catalog.Catalogs.Add(new AssemblyCatalog(typeof(PluginDataProviderConfig).Assembly));

			DirectoryCatalog pluginDir = null;
			if (Directory.Exists(path))
			{
				pluginDir = new DirectoryCatalog(path);
				catalog.Catalogs.Add(pluginDir);
			}

			// Create the CompositionContainer with the parts in the catalog
			s_container = new CompositionContainer(catalog);

			try
			{
				// Fill the imports of this object
				s_instance = new PluginDataProviderConfig();
				// Fills m_dataProviders on the new instance before the map is built from it.
				s_container.ComposeParts(s_instance);
				// Subscribed before the first refresh, so any later catalog change also rebuilds
				// the map.
				s_container.ExportsChanged += (s, e) => RefreshProviders();
				RefreshProviders();

                // If this step fails, the providers composed above stay registered.
                FileSystemWatcher watcher = new FileSystemWatcher(pluginDir.FullPath);
                watcher.EnableRaisingEvents = true;
                watcher.IncludeSubdirectories = true;
                // Reacts to name changes and writes of files and folders at any depth below the
                // plugin folder.
                watcher.NotifyFilter = NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.FileName;

                // Refreshing the DirectoryCatalog triggers recomposition, whose ExportsChanged
                // event calls RefreshProviders. The events come on threads of their own, so the
                // refreshes take turns.
                watcher.Changed += (object s, FileSystemEventArgs e) => { lock (pluginDir) pluginDir.Refresh(); };
                watcher.Created += (object s, FileSystemEventArgs e) => { lock (pluginDir) pluginDir.Refresh(); };
                watcher.Deleted += (object s, FileSystemEventArgs e) => { lock (pluginDir) pluginDir.Refresh(); };
            }
            catch (Exception ex)
			{
                // The error is logged and not rethrown, so RegisterProviders returns normally
                // either way.
                LogHelper.log(string.Format("Exception registering data providers - {0}", ex.ToString()), LogLevel.ERROR);
			}
		}
	}

	/// <summary>
	/// Marks a class as an IPluginDataProviderFactory export, with Name and Version as MEF
	/// metadata; RefreshProviders uses them as the map key and for version comparison.
	/// </summary>
	[MetadataAttribute]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
	public class PluginAttribute : ExportAttribute
	{
		/// <summary>
		/// Plugins that leave Name unset all share the empty key.
		/// </summary>
		string m_name = "";
		/// <summary>
		/// Matches the 0.1 that RefreshProviders assumes for a missing or unreadable version.
		/// </summary>
		string m_version = "0.1";

		public PluginAttribute() : base(typeof(IPluginDataProviderFactory))
		{
		}

		public string Name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		public string Version
		{
			get { return m_version; }
			set { m_version = value; }
		}
	}
}
