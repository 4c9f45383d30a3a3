/*
 * Static helpers that move objects between JSON, encrypted JSON, XML and XSLT-rendered HTML, in
 * memory or through files. JSON goes through Newtonsoft's JsonConvert, and the encrypted variants
 * pass that JSON text through CryptoString. The HTML path first serializes to XML with ToXml, then
 * applies a stylesheet. File variants write UTF-8 and overwrite existing files.
 */
using Newtonsoft.Json;

using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Xsl;

using Formatting = Newtonsoft.Json.Formatting;

namespace MelnoLia.CosmosDb.Model.Helpers;

public static class UniversalSerializers
{
    /// <summary>
    /// Shared settings for Cosmos documents. This is a mutable static field, so a change made by
    /// any caller affects every later user. TypeNameHandling.Auto writes $type only where the
    /// runtime type differs from the declared one.
    /// </summary>
    public static JsonSerializerSettings CosmosJsonSerializer = new JsonSerializerSettings()
    {
        // Hardcoded
        Formatting = Formatting.Indented
        // Newtonsoft.Json.TypeNameHandling.Auto because .Net5 in WCF , SageMaster interfaces (interface are serialized to class, deserialized to interface)
        , TypeNameHandling = TypeNameHandling.Auto,
        // Need for DocumentLink -  string
        DateParseHandling = DateParseHandling.DateTimeOffset
    };

    /// <summary>
    /// A null settings argument leaves Newtonsoft on its own defaults, not on CosmosJsonSerializer.
    /// </summary>
    public static T FromJson<T>(string json, JsonSerializerSettings settings = null)
    {
        return JsonConvert.DeserializeObject<T>(json, settings);
    }

    public static string ToJson<T>(T obj, Formatting formatting = Formatting.Indented, JsonSerializerSettings settings = null)
    {
        return JsonConvert.SerializeObject(obj, formatting, settings);
    }

    public static T LoadFromJson<T>(string inputFileName, JsonSerializerSettings settings = null)
    {
        return FromJson<T>(File.ReadAllText(inputFileName), settings);
    }

    public static void SaveToJson<T>(T obj, string outputFileName, Formatting formatting = Formatting.Indented, JsonSerializerSettings settings = null)
    {
        File.WriteAllText(outputFileName, ToJson(obj, formatting, settings), Encoding.UTF8);
    }

    public static byte[] ToBinaryEncryptedJson<T>(T obj, string password, Formatting formatting = Formatting.Indented,
        JsonSerializerSettings settings = null)
    {
        return CryptoString.Encrypt(JsonConvert.SerializeObject(obj, formatting, settings), password);
    }

    public static T FromBinaryEncryptedJson<T>(byte[] binaryEncryptedJson, string password,
        JsonSerializerSettings settings = null)
    {
        // The password must match the one given to ToBinaryEncryptedJson. The settings should
        // match too, so that $type and date handling agree.
        return JsonConvert.DeserializeObject<T>(CryptoString.Decrypt(binaryEncryptedJson, password), settings);
    }


    /// <summary>
    /// Copies by writing JSON and reading it back, so only the members Newtonsoft serializes
    /// survive. With the default Ignore, members that hold default values are left out, and the
    /// copy keeps its type's initializers for them: a Version set to 0 on a type that initializes
    /// it to 1 comes back as 1.
    /// </summary>
    public static T DeepCopyWithJsonSerialization<T>(T obj, DefaultValueHandling defaultValueHandling = DefaultValueHandling.Ignore)
    {
        JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings()
        {
            DefaultValueHandling = defaultValueHandling
        };
        return FromJson<T>(ToJson(obj, Formatting.Indented, jsonSerializerSettings), jsonSerializerSettings);
    }



    /// <summary>
    /// Same round trip, but T may differ from the source type: properties with matching names are
    /// copied and the others are dropped.
    /// </summary>
    public static T DeepCopyAndCastingWithJsonSerialization<T>(object obj, DefaultValueHandling defaultValueHandling = DefaultValueHandling.Ignore)
    {
        JsonSerializerSettings jsonSerializerSettings = new JsonSerializerSettings()
        {
            DefaultValueHandling = defaultValueHandling
        };
        return FromJson<T>(ToJson(obj, Formatting.Indented, jsonSerializerSettings), jsonSerializerSettings);
    }


