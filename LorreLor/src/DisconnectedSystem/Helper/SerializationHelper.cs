/*
 * Converts objects to and from XML with XmlSerializer, mostly as extension methods in which a
 * passed instance only selects the type, and also reads binary files. Serialize returns an
 * indented XML string. The Deserialize overloads read either a file or an XML string and return
 * null when the type-selecting value is null.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace LorreLor.DisconnectedSystem.Helper
{
    public static class SerializationHelper
    {
        /// <summary>
        /// A null value returns an empty string instead of XML. NewLineHandling.Entitize writes
        /// line breaks in text as character references so they read back unchanged; serializer
        /// errors are printed and then rethrown.
        /// </summary>
        public static string Serialize<T>(this T value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            var xmlSerializer = new XmlSerializer(typeof(T));
            var stringWriter = new StringWriter();
            using (XmlWriter writer = XmlWriter.Create(stringWriter, new XmlWriterSettings { Indent = true, Encoding = Encoding.UTF8, NewLineHandling = NewLineHandling.Entitize }))
            {
                try
                {
                    xmlSerializer.Serialize(writer, value);

                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                    throw;
                }
                return stringWriter.ToString();
            }
        }

        /// <summary>
        /// The StreamReader starts from UTF-8, but a byte order mark in the file overrides it; a
        /// missing file or malformed XML throws to the caller.
        /// </summary>
        public static T Deserialize<T>(this T value, string fileName) where T : class
        {
            if (value == null)
            {
                return null;
            }
            using (var reader = new StreamReader(fileName, Encoding.UTF8, true))
            {
                var xmlSerializer = new XmlSerializer(typeof(T));
                return xmlSerializer.Deserialize(reader) as T;
            }
        }

        /// <summary>
        /// Same as the file overload but parses xmlSource directly; the argument order is reversed,
        /// with the XML string as the extended value and the instance second.
        /// </summary>
        public static T Deserialize<T>(this string xmlSource, T value) where T : class
        {
            if (value == null)
            {
                return null;
            }
            var serializer = new XmlSerializer(typeof(T));
            object result;
            using (TextReader reader = new StringReader(xmlSource))
            {
                result = serializer.Deserialize(reader);
            }
            return result as T;
        }

        /// <summary>
        /// Reads a file written by a BinaryFormatter; as with Deserialize, value only supplies the
        /// type and a null value returns null.
        /// </summary>
        public static T BinaryDeserialize<T>(T value, string fileName) where T : class
        {
            if (value == null)
            {
                return null;
            }
            using (var stream = File.OpenRead(fileName))
            {
                return new BinaryFormatter().Deserialize(stream) as T;
            }
        }
    }
}
