/*
 * Reads and writes objects of type T as XML or as BinaryFormatter output, to a file path, to a
 * file inside an IsolatedStorageFile, or to and from strings that can optionally be Base64
 * wrapped. The public overloads only choose defaults and forward to private workers. Loads go
 * through createTextReader or createFileStream, and saves go through createTextWriter or
 * createFileStream. Every XML path builds a new XmlSerializer through createXmlSerializer. A null
 * isolated-storage argument always means the plain file system. No state is kept between calls,
 * and each file operation opens and disposes its own stream.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

using Sollavo.Util.Export;

namespace Sollavo.Util.Serialization
{
    /// <summary>
    /// The class constraint is what allows results to start as null and to be produced with "as T"
    /// instead of a cast that throws.
    /// </summary>
    public static class ObjectXmlSerializationHelper <T> where T : class
    {
        /// <summary>
        /// Reads XML from a file-system path, using typeof(T) as the root type and no extra types.
        /// </summary>
        public static T load(string path)
        {
            T result = loadFromDocumentFormat(null, path, null);
            return result;
        }

        public static T loadFromString(string xml)
        {
            return loadFromString(xml, false);
        }

        /// <summary>
        /// Base64 input is decoded back to UTF-8 text first, so it must be what saveToString(obj,
        /// true) produced. Malformed Base64 makes Convert.FromBase64String throw a FormatException
        /// before any XML is parsed.
        /// </summary>
        public static T loadFromString(string xml, bool isBase64Encoded)
        {
            if (isBase64Encoded)
            {
                xml = FromBase64(xml);
            }

            return loadFromXmlString(null, xml);
        }

        public static T load(string path, SerializedFormat serializedFormat)
        {
            T result;

            result = null;
            // Any value other than Binary, including values not named in the enum, falls through
            // to the XML document format.
            switch (serializedFormat)
            {
                case SerializedFormat.Binary:
                    result = (T)loadFromBinaryFormat(path, null);
                    break;

                case SerializedFormat.Document:
                default:
                    result = (T)loadFromDocumentFormat(null, path, null);
                    break;
            }

            return result;
        }

        /// <summary>
        /// extraTypes lets the serializer recognize derived types that appear in members declared
        /// as a base type.
        /// </summary>
        public static T load(string path, Type[] extraTypes)
        {
            T result = (T)loadFromDocumentFormat(extraTypes, path, null);
            return result;
        }

        /// <summary>
        /// fileName is resolved inside the given isolated-storage store, not against the current
        /// directory.
        /// </summary>
        public static T load(string fileName, IsolatedStorageFile isolatedStorageDirectory)
        {
            T result = (T)loadFromDocumentFormat(null, fileName, isolatedStorageDirectory);
            return result;
        }

        public static T load(string fileName, IsolatedStorageFile isolatedStorageDirectory, SerializedFormat serializedFormat)
        {
            T result;
            result = null;
            switch (serializedFormat)
            {
                case SerializedFormat.Binary:
                    result = (T)loadFromBinaryFormat(fileName, isolatedStorageDirectory);
                    break;

                case SerializedFormat.Document:
                default:
                    result = (T)loadFromDocumentFormat(null, fileName, isolatedStorageDirectory);
                    break;
            }

            return result;
        }

        public static T load(string fileName, IsolatedStorageFile isolatedStorageDirectory, Type[] extraTypes)
        {
            T result = (T)loadFromDocumentFormat(extraTypes, fileName, isolatedStorageDirectory);
            return result;
        }

        public static string saveToString(T serializableObject)
        {
            return saveToString(serializableObject, false);
        }

        /// <summary>
        /// The Base64 step is applied after serialization, so loadFromString must be called with
        /// isBase64Encoded set to true to read this output back.
        /// </summary>
        public static string saveToString(T serializableObject, bool base64Encode)
        {
            string stringValue = saveToXmlString(null, serializableObject, null);
            if (base64Encode)
            {
                return ToBase64(stringValue);
            }
            return stringValue;
        }

        /// <summary>
        /// When settings is non-null, the output goes through XmlWriter.Create, so options such as
        /// indentation or omitting the declaration take effect. namespaces may stay null.
        /// </summary>
        public static string saveToString(T serializableObject, XmlWriterSettings settings, XmlSerializerNamespaces namespaces = null)
        {
            string stringValue = saveToXmlString(null, serializableObject, settings, namespaces);
            return stringValue;
        }

        /// <summary>
        /// Serializes to a string first, then wraps that string in a StringExporter. No namespaces
        /// argument is passed on.
        /// </summary>
        public static StringExporter saveToExporter(T serializableObject, XmlWriterSettings settings)
        {
            StringExporter returnValue = saveToXmlExporter(null, serializableObject, settings);
            return returnValue;
        }

        /// <summary>
        /// Saves as XML. The file is created or overwritten.
        /// </summary>
        public static void save(T serializableObject, string path)
        {
            saveToDocumentFormat(serializableObject, null, path, null);
        }

        public static void save(T serializableObject, string path, SerializedFormat serializedFormat)
        {
            switch (serializedFormat)
            {
                case SerializedFormat.Binary:
                    saveToBinaryFormat(serializableObject, path, null);
                    break;

                case SerializedFormat.Document:
                default:
                    saveToDocumentFormat(serializableObject, null, path, null);
                    break;
            }
        }

        public static void save(T serializableObject, string path, Type[] extraTypes)
        {
            saveToDocumentFormat(serializableObject, extraTypes, path, null);
        }

        public static void save(T serializableObject, string fileName, IsolatedStorageFile isolatedStorageDirectory)
        {
            saveToDocumentFormat(serializableObject, null, fileName, isolatedStorageDirectory);
        }

        public static void save(T serializableObject, string fileName, IsolatedStorageFile isolatedStorageDirectory, SerializedFormat serializedFormat)
        {
            switch (serializedFormat)
            {
                case SerializedFormat.Binary:
                    saveToBinaryFormat(serializableObject, fileName, isolatedStorageDirectory);
                    break;

                case SerializedFormat.Document:
                default:
                    saveToDocumentFormat(serializableObject, null, fileName, isolatedStorageDirectory);
                    break;
            }
        }

        public static void save(T serializableObject, string fileName, IsolatedStorageFile isolatedStorageDirectory, Type[] extraTypes)
        {
            saveToDocumentFormat(serializableObject, extraTypes, fileName, isolatedStorageDirectory);
        }

        /// <summary>
        /// Example: "&lt;a/&gt;" becomes the UTF-8 bytes 3C 61 2F 3E, which encode to "PGEvPg==".
        /// FromBase64 reverses both steps.
        /// </summary>
        public static string ToBase64(string str)
        {
            var bytes = Encoding.UTF8.GetBytes(str);
            return System.Convert.ToBase64String(bytes);
        }

        public static string FromBase64(string str)
        {
            byte[] bytes = System.Convert.FromBase64String(str);
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// Both binary load and binary save use OpenOrCreate. On a load, a missing path is
        /// therefore created as an empty file rather than raising FileNotFoundException. The
        /// caller's using block disposes the stream.
        /// </summary>
        private static FileStream createFileStream(IsolatedStorageFile isolatedStorageFolder, string path)
        {
            FileStream aStoreStream = null;

            if (isolatedStorageFolder == null)
            {
                aStoreStream = new FileStream(path, FileMode.OpenOrCreate);
            }
            else
            {
                // IsolatedStorageFileStream derives from FileStream, so both branches fit the
                // declared return type.
                aStoreStream = new IsolatedStorageFileStream(path, FileMode.OpenOrCreate, isolatedStorageFolder);
            }
            return aStoreStream;
        }

        private static T loadFromBinaryFormat(string path, IsolatedStorageFile isolatedStorageFolder)
        {
            T result;

            result = null;
            using (FileStream aStoreStream = createFileStream(isolatedStorageFolder, path))
            {
                BinaryFormatter aStore = new BinaryFormatter();
                // The binder is built from typeof(T) and assigned before Deserialize, so it is in
                // place when the type names recorded in the stream are resolved.
                aStore.Binder = new DeclaredTypesBinder(typeof(T));
                // "as T" yields null instead of throwing when the stream's root object is not a T.
                result = aStore.Deserialize(aStoreStream) as T;
            }
            return result;
        }

        private static T loadFromDocumentFormat(Type[] extraTypes, string path, IsolatedStorageFile isolatedStorageFolder)
        {
            T result;

            result = null;
            // Disposing the reader at the end of the using block closes the underlying file or
            // isolated-storage stream.
            using (var aStoreStream = createTextReader(isolatedStorageFolder, path))
            {
                var serializer = createXmlSerializer(extraTypes);
                result = serializer.Deserialize(aStoreStream) as T;
            }
            return result;
        }

        /// <summary>
        /// Public and also reached through loadFromString. A null extraTypes gives a serializer for
        /// typeof(T) alone.
        /// </summary>
        public static T loadFromXmlString(Type[] extraTypes, string xml)
        {
            T result;

            result = null;
            using (var stringReader = new StringReader(xml))
            {
                var serializer = createXmlSerializer(extraTypes);
                result = serializer.Deserialize(stringReader) as T;
            }
            return result;
        }

        private static StringExporter saveToXmlExporter(Type[] extraTypes, T serializableObject, XmlWriterSettings settings)
        {
            string stringValue = saveToXmlString(extraTypes, serializableObject, settings);
            StringExporter returnValue = new StringExporter(stringValue);
            return returnValue;
        }

        private static string saveToXmlString(Type[] extraTypes, T serializableObject, XmlWriterSettings settings, XmlSerializerNamespaces namespaces = null)
        {
            // Passing the object makes the serializer use its runtime type, so a derived instance
            // is written with all of its own members.
            var serializer = createXmlSerializer(extraTypes, serializableObject);

            var stringWriter = new StringWriter();
            
            if (settings != null)
            {
                // A StringWriter reports UTF-16, so any XML declaration written here says utf-16,
                // whatever Encoding the settings carry.
                serializer.Serialize(XmlWriter.Create(stringWriter, settings), serializableObject, namespaces);
            }
            else
            {
                serializer.Serialize(stringWriter, serializableObject, namespaces);
            }

            // The accumulated text is returned as-is. Base64 wrapping, if wanted, is done by the
            // caller.
            return stringWriter.ToString();
        }
        
        private static TextReader createTextReader(IsolatedStorageFile isolatedStorageFolder, string path)
        {
            TextReader returnValue = null;

            if (isolatedStorageFolder == null)
            {
                returnValue = new StreamReader(path);
            }
            else
            {
                // FileMode.Open makes an XML load of a missing isolated-storage file throw instead
                // of creating the file. StreamReader(path) behaves the same way on disk.
                returnValue = new StreamReader(new IsolatedStorageFileStream(path, FileMode.Open, isolatedStorageFolder));
            }

            return returnValue;
        }

        private static TextWriter createTextWriter(IsolatedStorageFile isolatedStorageFolder, string path)
        {
            TextWriter returnValue = null;

            if (isolatedStorageFolder == null)
            {
                returnValue = new StreamWriter(path);
            }
            else
            {
                // FileMode.Create truncates an existing file, so a shorter save leaves no trailing
                // bytes from an earlier one. StreamWriter(path) likewise overwrites.
                returnValue = new StreamWriter(new IsolatedStorageFileStream(path, FileMode.Create, isolatedStorageFolder));
            }

            return returnValue;
        }

        /// <summary>
        /// Example: with T = Base and obj a Derived instance, classType becomes Derived. Loads pass
        /// no object, so typeof(T) is used for them.
        /// </summary>
        private static XmlSerializer createXmlSerializer(Type[] extraTypes, T obj = null)
        {
            Type classType = typeof(T);

            if (obj != null)
            {
                classType = obj.GetType();
            }

            XmlSerializer serializer = null;

            // The two constructor overloads are chosen by null only. An empty array still goes to
            // the extraTypes overload.
            if (extraTypes != null)
            {
                serializer = new XmlSerializer(classType, extraTypes);
            }
            else
            {
                serializer = new XmlSerializer(classType);
            }

            return serializer;
        }

        private static void saveToDocumentFormat(T serializableObject, Type[] extraTypes, string path, IsolatedStorageFile isolatedStorageFolder)
        {
            using (var aStoreStream = createTextWriter(isolatedStorageFolder, path))
            {
                var serializer = createXmlSerializer(extraTypes, serializableObject);
                // The TextWriter overload writes straight into the file writer. The using block
                // flushes and closes it when serialization completes or throws.
                serializer.Serialize(aStoreStream, serializableObject);
            }
        }

        private static void saveToBinaryFormat(T serializableObject, string path, IsolatedStorageFile isolatedStorageFolder)
        {
            using (FileStream aStoreStream = createFileStream(isolatedStorageFolder, path))
            {
                var aStore = new BinaryFormatter();
                // Unlike loadFromBinaryFormat, no binder is set here. The object graph is written
                // with the formatter's default type information.
                aStore.Serialize(aStoreStream, serializableObject);
            }
        }
    }
}
