// Stand-in for RhinoCommon's CommonObject and GeometryBase (Rhino.Runtime, Rhino.Geometry).
// Forms of the stand-in (not the real file formats): an object's bytes are its .NET binary
// serialization; its JSON is {"type":"<class>","data":"<base64 of those bytes>"}.
// ToByteArray/FromByteArray and ToJSON also serve the tests to build input.
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Rhino.Runtime
{
  [Serializable]
  public abstract class CommonObject
  {
    [DataContract]
    class JsonForm
    {
      [DataMember(Name = "type")] public string Type;
      [DataMember(Name = "data")] public string Data;
    }

    public byte[] ToByteArray()
    {
      using (var ms = new MemoryStream())
      {
        new BinaryFormatter().Serialize(ms, this);
        return ms.ToArray();
      }
    }

    public static CommonObject FromByteArray(byte[] bytes)
    {
      using (var ms = new MemoryStream(bytes))
        return (CommonObject)new BinaryFormatter().Deserialize(ms);
    }

    public string ToJSON(object options)
    {
      var form = new JsonForm { Type = GetType().FullName, Data = Convert.ToBase64String(ToByteArray()) };
      using (var ms = new MemoryStream())
      {
        new DataContractJsonSerializer(typeof(JsonForm)).WriteObject(ms, form);
        return Encoding.UTF8.GetString(ms.ToArray());
      }
    }

    public static CommonObject FromJSON(string json)
    {
      using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(json)))
      {
        var form = (JsonForm)new DataContractJsonSerializer(typeof(JsonForm)).ReadObject(ms);
        if (form?.Data == null) throw new SerializationException("Not a geometry JSON object.");
        return FromByteArray(Convert.FromBase64String(form.Data));
      }
    }
  }
}

namespace Rhino.Geometry
{
  [Serializable]
  public abstract class GeometryBase : Rhino.Runtime.CommonObject
  {
  }
}
