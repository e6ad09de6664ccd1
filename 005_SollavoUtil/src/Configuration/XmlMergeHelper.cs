using System.IO;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System;
using System.Text;

namespace Sollavo.Util.Configuration
{
    /// <summary>
    /// Static helper that merges the main configuration with the overlay files it lists. The main
    /// file names each mergeable element and its key attributes with MergeElement, and lists the
    /// overlays with MergeFile.
    /// </summary>
    public class XmlMergeHelper
    {
        /// <summary>
        /// Options for which XML duplicate element you select to keep (aka, which one "wins") - Ignore or Override.
        /// </summary> 
        public enum DuplicateAction
        {
            Override, Ignore, Exception 
        }

        /// <summary>
        /// Every element after the first in a key group is a duplicate, so a group of three yields
        /// two.
        /// </summary>
        static Func<IGrouping<XElement, XElement>, IEnumerable<XElement>> getDuplicates = (g => g.Skip(1));

        // This private constructor prevents the class being instantiated; all methods and properties are static 
        private XmlMergeHelper() { }

        /// <summary>
        /// Load up a merge XML file and return an XDocument object for this file and all merged files.
        /// </summary>
        /// <param name="xmlMergeFileName">XML merge file name</param>
        /// <param name="action">Required action for duplicates found</param>
        /// <returns>XDocument object</returns>
        public static XDocument Load(string xmlMergeFileName, DuplicateAction action = DuplicateAction.Exception)
        {
            // Throws UserVisibleException if the main file is missing. Tokens are resolved before
            // parsing.
            var doc = LoadXDoc(xmlMergeFileName);
            var merges = doc.Descendants("MergeElement");
            
            // Create list of elements to merge by element name
            var elementNames = doc.Descendants("MergeFile").Attributes("name");
            // Maps element name to key spec; a spec joins attribute names with '+'. A repeated
            // MergeElement name makes Add throw, and a missing name or key attribute makes First
            // throw.
            var elements = new Dictionary<String, String>();
            foreach (var e in merges) {
                elements.Add(
                    e.Attributes("name").First().Value,
                    e.Attributes("key").First().Value);
            }

            // Overlays merge in document order, each one against the result of the ones before it.
            foreach (var file in elementNames) {
                var fileName = file.Value;

                // Relative overlay paths resolve against the merge file's directory, not the
                // working directory.
                if (!Path.IsPathRooted(fileName)) {
                    fileName = Path.Combine(Path.GetDirectoryName(xmlMergeFileName), fileName);
                }

                // Ignore any files that don't exist - usually intended within a custom webstage
                if (File.Exists(fileName))
                {
                    XDocument mergedDoc = null;
                    // An overlay that cannot be read or parsed is skipped, and the remaining
                    // overlays still merge.
                    try
                    {
                        mergedDoc = LoadXDoc(fileName);
                    }
                    catch (Exception) {
                        continue;
                    }
                    foreach (var key in elements.Keys) {
                        var elements2 = mergedDoc.Descendants(key);
                        var elements1 = doc.Descendants(key);

                        // Only the first element with this name in each document takes part; later
                        // same-named elements are left as they are.
                        if (elements2 != null && elements2.Count() > 0) {
                            // If the main document lacks the element, an empty one is appended
                            // under the root so there is a target to fill.
                            if (elements1 == null || elements1.Count() == 0) {
                                // a new type of element to be added to the config - simple case just add it
                                elements1 = new XElement[] { new XElement(key) };
                                doc.Root.Add(elements1);
                            }

                            IEnumerable<XElement> solution = elements1.First().Elements();
                            switch (action) {
                                // Main entries come first and Distinct keeps the first of each
                                // key, so the main file wins.
                                case DuplicateAction.Ignore:
                                    solution = elements1.First().Elements()
                                        .Union(elements2.First().Elements())
                                        .Distinct<XElement>(new ElementComparer() { KeyName = elements[key] });
                                    break;
                                // Overlay entries come first, so the overlay wins on a matching
                                // key.
                                case DuplicateAction.Override:
                                    solution = elements2.First().Elements().Union(elements1.First().Elements())
                                        .Distinct<XElement>(new ElementComparer() { KeyName = elements[key] });
                                    break;
                                case DuplicateAction.Exception:
                                    // Everything is kept, and any key seen twice throws, including
                                    // duplicates inside a single file.
                                    solution = elements2.First().Elements().Concat(elements1.First().Elements());
                                    var groups = solution.GroupBy(x => x, 
                                        new ElementComparer() { KeyName = elements[key] });
                                    var dupes = groups.SelectMany(getDuplicates);
                                    if (dupes.Count() > 0)
                                    {
                                        //report an error
                                        Func<XElement, String> select1Key = null;
                                        Func<XElement, String> select2Key = null;
                                        // A key spec such as "id+lang" splits into two attribute
                                        // names for the message.
                                        var keys = elements[key].Split('+');
                                        if (keys.Length == 1)
                                        {
                                            select1Key = x => x.Attribute(keys[0]).Value;
                                            var dupeKeys = dupes.Select(select1Key).ToList();
                                            throw new ApplicationException(string.Format("Duplicates found in file {0} for element {1} with keys {2}",
                                                file.Value, key, string.Join(",", dupeKeys)));

                                        }
                                        else if (keys.Length == 2)
                                        {
                                            // Example: id="A" and lang="en" report as "Aen".
                                            select2Key = x => x.Attribute(keys[0]).Value + x.Attribute(keys[1]).Value;
                                            var dupeKeys = dupes.Select(select2Key).ToList();
                                            throw new ApplicationException(string.Format("Duplicates found in file {0} for element {1} with keys {2}",
                                               file.Value, key, string.Join(",", dupeKeys)));
                                        }
                                    }
                                    break;
                            }
                            // Replace element with merged solution - using this method we don't need to know where elements2 exists in doc.
                            elements1.First().ReplaceNodes(solution);

                        }
                    }
                }
            }
            return doc;
        }

