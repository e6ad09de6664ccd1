// Stand-in for the market-data API server: XmlSerializers for the contract types under a given
// element name in the service namespace, made once each.
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace TalvelixApiServer
{
    public static class SoapSerializers
    {
        public const string NS = "http://localhost/TalvelixApi/TalvelixApi/";

        private static readonly Dictionary<string, XmlSerializer> s_serializers = new Dictionary<string, XmlSerializer>();

        public static XmlSerializer Get(Type type, string elementName)
        {
            string key = type.FullName + "|" + elementName;
            lock (s_serializers)
            {
                XmlSerializer serializer;
                if (!s_serializers.TryGetValue(key, out serializer))
                {
                    serializer = new XmlSerializer(type, null, new Type[0], new XmlRootAttribute(elementName) { Namespace = NS }, NS);
                    s_serializers.Add(key, serializer);
                }
                return serializer;
            }
        }
    }
}
