/*
 * Decrypts a Base64 string with Rijndael, using a key and IV derived from the passphrase and the
 * block mode picked from the component menu. The mode lives in _encrypt. The menu handlers and
 * Read keep the three use flags and the on-canvas Message in step with it, and Write saves it with
 * the document. SolveInstance rebuilds the IV and key, reverses the cipher through a CryptoStream
 * and outputs UTF-8 text. The ciphertext does not carry the mode, so the mode and the passphrase
 * must both match those used to encrypt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Grasshopper.Kernel;

namespace LunchBox.Nodes.Utility
{
    public class DecryptString : GH_Component
    {
        private List<System.Windows.Forms.ToolStripMenuItem> customMenuItems;
        /// <summary>
        /// Selected mode as text; SolveInstance tests this string, while the three flags below only
        /// feed the menu checkmarks.
        /// </summary>
        private string _encrypt = "CBC"; // default as CBC
        private bool useCBC = true;
        private bool useECB = false;
        private bool useCFB = false;

        public DecryptString() :
            base("Decrypt Text", "Decrypt",
                "Decrypt text with a passphrase.",
                "LunchBox", "Serialization")
        {
        }
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        public override Guid ComponentGuid => new Guid("{a3586a96-8767-48df-87ff-bc336b24ae1b}");
        protected override System.Drawing.Bitmap Internal_Icon_24x24 => Properties.Resources.DATA_Decrypt;

        public override bool Write(GH_IO.Serialization.GH_IWriter writer)
        {
            writer.SetString("Encryption", _encrypt);
            return base.Write(writer);
        }

        public override bool Read(GH_IO.Serialization.GH_IReader reader)
        {
            // Reads under the same "Encryption" key that Write uses, then rebuilds the flags and
            // Message before base.Read so the restored mode shows on the component.
            reader.TryGetString("Encryption", ref _encrypt);
            EnableEncryption(_encrypt);
            AssignMessage();
            return base.Read(reader);
        }

        protected override void AppendAdditionalComponentMenuItems(System.Windows.Forms.ToolStripDropDown menu)
        {
            // The items are rebuilt each time the menu opens, each checked from its flag;
            // EnableEncryption only ever sets one flag true, so exactly one mode is ticked.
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
            // Expiring the solution reruns SolveInstance so the output reflects the newly chosen
            // mode.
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

        /// <summary>
        /// Sets exactly one flag for a known mode name; any other string leaves all three flags as
        /// they were.
        /// </summary>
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
            pManager.AddTextParameter("Encrypted Text", "Text", "Text to decrypt.", GH_ParamAccess.item);
            pManager.AddTextParameter("Passphrase", "Pass", "The passphrase to use for decryption.", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.Register_GenericParam("Decrypted Text", "Decrypt", "Decrypted text.");
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string ciphertext = null;
            string passphrase = null;
            // Either input missing stops the solve with no output.
            if (!DA.GetData(0, ref ciphertext)) return;
            if (!DA.GetData(1, ref passphrase)) return;

            byte[] iv = DeriveIVFromPassword(passphrase);

            // The input must be Base64, as EncryptString produces; Convert.FromBase64String throws
            // a FormatException on other text.
            byte[] cipherbytes = Convert.FromBase64String(ciphertext);

            // Create PasswordDeriveBytes object to derive key
            PasswordDeriveBytes pdb = new PasswordDeriveBytes(passphrase, null);
            // Unsalted PasswordDeriveBytes returns the same 32 bytes for the same passphrase, so
            // this rebuilds the 256-bit key used to encrypt.
            byte[] keyBytes = pdb.GetBytes(256 / 8);

            // Determine which mode to use
            CipherMode ciphermode = CipherMode.CBC; // default
            // Any unrecognised _encrypt value falls through to the CBC default above.
            if (_encrypt == "CBC") { ciphermode = CipherMode.CBC; }
            else if (_encrypt == "ECB") { ciphermode = CipherMode.ECB; }
            else if (_encrypt == "CFB") { ciphermode = CipherMode.CFB; }

            // Create decryption key symmetric key object.
            RijndaelManaged symmetricKey = new RijndaelManaged() { Mode = ciphermode };
            // Create decryptor object to perform decryption.
            ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, iv);
            // Define memory stream which will be used to hold encrypted data.
            MemoryStream memoryStream = new MemoryStream(cipherbytes);
            // Define crypto stream (always use Read mode for decryption).
            CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);

            // Since at this point we don't know what the size of decrypted data
            // will be, allocate the buffer large enough to hold ciphertext;
            // plaintext is never longer than ciphertext.
            byte[] plainBytes = new byte[cipherbytes.Length];

            // Start decrypting; a read may give part of the data, so read until the stream ends.
            int decryptedCount = 0, read;
            // Read may return fewer bytes than asked, so the offset advances by each count until
            // Read returns 0. For example, "hello" encrypted in CBC gives 16 cipher bytes, of
            // which 5 come back here once the padding is removed.
            while ((read = cryptoStream.Read(plainBytes, decryptedCount, plainBytes.Length - decryptedCount)) > 0)
                decryptedCount += read;


            // Close both streams.
            memoryStream.Close();
            cryptoStream.Close();

            // Convert decrypted data into a string. 
            // Let us assume that the original plaintext string was UTF8-encoded.
            string plainText = Encoding.UTF8.GetString(plainBytes, 0, decryptedCount);

            // Return decrypted string.   
            DA.SetData(0, plainText);

            // Refresh the label so Message matches the mode used for this solve.
            AssignMessage();
        }

        private byte[] DeriveIVFromPassword(string password)
        {
            var sha256 = System.Security.Cryptography.SHA256.Create();
            // The hash covers the BinaryFormatter serialization of the string, not its raw
            // characters, so anything reproducing this IV must serialize the passphrase the same
            // way.
            var hash = sha256.ComputeHash(ObjectToByteArray(password));

            // Only the first 16 of the 32 SHA-256 bytes are kept, matching the 128-bit block
            // RijndaelManaged uses by default.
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

            // Each byte becomes two hex digits, e.g. 0x0A gives "0a" or "0A" depending on
            // upperCase, so the result is twice the array length.
            for (int i = 0; i < bytes.Length; i++)
                result.Append(bytes[i].ToString(upperCase ? "X2" : "x2"));

            return result.ToString();
        }
    }
}