        /// <summary>
        /// Load up a merge XML file and return an XML string object
        /// </summary>
        /// <param name="xmlMergeFileName">XML merge file name</param>
        /// <param name="action">Required action for duplicates found</param>
        /// <returns>XML string object</returns>
        public static String LoadAsString(string xmlMergeFileName, DuplicateAction action = DuplicateAction.Exception)
        {
            XDocument xmlDoc = Load(xmlMergeFileName, action);

            XmlWriterSettings xmlWriterSettings = new XmlWriterSettings();
            xmlWriterSettings.CloseOutput = true;
            xmlWriterSettings.Encoding = Encoding.UTF8;
            xmlWriterSettings.Indent = true;

            using (StringWriter textWriter = new StringWriter()) {
                using (XmlWriter xmlWriter = XmlWriter.Create(textWriter)) {
                    xmlDoc.WriteTo(xmlWriter);
                    xmlWriter.Flush();

                    // Read after Flush so that buffered output is included in the string.
                    return textWriter.GetStringBuilder().ToString();
                }
            }
        }

        /// <summary>
        /// Get last write time for merge file or any of it's related files, whichever is higher.
        /// </summary>
        /// <param name="xmlMergeFileName">XML merge file name</param>
        /// <returns></returns>
        public static DateTime GetLastWriteTime(string xmlMergeFileName)
        {
            // The result moves forward whenever the main file or any existing overlay is newer, so
            // it tracks changes to the merged result.
            DateTime maxWriteTime = File.GetLastWriteTime(xmlMergeFileName);

            // Loaded without token replacement, so MergeFile names are taken literally here,
            // unlike in Load.
            var doc = XDocument.Load(xmlMergeFileName);
            // Create list of elements to merge by element name

            var fileNames = doc.Descendants("MergeFile").Attributes("name");
            foreach (var fileNameAtt in fileNames)
            {
                var fileName = fileNameAtt.Value;

                if (!Path.IsPathRooted(fileName))
                {
                    fileName = Path.Combine(Path.GetDirectoryName(xmlMergeFileName), fileName);
                }

                // Ignore any files that don't exist - usually intended within a custom webstage
                if (File.Exists(fileName))
                {
                    DateTime writeTime = File.GetLastWriteTime(fileName);
                    if (writeTime > maxWriteTime)
                    {
                        maxWriteTime = writeTime;
                    }
                }
            }
        
            return maxWriteTime;
        }

        /// <summary>
        /// The whole text is read first so tokens can be replaced before parsing. Throws
        /// UserVisibleException if the file is missing.
        /// </summary>
        private static XDocument LoadXDoc(String fileName)
        {
            XDocument xmlDoc = null;

            if (!File.Exists(fileName))
            {
                throw new Util.Exceptions.UserVisibleException("A critical file is missing from the system: " + fileName);
            }

            using (StreamReader sr = new StreamReader(fileName))
            {
                String xml = sr.ReadToEnd();

                // if we have a global config environment, resolve the special tokens
                if (ConfigEnvironment.Instance != null)
                {
                    xml = ConfigEnvironment.Instance.Replace(xml);
                }

                using (TextReader tr = new StringReader(xml))
                {
                    xmlDoc = XDocument.Load(tr);
                }
            }

            return xmlDoc;
        }


        /// <summary>
        /// Treats two elements as equal when the values of the '+'-separated key attributes match.
        /// Attributes an element lacks are skipped.
        /// </summary>
        private class ElementComparer : IEqualityComparer<XElement>
        {
            public string KeyName { get; set; }

            string getElementValue(XElement e)
            {
                // Example: KeyName "id+lang" with id="7" and lang="en" gives "7en".
                var atts = KeyName.Split('+');
                string value = null;
                foreach (var keyName in atts)
                {
                    var xatt = e.Attribute(keyName);
                    if (xatt != null)
                    {
                        if (value == null)
                        {
                            value = xatt.Value;
                        }
                        else
                        {
                            value = value + xatt.Value;
                        }
                    }
                }
                return value;
            }

            public bool Equals(XElement x, XElement y)
            {
                string xValue = getElementValue(x);
                string yValue = getElementValue(y);
                // An element with none of the key attributes never equals anything, not even
                // itself, so it is always kept.
                if (xValue != null && yValue != null)
                {
                    return (xValue == yValue);
                }
                else
                {
                    return false;
                }
            }

            public int GetHashCode(XElement obj)
            {
                var attVal = getElementValue(obj);
                if (attVal != null)
                {
                    return attVal.GetHashCode();
                }
                else
                {
                    // All keyless elements share this comparer's hash. This stays consistent
                    // because Equals is false for them.
                    return base.GetHashCode();
                }
            }
            
        }
    }
}
