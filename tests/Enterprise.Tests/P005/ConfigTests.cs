/*
 * Tests the Config base class through SampleConfig: loading from a folder, merging overlay files
 * into keyed lists, substituting %name% variables from an environment config, reloading on change,
 * saving, and reporting faults. withEnvironment writes an environment file and an identification
 * file that points to it through the P005_ENV_CONFIG variable. It then initialises the environment
 * from that folder, runs the body, and clears both the shared ConfigEnvironment instance and the
 * variable. That state is process-wide, so the class sits in a named collection whose tests do not
 * run in parallel with each other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Sollavo.Util.Configuration;
using Sollavo.Util.Configuration.DataModel;
using Sollavo.Util.Serialization;
using Sollavo.Util.Exceptions;
using Xunit;

namespace Enterprise.Tests.P005
{
	[Collection("P005 ConfigEnvironment")]
	public class ConfigTests
	{
		public class SampleField
		{
			[XmlAttribute("name")] public string Name { get; set; }
			[XmlAttribute("value")] public string Value { get; set; }
		}

		/// <summary>A Config subclass the way 002's FieldConfig and 003's Preferences make theirs.</summary>
		[XmlRoot("SampleConfig")]
		public class SampleConfig : Config
		{
			public SampleConfig() { }
			/// <summary>
			/// The merge flag turns on the MergeElement and MergeFile handling in the loaded XML.
			/// </summary>
			public SampleConfig(string dir, string file, bool merge = false) : base(dir, file, merge) { }

			public string Server { get; set; }

			[XmlArray("Fields"), XmlArrayItem("Field")]
			public List<SampleField> Fields { get; set; }

			/// <summary>
			/// Exposes checkInstance: it returns the same instance while the files are unchanged,
			/// or a reloaded one after they change.
			/// </summary>
			public static SampleConfig check(SampleConfig instance) { return (SampleConfig)checkInstance(instance); }

			/// <summary>As FieldConfig.load: the merge flag is not serialised, so it is handed on.</summary>
			public override Config load()
			{
				Config config = base.load();
				config.IsMergeFileFormat = IsMergeFileFormat;
				return config;
			}
		}

		/// <summary>
		/// Server takes %Url% from the environment, and Fields merge on the name attribute.
		/// absent.xml never exists, and loading still succeeds without it.
		/// </summary>
		const string MAIN = "<SampleConfig><ReloadDelay>0</ReloadDelay><Server>%Url%</Server>"
			+ "<MergeElement name='Fields' key='name'/><MergeFile name='overlay.xml'/><MergeFile name='absent.xml'/>"
			+ "<Fields><Field name='a' value='1'/></Fields></SampleConfig>";

		static void withEnvironment(TempDir dir, Action action)
		{
			string envFile = dir.Write("env.xml", "<EnvironmentConfig name='Root'><Variables><Variable name='Host'>root-host</Variable></Variables>"
				+ "<Environments><Environment name='Test'><Variables><Variable name='Url'>http://%Host%/api</Variable></Variables></Environment></Environments></EnvironmentConfig>");
			dir.Write(Sollavo.Util.Configuration.DataModel.EnvironmentIdentificationConfig.FILE_NAME,
				"<EnvironmentIdentificationConfig><EnvironmentNamespace>Root.Test</EnvironmentNamespace>"
				+ "<EnvironmentConfigPathSystemVariable>P005_ENV_CONFIG</EnvironmentConfigPathSystemVariable></EnvironmentIdentificationConfig>");
			System.Environment.SetEnvironmentVariable("P005_ENV_CONFIG", envFile);
			try
			{
				EnvironmentConfigHelper.InitialiseEnvironmentConfig(dir.Path);
				action();
			}
			finally
			{
				// Resets the shared environment so later tests load without substitution.
				ConfigEnvironment.Instance = null;
				System.Environment.SetEnvironmentVariable("P005_ENV_CONFIG", null);
			}
		}

		[Fact]
		public void LoadsMergesSubstitutesReloadsAndSaves()
		{
			using (TempDir dir = new TempDir())
			{
				dir.Write("main.xml", MAIN);
				dir.Write("overlay.xml", "<SampleConfig><Fields><Field name='b' value='%Host%'/></Fields></SampleConfig>");
				withEnvironment(dir, () =>
				{
					// Overlay entries come first: b, with %Host% replaced by root-host, then a
					// from the main file.
					SampleConfig config = (SampleConfig)new SampleConfig(dir.Path, "main.xml", true).load();
					Assert.Equal(Path.Combine(dir.Path, "main.xml"), config.FullFileName);
					Assert.Equal("http://root-host/api", config.Server);
					Assert.Equal(new[] { "b=root-host", "a=1" }, config.Fields.ConvertAll(f => f.Name + "=" + f.Value));

					// unchanged files: the same instance comes back
					Assert.Same(config, SampleConfig.check(config));

					// a newer overlay reloads the merged file
					string overlay = dir.Write("overlay.xml", "<SampleConfig><Fields><Field name='c' value='3'/></Fields></SampleConfig>");
					// Setting the write time five minutes ahead makes the overlay clearly newer
					// than the loaded snapshot. The reload then yields c from the new overlay
					// followed by a, and b is gone.
					File.SetLastWriteTime(overlay, DateTime.Now.AddMinutes(5));
					SampleConfig reloaded = SampleConfig.check(config);
					Assert.NotSame(config, reloaded);
					Assert.Equal(new[] { "c", "a" }, reloaded.Fields.ConvertAll(f => f.Name));
				});

				// Without the merge flag and outside withEnvironment, %Url% stays literal. save
				// writes back to main.xml, and a fresh load reads the new value.
				SampleConfig plain = (SampleConfig)new SampleConfig(dir.Path, "main.xml").load();
				Assert.Equal("%Url%", plain.Server);
				plain.Server = "saved";
				plain.save();
				Assert.Equal("saved", ((SampleConfig)new SampleConfig(dir.Path, "main.xml").load()).Server);
			}
		}

		[Fact]
		public void EachEnvironmentLevelKeepsItsOwnValues()
		{
			EnvironmentConfig config = ObjectXmlSerializationHelper<EnvironmentConfig>.loadFromString("<EnvironmentConfig name='Root'>"
				+ "<Variables><Variable name='Region'>eu</Variable></Variables>"
				+ "<VariableBlocks><VariableBlock name='Web'><Variables><Variable name='Url'>http://%Host%/api</Variable></Variables></VariableBlock></VariableBlocks>"
				+ "<Environments><Environment name='A'><Variables><Variable name='Host'>a-host</Variable></Variables>"
				+ "<VariableBlockReferences><VariableBlockReference>Web</VariableBlockReference></VariableBlockReferences></Environment>"
				+ "<Environment name='B'><Variables><Variable name='Host'>b-host</Variable></Variables>"
				+ "<VariableBlockReferences><VariableBlockReference>Web</VariableBlockReference></VariableBlockReferences></Environment></Environments></EnvironmentConfig>");
			// Post-processing must run after parsing and before any look-up. The Web block's Url
			// refers to %Host%, which each environment defines differently.
			config.PerformPostSerialisationProcessing();
			EnvironmentHierarchyBase a = config.GetHierarchyLevelByNamespace("Root.A");
			EnvironmentHierarchyBase b = config.GetHierarchyLevelByNamespace("Root.B");

			// both levels resolve the shared block with their own host
			Assert.Equal("http://a-host/api", a.GetVariable("Url").Value);
			Assert.Equal("http://b-host/api", b.GetVariable("Url").Value);

			// setting an inherited variable on a level leaves the parent and the other levels as they are
			a.SetVariable("Region", "us");
			Assert.Equal("us", a.GetVariable("Region").Value);
			Assert.Equal("eu", config.GetVariable("Region").Value);
			Assert.Equal("eu", b.GetVariable("Region").Value);
		}

		[Fact]
		public void FaultsAreReported()
		{
			using (TempDir dir = new TempDir())
			{
				// A file that does not exist is reported as UserVisibleException.
				Assert.Throws<UserVisibleException>(() => new SampleConfig(dir.Path, "none.xml").load());

				dir.Write("main.xml", MAIN);
				dir.Write("overlay.xml", "<SampleConfig><Fields><Field name='a' value='2'/></Fields></SampleConfig>");
				// The overlay repeats key a, which main.xml already has. In merge mode this
				// duplicate fails with an ApplicationException naming the key.
				Exception e = Assert.Throws<ApplicationException>(() => new SampleConfig(dir.Path, "main.xml", true).load());
				Assert.Contains("keys a", e.Message);

				EnvironmentConfig circular = ObjectXmlSerializationHelper<EnvironmentConfig>.loadFromString("<EnvironmentConfig name='Root'><Variables>"
					+ "<Variable name='A'>%B%</Variable><Variable name='B'>x-%A%</Variable></Variables></EnvironmentConfig>");
				circular.PerformPostSerialisationProcessing();
				// A refers to B and B refers back to A, so resolution cannot finish. The exception
				// comes when Variables is read, not during post-processing.
				Assert.Throws<EnvironmentConfigException>(() => circular.Variables);

				dir.Write("unknown.xml", "<SampleConfig><Server>%Nope%</Server></SampleConfig>");
				withEnvironment(dir, () =>
				{
					MissingEnvironmentVariableException missing = Assert.Throws<MissingEnvironmentVariableException>(
						() => new SampleConfig(dir.Path, "unknown.xml").load());
					// An undefined %Nope% is reported with the bare variable name.
					Assert.Equal(new[] { "Nope" }, missing.MissingVariables);
				});
			}
		}
	}
}
