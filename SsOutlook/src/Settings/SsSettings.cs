/*
 * Keeps one object of type T in step with an XML file. The constructor calls Read, which fills
 * data from the file or falls back to new T(); Write serializes data back and creates the folder
 * first. ReadText and WriteText are the only methods that touch the file's content, so
 * SsEncryptSettings overrides just those two and keeps the serialization shared. Read and Write
 * never throw; they return false and leave the reason in ErrorMessage.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace SsSettings
{
    /// <summary>
    /// A settings file read and written with XmlSerializer. The constructor reads the file; a
    /// missing file gives the defaults of T.
    /// </summary>
    public class SsSettings<T> where T : class, new()
    {
        protected T data;
        public T Data => data;
        public string FileName { get; }
        public string ErrorMessage { get; protected set; }

        public SsSettings(string filename)
        {
            FileName = filename;
            // Read is virtual and is called from the base constructor, so an override runs before
            // a derived class's constructor body.
            Read();
        }

        /// <summary>
        /// Loads the file. On failure data holds the defaults and ErrorMessage tells why.
        /// </summary>
        public virtual bool Read()
        {
            bool result = true;
            ErrorMessage = null;
            try
            {
                // Cleared first so that a missing file also ends with fresh defaults, and with a
                // true result.
                data = null;
                if (File.Exists(FileName))
                {
                    string text = ReadText();
                    // An existing file that is empty, or that ReadText cannot read (null), counts
                    // as an error, unlike a missing file.
                    if (string.IsNullOrEmpty(text))
                    {
                        throw new InvalidDataException("The settings file cannot be read: " + FileName);
                    }
                    data = Deserialize(text);
                }
            }
            catch (Exception ex)
            {
                // XmlSerializer wraps parse errors in an InvalidOperationException, so the inner
                // message is the one that says what went wrong.
                ErrorMessage = ex.InnerException?.Message ?? ex.Message;
                data = null;
                result = false;
            }
            if (data == null)
            {
                data = new T();
            }
            // Check runs even after a failure, and the result is false if either the load or Check
            // failed.
            return Check() && result;
        }

        public virtual bool Check()
        {
            if (data == null)
            {
                data = new T();
            }
            return true;
        }

        protected virtual void BeforeWrite()
        {
        }

        public virtual bool Write()
        {
            ErrorMessage = null;
            try
            {
                // Runs inside the try, so an exception from BeforeWrite is reported like a failed
                // write.
                BeforeWrite();
                string dir = Path.GetDirectoryName(FileName);
                if (!string.IsNullOrEmpty(dir) && !Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                WriteText(Serialize(data));
                return true;
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.InnerException?.Message ?? ex.Message;
                return false;
            }
        }

        /// <summary>
        /// The file's content as XML text; null when it cannot be read.
        /// </summary>
        protected virtual string ReadText()
        {
            return File.ReadAllText(FileName, Encoding.UTF8);
        }

        protected virtual void WriteText(string xml)
        {
            File.WriteAllText(FileName, xml, Encoding.UTF8);
        }

        protected static string Serialize(T value)
        {
            var serializer = new XmlSerializer(typeof(T));
            // A StringWriter reports UTF-16 by default; overriding Encoding makes the XML
            // declaration say utf-8, matching the UTF-8 text WriteText stores.
            using (var writer = new Utf8StringWriter())
            {
                serializer.Serialize(writer, value);
                return writer.ToString();
            }
        }

        protected static T Deserialize(string xml)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var reader = XmlReader.Create(new StringReader(xml)))
            {
                return (T)serializer.Deserialize(reader);
            }
        }

        private class Utf8StringWriter : StringWriter
        {
            public override Encoding Encoding => Encoding.UTF8;
        }
    }

    /// <summary>
    /// The same settings file, its content encrypted with a key fixed in this library.
    /// </summary>
    public class SsEncryptSettings<T> : SsSettings<T> where T : class, new()
    {
        private const string Key = "SsSettings.SsEncryptSettings:Seal";

        public SsEncryptSettings(string filename) : base(filename) { }

        /// <summary>
        /// Decrypts an encrypted settings file; null when it is missing or cannot be decrypted.
        /// </summary>
        public static string ReadAllText(string file)
        {
            try
            {
                if (!File.Exists(file))
                {
                    return null;
                }
                // The file is read as ASCII and trimmed before decrypting, and an empty result is
                // treated like a failure.
                string text = Seal.General.Common.DecryptString(File.ReadAllText(file, Encoding.ASCII).Trim(), Key);
                return string.IsNullOrEmpty(text) ? null : text;
            }
            catch
            {
                // Every error, a failed decryption included, becomes null, which Read reports as
                // an unreadable file.
                return null;
            }
        }

        protected override string ReadText()
        {
            return ReadAllText(FileName);
        }

        protected override void WriteText(string xml)
        {
            string text = Seal.General.Common.EncryptString(xml, Key);
            // An empty result is refused so the file is never overwritten with nothing; Write
            // turns the exception into ErrorMessage.
            if (string.IsNullOrEmpty(text))
            {
                throw new InvalidDataException("The settings cannot be encrypted.");
            }
            File.WriteAllText(FileName, text, Encoding.ASCII);
        }
    }
}
