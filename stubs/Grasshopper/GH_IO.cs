// Stand-in for GH_IO, Grasshopper's archive library (GH_IO.Serialization, GH_IO.Types).
// A chunk holds named items (text, integer, byte array). Its forms here are the stand-in's own:
//   XML:    <chunk name="N"><item name="a" type="string|int32|bytearray">value</item>...</chunk>
//           (a byte array as base64)
//   Binary: 7-bit bytes, "GH_IO.Binary" LF name LF, then a line "name TAB type TAB base64 of the
//           value's UTF-8 text or bytes" per item.
// SetByteArray, Serialize_Xml and Serialize_Binary serve the tests to build input.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using GH_IO.Types;

namespace GH_IO.Types
{
  /// <summary>
  /// Keeps a chunk as a flat list of named items of three kinds (text, 32-bit integer and byte
  /// array), whereas GH_IO has many more item types and lets chunks nest. Setting an item drops any
  /// earlier item of that name. Either deserializer replaces the chunk's name and all of its items,
  /// and a type name other than the three throws a FormatException.
  /// </summary>
  public class GH_Item
  {
    public GH_Item(string name, object value) { Name = name; Value = value; }
    public string Name { get; }
    internal object Value { get; }
    internal string TypeName => Value is string ? "string" : Value is int ? "int32" : "bytearray";
    public byte[] _bytearray => (byte[])Value;
    public string _string => (string)Value;
    public int _int32 => (int)Value;

    internal string ValueText => Value is byte[] b ? Convert.ToBase64String(b) : Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);

    internal static GH_Item Parse(string name, string type, string text)
    {
      switch (type)
      {
        case "string": return new GH_Item(name, text);
        case "int32": return new GH_Item(name, int.Parse(text, System.Globalization.CultureInfo.InvariantCulture));
        case "bytearray": return new GH_Item(name, Convert.FromBase64String(text));
        default: throw new FormatException("Unknown item type " + type);
      }
    }
  }
}

namespace GH_IO.Serialization
{
  public interface GH_IWriter
  {
    void SetString(string itemName, string itemValue);
    void SetInt32(string itemName, int itemValue);
  }

  public interface GH_IReader
  {
    bool TryGetString(string itemName, ref string value);
    bool TryGetInt32(string itemName, ref int value);
  }

  public class GH_LooseChunk : GH_IWriter, GH_IReader
  {
    const string BinaryHeader = "GH_IO.Binary";

    public GH_LooseChunk(string name) { Name = name; }
    public string Name { get; private set; }
    public List<GH_Item> Items { get; } = new List<GH_Item>();

    void Set(string name, object value)
    {
      Items.RemoveAll(i => i.Name == name);
      Items.Add(new GH_Item(name, value));
    }

    bool TryGet<T>(string name, ref T value)
    {
      GH_Item item = Items.FirstOrDefault(i => i.Name == name);
      if (item == null || !(item.Value is T)) return false;
      value = (T)item.Value;
      return true;
    }

    public void SetString(string itemName, string itemValue) => Set(itemName, itemValue);
    public void SetInt32(string itemName, int itemValue) => Set(itemName, itemValue);
    public void SetByteArray(string itemName, byte[] itemValue) => Set(itemName, itemValue);
    public bool TryGetString(string itemName, ref string value) => TryGet(itemName, ref value);
    public bool TryGetInt32(string itemName, ref int value) => TryGet(itemName, ref value);

    public string Serialize_Xml() =>
      new XElement("chunk", new XAttribute("name", Name),
        Items.Select(i => new XElement("item", new XAttribute("name", i.Name), new XAttribute("type", i.TypeName), i.ValueText))).ToString();

    public bool Deserialize_Xml(string xml)
    {
      XElement root = XElement.Parse(xml);
      if (root.Name != "chunk") throw new FormatException("Not a chunk in XML form.");
      Name = (string)root.Attribute("name");
      Items.Clear();
      foreach (XElement e in root.Elements("item"))
        Items.Add(GH_Item.Parse((string)e.Attribute("name"), (string)e.Attribute("type"), e.Value));
      return true;
    }

    public byte[] Serialize_Binary()
    {
      var text = new StringBuilder(BinaryHeader + "\n" + Name + "\n");
      foreach (GH_Item i in Items)
      {
        string value = i.Value is byte[] b ? Convert.ToBase64String(b) : Convert.ToBase64String(Encoding.UTF8.GetBytes(i.ValueText));
        text.Append(i.Name + "\t" + i.TypeName + "\t" + value + "\n");
      }
      return Encoding.ASCII.GetBytes(text.ToString());
    }

    public bool Deserialize_Binary(byte[] data)
    {
      string[] lines = Encoding.ASCII.GetString(data).Split('\n');
      if (lines.Length < 2 || lines[0] != BinaryHeader) throw new FormatException("Not a chunk in binary form.");
      Name = lines[1];
      Items.Clear();
      foreach (string line in lines.Skip(2).Where(l => l.Length > 0))
      {
        string[] f = line.Split('\t');
        byte[] value = Convert.FromBase64String(f[2]);
        Items.Add(GH_Item.Parse(f[0], f[1], f[1] == "bytearray" ? f[2] : Encoding.UTF8.GetString(value)));
      }
      return true;
    }
  }
}