    public static string ToXml<T>(
        T obj,
        System.Xml.Formatting formatting = System.Xml.Formatting.Indented,
        XmlWriterSettings settings = null,
        string xsltStylesheet = null)
    {
        StringBuilder sb = new StringBuilder();

        // A settings object passed in is changed in place, because its Indent is overwritten from
        // formatting.
        if (settings == null)
            settings = new XmlWriterSettings();
        settings.Indent = (formatting == System.Xml.Formatting.Indented);

        using (XmlWriter writer = XmlWriter.Create(sb, settings))
        {
            // Uses the runtime type, so a derived instance keeps its own members. obj must not be
            // null.
            XmlSerializer serializer = new XmlSerializer(obj.GetType());

            // Writes the stylesheet instruction before the root element, so a viewer that opens
            // the XML can apply that stylesheet.
            if (xsltStylesheet != null)
                writer.WriteProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"" + xsltStylesheet + "\"");

            serializer.Serialize(writer, obj);
        }

        return sb.ToString();
    }

    public static void SaveToXml<T>(
        T obj,
        string outputFileName,
        System.Xml.Formatting formatting = System.Xml.Formatting.Indented,
        XmlWriterSettings settings = null,
        string xsltStylesheet = null)
    {
        if (settings == null)
            settings = new XmlWriterSettings();
        settings.Indent = (formatting == System.Xml.Formatting.Indented);

        using (XmlWriter writer = XmlWriter.Create(outputFileName, settings))
        {
            // Unlike ToXml, this overload serializes with the declared type T.
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            if (xsltStylesheet != null)
                writer.WriteProcessingInstruction("xml-stylesheet", "type=\"text/xsl\" href=\"" + xsltStylesheet + "\"");

            serializer.Serialize(writer, obj);
        }
    }

    /// <summary>
    /// Takes file paths for the stylesheet, the input XML and the output, which
    /// XslCompiledTransform writes.
    /// </summary>
    public static void XsltTransformation(string xsltFile, string xmlFile, string outputHtmlFile)
    {
        XslCompiledTransform xslt = new XslCompiledTransform();

        // Load the XSLT stylesheet
        xslt.Load(xsltFile);

        // Transform the XML data using the XSLT stylesheet to generate an HTML table
        xslt.Transform(xmlFile, outputHtmlFile);
    }

    public static string XsltTransformation(string xmlContent, string xsltContent)
    {
        StringBuilder result = new StringBuilder();
        // Load the XSLT stylesheet from a string
        XslCompiledTransform xslt = new XslCompiledTransform();
        // Both inputs arrive as strings. The writer must be disposed before the StringBuilder is
        // read, so that all output is flushed.
        using (XmlReader xsltReader = XmlReader.Create(new StringReader(xsltContent)))
        {
            xslt.Load(xsltReader);
        }

        // Load the XML document from a string
        using (XmlReader xmlReader = XmlReader.Create(new StringReader(xmlContent)))
        {
            using (XmlWriter xmlWriter = XmlWriter.Create(result))
            {
                xslt.Transform(xmlReader, xmlWriter);
            }
        }

        return result.ToString();
    }

    /// <summary>
    /// Uses ToXml defaults (indented, no stylesheet instruction) before transforming.
    /// </summary>
    public static string ToHtml<T>(T obj, string xsltContent)
    {
        var xmlContent = ToXml<T>(obj);
        return XsltTransformation(xmlContent, xsltContent);
    }

    public static void SaveToHtml<T>(T obj, string xsltContent, string outputHtmlFile)
    {
        var xmlContent = ToXml(obj);
        var htmlContent = XsltTransformation(xmlContent, xsltContent);

        File.WriteAllText(outputHtmlFile, htmlContent, Encoding.UTF8);
    }
}
