using System.Linq;
using System.Text;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using LunchBox.Nodes.Utility;
using Rhino.Geometry;
using Xunit;

[Collection("WinForms")]
public class UtilityTests
{
  const string CBC = "Cipher Block Chaining (CBC)", ECB = "Electronic Codebook (ECB)", CFB = "Cipher Feedback (CFB)";

  [Theory]
  [InlineData(CBC)]
  [InlineData(ECB)]
  [InlineData(CFB)]
  public void EncryptedTextDecryptsBackInEachMode(string mode)
  {
    var encrypt = new EncryptString();
    var decrypt = new DecryptString();
    Host.Click(encrypt, mode);
    Host.Click(decrypt, mode);
    var cipher = (string)Host.Out(Host.Solve(encrypt, "Lunch at noon, ünïcode too", "secret"), 0).Single();
    Assert.NotEqual("Lunch at noon, ünïcode too", cipher);
    Assert.Equal("Lunch at noon, ünïcode too", Host.Out(Host.Solve(decrypt, cipher, "secret"), 0).Single());
  }

  [Fact]
  public void WrongPassphraseGivesAnErrorAndNoText()
  {
    var cipher = (string)Host.Out(Host.Solve(new EncryptString(), "Lunch at noon", "secret"), 0).Single();
    var decrypt = Host.Solve(new DecryptString(), cipher, "Secret");
    Assert.NotEmpty(decrypt.RuntimeMessages(GH_RuntimeMessageLevel.Error));
    Assert.Empty(Host.Out(decrypt, 0));
  }

  [Fact]
  public void ChosenModeShowsIsTickedAndIsKept()
  {
    var encrypt = new EncryptString();
    Host.Click(encrypt, ECB);
    Assert.Equal("ECB", encrypt.Message);
    Assert.Equal(new[] { ECB }, Host.Menu(encrypt).Where(i => i.Checked).Select(i => i.Text));

    var chunk = new GH_LooseChunk("component");
    encrypt.Write(chunk);
    var decrypt = new DecryptString();
    decrypt.Read(chunk);
    Assert.Equal("ECB", decrypt.Message);
    Assert.Equal(new[] { ECB }, Host.Menu(decrypt).Where(i => i.Checked).Select(i => i.Text));
    var cipher = Host.Out(Host.Solve(encrypt, "Lunch", "secret"), 0).Single();
    Assert.Equal("Lunch", Host.Out(Host.Solve(decrypt, cipher, "secret"), 0).Single());
  }

  static Mesh Square()
  {
    var mesh = new Mesh();
    mesh.Vertices.Add(0, 0, 0);
    mesh.Vertices.Add(1, 0, 0);
    mesh.Vertices.Add(1, 1, 0);
    mesh.Vertices.Add(0, 1, 2);
    mesh.Faces.AddFace(0, 1, 2, 3);
    mesh.Faces.AddFace(0, 2, 3);
    return mesh;
  }

  static string InForm(Mesh mesh, string form)
  {
    if (form == "JSON") return mesh.ToJSON(null);
    var chunk = new GH_LooseChunk("geometry");
    chunk.SetByteArray("geometry", mesh.ToByteArray());
    return form == "XML" ? chunk.Serialize_Xml() : Encoding.Default.GetString(chunk.Serialize_Binary());
  }

  [Theory]
  [InlineData("Binary", "JSON")]
  [InlineData("JSON", "XML")]
  [InlineData("XML", "Binary")]
  public void MeshComesBackFromItsFormAndOtherFormsFail(string form, string otherForm)
  {
    var deserialize = new Deserialize();
    Host.Click(deserialize, form);
    var mesh = (Mesh)Host.Out(Host.Solve(deserialize, InForm(Square(), form)), 0).Single();
    Assert.Equal(Square().Vertices.ToPoint3dArray(), mesh.Vertices.ToPoint3dArray());
    Assert.Equal(new[] { Square().Faces[0], Square().Faces[1] }, new[] { mesh.Faces[0], mesh.Faces[1] });
    Assert.Equal(2, mesh.Faces.Count);

    Host.Solve(deserialize, InForm(Square(), otherForm));
    Assert.NotEmpty(deserialize.RuntimeMessages(GH_RuntimeMessageLevel.Error));
    Assert.Empty(Host.Out(deserialize, 0));
  }

  [Fact]
  public void ChosenFormIsKept()
  {
    var deserialize = new Deserialize();
    Host.Click(deserialize, "XML");
    var chunk = new GH_LooseChunk("component");
    deserialize.Write(chunk);
    var restored = new Deserialize();
    restored.Read(chunk);
    Assert.Equal("XML", restored.Message);
    Assert.IsType<Mesh>(Host.Out(Host.Solve(restored, InForm(Square(), "XML")), 0).Single());
  }
}
