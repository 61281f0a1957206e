/*
 * Encrypts text with Rijndael in the block mode picked from the component menu and outputs the
 * result as Base64. _encrypt holds the mode. The menu handlers and Read keep the checkmark flags
 * and the Message label in step with it, and Write saves it with the document. SolveInstance
 * encodes the text as UTF-8, derives a 32-byte key and a 16-byte IV from the passphrase, and runs
 * the bytes through a CryptoStream into memory. The same passphrase and mode reproduce the same
 * key, IV and ciphertext, which DecryptString relies on to reverse it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Grasshopper.Kernel;

namespace LunchBox.Nodes.Utility
{
    public class EncryptString : GH_Component
    {
        private List<System.Windows.Forms.ToolStripMenuItem> customMenuItems;
        /// <summary>
        /// Mode name tested in SolveInstance; the three flags mirror it only for the menu.
        /// </summary>
        private string _encrypt = "CBC"; // default as CBC
        private bool useCBC = true;
        private bool useECB = false;
        private bool useCFB = false;

        public EncryptString() :
            base("Encrypt Text", "Encrypt",
                "Encrypt text with a passphrase.",
                "LunchBox", "Serialization")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        public override Guid ComponentGuid => new Guid("{f382501b-2f8e-48c4-a893-4a32bd2cd71e}");
        protected override System.Drawing.Bitmap Internal_Icon_24x24 => Properties.Resources.DATA_Encrypt;

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            writer.SetString("Encryption", _encrypt);
            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Reads the mode under the key Write uses, then resyncs the flags and label before
            // base.Read.
            reader.TryGetString("Encryption", ref _encrypt);
            EnableEncryption(_encrypt);
            AssignMessage();
            return base.Read(reader);
        }

        protected override void AppendAdditionalComponentMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            customMenuItems = new List<System.Windows.Forms.ToolStripMenuItem>();
            customMenuItems.Add(Menu_AppendItem(menu, "Cipher Block Chaining (CBC)", SetCBC, true, useCBC));
            customMenuItems.Add(Menu_AppendItem(menu, "Electronic Codebook (ECB)", SetECB, true, useECB));
            customMenuItems.Add(Menu_AppendItem(menu, "Cipher Feedback (CFB)", SetCFB, true, useCFB));
        }

        private void SetCBC(object sender, EventArgs e)
        {
            _encrypt = "CBC";
            EnableEncryption(_encrypt);
            AssignMessage();
            // Reruns the solution so the output is re-encrypted in the new mode.
            ExpireSolution(true);
        }

        private void SetECB(object sender, EventArgs e)
        {
            _encrypt = "ECB";
            EnableEncryption(_encrypt);
            AssignMessage();
            ExpireSolution(true);
        }

        private void SetCFB(object sender, EventArgs e)
        {
            _encrypt = "CFB";
            EnableEncryption(_encrypt);
            AssignMessage();
            ExpireSolution(true);
        }

        private void EnableEncryption(string option)
        {
            if (option == "CBC")
            {
                useCBC = true;
                useECB = false;
                useCFB = false;
            }
            else if (option == "ECB")
            {
                useCBC = false;
                useECB = true;
                useCFB = false;
            }
            else if (option == "CFB")
            {
                useCBC = false;
                useECB = false;
                useCFB = true;
            }
        }

        private void AssignMessage()
        {
            Message = _encrypt;
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("String Cipher", "Text", "String object to hash.", GH_ParamAccess.item);
            pManager.AddTextParameter("Passphrase", "Pass", "The passphrase to use for the encryption.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Encrypted Text", "Encrypt", "Encrypted text.");
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string plaintext = null;
            string passphrase = null;
            // A missing text or passphrase ends the solve with no output.
            if (!DA.GetData(0, ref plaintext)) return;
            if (!DA.GetData(1, ref passphrase)) return;

            // The IV depends only on the passphrase, so equal passphrases give equal IVs for every
            // text.
            byte[] iv = DeriveIVFromPassword(passphrase);

            // For example, "hello" is 5 UTF-8 bytes, which CBC pads to one 16-byte block and
            // Base64 turns into 24 characters.
            byte[] plaintextbytes = Encoding.UTF8.GetBytes(plaintext);

            // Create PasswordDeriveBytes object to derive key
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(passphrase, null);
            // Unsalted PasswordDeriveBytes gives the same 32-byte key for the same passphrase,
            // matching a 256-bit key size.
            byte[] keyBytes = pdb.GetBytes(256 / 8);

            // Determine which mode to use
            CipherMode ciphermode = CipherMode.CBC; // default
            // Unrecognised mode names keep CBC.
            if (_encrypt == "CBC") { ciphermode = CipherMode.CBC; }
            else if (_encrypt == "ECB") { ciphermode = CipherMode.ECB; }
            else if (_encrypt == "CFB") { ciphermode = CipherMode.CFB; }

            // Create encryption key symmetric key object.
            RijndaelManaged symmetricKey = new RijndaelManaged() { Mode = ciphermode };
            // Create encryptor object to perform encryption.
            ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, iv);
            // Define memory stream which will be used to hold encrypted data.
            MemoryStream memoryStream = new MemoryStream();
            // Define crypto stream (always use Write mode for encryption).
            CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
            // Start encrypting.
            cryptoStream.Write(plaintextbytes, 0, plaintextbytes.Length);

            // Finish encrypting.
            cryptoStream.FlushFinalBlock();

            // Convert our encrypted data from a memory stream into a byte array.
            byte[] cipherTextBytes = memoryStream.ToArray();

            // Close both streams.
            memoryStream.Close();
            // The ciphertext was already copied out with ToArray after FlushFinalBlock wrote the
            // padded last block, so closing the streams here loses nothing.
            cryptoStream.Close();

            // Convert encrypted data into a base64-encoded string.
            string cipherText = System.Convert.ToBase64String(cipherTextBytes);

            // Return encrypted string.
            DA.SetData(0, cipherText);

            // Assign a message to carry the encryption type parameter
            AssignMessage();
        }

        private byte[] DeriveIVFromPassword(string password)
        {
            var sha256 = System.Security.Cryptography.SHA256.Create();
            // Hashes the BinaryFormatter form of the string, not its plain characters;
            // DecryptString derives its IV the same way, and the two must stay identical for
            // decryption to work.
            var hash = sha256.ComputeHash(ObjectToByteArray(password));

            // Keeps the first 16 of the 32 hash bytes, one 128-bit block for the IV.
            byte[] iv = new byte[16];
            Array.Copy(hash, iv, iv.Length);

            return iv;
        }

        private static byte[] ObjectToByteArray(object obj)
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            using (var ms = new MemoryStream())
            {
                bf.Serialize(ms, obj);
                return ms.ToArray();
            }
        }

        private string ByteToHex(byte[] bytes, bool upperCase)
        {
            StringBuilder result = new StringBuilder(bytes.Length * 2);

            // Two hex digits per byte in the chosen case, e.g. bytes {0xFF, 0x01} give "ff01" or
            // "FF01".
            for (int i = 0; i < bytes.Length; i++)
                result.Append(bytes[i].ToString(upperCase ? "X2" : "x2"));

            return result.ToString();
        }
    }
}
