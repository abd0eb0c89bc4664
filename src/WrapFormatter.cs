using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using System.IO;
using System;

public class WrapFormatter
{
    private Formatter m_formatter;

    public WrapFormatter()
    {
        // BinaryFormatter is the default formatter
        //
        m_formatter = new BinFormatter();
    }

    public void Serialize<T>(Stream stream, T graph)
    {
        m_formatter.Serialize(stream, graph is MemoryStream mem ? mem.GetBuffer() : (object)graph, typeof(T)); // .NET streams are not serializable: the buffer goes, as it did
    }

    public T Deserialize<T>(Stream stream)
    {
        object graph = m_formatter.Deserialize(stream, typeof(T));
        return (T)(typeof(T) == typeof(MemoryStream) && graph is byte[] bytes ? new MemoryStream(bytes, 0, bytes.Length, true, true) : graph);
    }

    public object Deserialize(Stream stream)
    {
        return m_formatter.Deserialize(stream, typeof(System.Object));
    }

    private abstract class Formatter
    {
        // both BinaryFormatter and XmlSerializer can serialize objects using reflection but
        // they have no common base defining the Serialize method

        public abstract void Serialize(Stream stream, System.Object graph, Type type);

        public abstract object Deserialize(Stream stream, Type type);
    }

    private class BinFormatter : Formatter
    {
        private BinaryFormatter m_formatter = new BinaryFormatter();
       
        // default implementations work fine for BinaryFormatter

        public override void Serialize(Stream stream, object graph, Type type) 
        { 
            m_formatter.Serialize(stream,graph);
        }

        public override object Deserialize(Stream stream, Type type)
        {
            return m_formatter.Deserialize(stream);
        }
	}
}
