/*
 * Round-trips one sample object through the XML, binary and base64 forms of
 * ObjectXmlSerializationHelper, then through JSONSerializer. It also checks
 * RemoteSerializationCache, which stores entries only while a RemoteContextData call context is
 * set and keeps them separate for each context. That test leaves the context as null on exit so
 * later tests see none.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Sollavo.Util.Serialization;
using Xunit;

namespace Enterprise.Tests.P005
{
	public class SerializationTests
	{
		public enum SampleKind { Plain, Gold }

		/// <summary>
		/// Needed for the binary format, which goes through BinaryFormatter.
		/// </summary>
		[Serializable]
		public class SampleItem
		{
			public string Name { get; set; }
			public int Count { get; set; }
			public DateTime When { get; set; }
			public SampleKind Kind { get; set; }
		}

		/// <summary>
		/// Every field except the name is fixed, so two calls with the same name pass same().
		/// </summary>
		static SampleItem item(string name) { return new SampleItem { Name = name, Count = 3, When = new DateTime(2024, 3, 4), Kind = SampleKind.Gold }; }

		/// <summary>
		/// Compares field by field because SampleItem does not override Equals.
		/// </summary>
		static void same(SampleItem expected, SampleItem actual)
		{
			Assert.Equal(expected.Name, actual.Name);
			Assert.Equal(expected.Count, actual.Count);
			Assert.Equal(expected.When, actual.When);
			Assert.Equal(expected.Kind, actual.Kind);
		}

		[Fact]
		public void XmlBinaryAndBase64RoundTrips()
		{
			using (TempDir dir = new TempDir())
			{
				string xmlFile = Path.Combine(dir.Path, "item.xml");
				// The Document format writes one element per property, as the next assertion
				// checks.
				ObjectXmlSerializationHelper<SampleItem>.save(item("xml"), xmlFile, SerializedFormat.Document);
				Assert.Contains("<Name>xml</Name>", File.ReadAllText(xmlFile));
				same(item("xml"), ObjectXmlSerializationHelper<SampleItem>.load(xmlFile, SerializedFormat.Document));

				string binFile = Path.Combine(dir.Path, "item.bin");
				ObjectXmlSerializationHelper<SampleItem>.save(item("bin"), binFile, SerializedFormat.Binary);
				same(item("bin"), ObjectXmlSerializationHelper<SampleItem>.load(binFile, SerializedFormat.Binary));
				// a binary file holding another type is refused before that type is built
				using (FileStream stream = File.Create(binFile))
				{
					// Overwrites the file with a serialized Version, a type other than SampleItem.
					new BinaryFormatter().Serialize(stream, new Version(1, 2));
				}
				Assert.Throws<SerializationException>(() => ObjectXmlSerializationHelper<SampleItem>.load(binFile, SerializedFormat.Binary));
			}

			// With true the text comes back encoded, with no XML markup left; the é checks that
			// non-ASCII text survives.
			string encoded = ObjectXmlSerializationHelper<SampleItem>.saveToString(item("b64 é"), true);
			Assert.DoesNotContain("<", encoded);
			same(item("b64 é"), ObjectXmlSerializationHelper<SampleItem>.loadFromString(encoded, true));
			// The base64 helpers round-trip a non-ASCII string on their own.
			Assert.Equal("ü-1", ObjectXmlSerializationHelper<SampleItem>.FromBase64(ObjectXmlSerializationHelper<SampleItem>.ToBase64("ü-1")));
		}

		[Fact]
		public void JsonWritesEnumNamesAndIsoDates()
		{
			// Enums are written as names and dates as ISO 8601 with no time-zone suffix.
			string json = JSONSerializer.serializeToString(item("json"));
			Assert.Contains("\"Kind\":\"Gold\"", json);
			Assert.Contains("\"When\":\"2024-03-04T00:00:00\"", json);
			same(item("json"), (SampleItem)JSONSerializer.deserializeFromString(json, typeof(SampleItem)));
			// A number is accepted too: Plain is 0 and Gold is 1.
			Assert.Equal(SampleKind.Gold, ((SampleItem)JSONSerializer.deserializeFromString("{\"Kind\":1}", typeof(SampleItem))).Kind);
			Assert.Equal("json", JSONSerializer.deserializeFromString<SampleItem>(json).Name);
		}

		[Fact]
		public void RemoteCacheKeepsEntriesPerCallContext()
		{
			// GetInstance returns a shared instance, so the context is reset to null in finally to
			// keep state from leaking into other tests.
			RemoteSerializationCache<string, SampleItem> cache = RemoteSerializationCache<string, SampleItem>.GetInstance();
			cache.Initialise(true, true);
			// no call context: the cache is off
			Assert.False(cache.Enabled);
			Assert.False(cache.AddOrUpdate("k", item("none")));
			try
			{
				RemoteContextData.SetContext(new RemoteContextData { CallContextKey = "call-1", ClientCallStartTime = DateTime.UtcNow });
				// For the same key, the first add returns true and the second returns false and
				// keeps the first value, as Get shows.
				Assert.True(cache.AddOrUpdate("k", item("first")));
				Assert.False(cache.AddOrUpdate("k", item("second")));
				Assert.Equal("first", cache.Get("k").Name);

				// A different CallContextKey sees none of the entries stored under call-1.
				RemoteContextData.SetContext(new RemoteContextData { CallContextKey = "call-2" });
				Assert.False(cache.Contains("k"));
			}
			finally
			{
				RemoteContextData.SetContext(null);
			}
		}
	}
}
