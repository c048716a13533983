/*
 * Persists a partly completed survey state to disk as XML and reads it back. Save serializes the
 * state with XmlSerializer, encrypts the text with the 1024-bit RSA helper only on the WPF
 * platform, and writes it over any existing file. Load reads the file, decrypts it first if it
 * does not start with an XML declaration, and then deserializes it; decryption tries the 1024-bit
 * method before the 2048-bit one. The parameterless overloads, Delete and Exists share one default
 * path under the data folder. Failures are logged rather than thrown, so callers see false or an
 * empty state.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using SolvaTix;


namespace SymeMex.Operations.Services
{
    public static class SurveySaveFile
    {
        /// <summary>
        /// Save a partial using the default path
        /// </summary>
        /// <param name="state"></param>
        /// <returns></returns>
        public static bool Save(SurveySaveState state)
        {
            // Delegates to the path overload with the default file under the data folder.
            return Save(state, _stateFilePath);
        }
        /// <summary>
        /// Save to a defined file location. Here to allow export
        /// </summary>
        /// <param name="state"></param>
        /// <param name="savePath"></param>
        /// <returns></returns>
        public static bool Save(SurveySaveState state, string savePath)
        {
            Boolean rslt = false;
            string stateToSave = string.Empty;
            string rawstate = string.Empty;

            try
            {
                // Creates the partials folder as well as the target's own folder; CreateDirectory
                // does nothing for a folder that already exists.
                System.IO.Directory.CreateDirectory(FolderHelper.PartialsFolder);
                System.IO.Directory.CreateDirectory(Path.GetDirectoryName(savePath));
                if (System.IO.File.Exists(savePath))
                {
                    System.IO.File.Delete(savePath);
                }

                XmlSerializer serializer = new XmlSerializer(typeof(SurveySaveState));
                using (var sw = new StringWriter())
                {
                    serializer.Serialize(sw, state);
                    rawstate = sw.ToString();
                }
                // Only WPF stores encrypted text; a null from the encryptor becomes an exception,
                // so the catch below logs it and the method returns false instead of writing
                // unencrypted text.
                if (AppData.Platform == SymeMex.Platform.DeviceType.WPF)
                {
                    stateToSave = EncryptStateNew(rawstate) ?? throw new System.Security.Cryptography.CryptographicException("Encryption failed");
                }
                else            //No encryption on other platform, just plain XML
                {
                    stateToSave = rawstate;
                }

                using (var sw = new StreamWriter(savePath))
                {
                    sw.Write(stateToSave);
                    // Set only after the write call, so any earlier exception leaves the result
                    // false.
                    rslt = true;
                }

            }
            catch (Exception ex)
            {
                Logger.Error("Exception saving partial survey file " + savePath, ex);
            }
            return rslt;
        }

        public static SurveySaveState Load()
        {
            return Load(_stateFilePath);
        }

        public static SurveySaveState Load(string stateFilePath)
        {
            // Returned unchanged when reading fails, so callers get an empty state rather than
            // null.
            SurveySaveState sstate = new SurveySaveState();
            string encstate = string.Empty;
            string rawstate = string.Empty;

            try
            {
                using (var sr = new StreamReader(stateFilePath))
                {
                    encstate = sr.ReadToEnd();
                }

                // Plain saves begin with the XML declaration that XmlSerializer writes, so any
                // other text is taken as encrypted.
                if (IsEncrypted(encstate))
                {
                    sstate = DeserialiseState(DecryptState(encstate));
                }
                else
                {
                    sstate = DeserialiseState(encstate);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception reading users file", ex);
            }
            return sstate;
        }

        private static Boolean IsEncrypted(string data)
        {
            // The test looks only at the leading characters, so an empty string counts as
            // encrypted.
            return !data.StartsWith("<?xml");
        }

        private static string DecryptState(string encstate)
        {
            string rawstate = string.Empty;
            try
            {
                // Example: if the 1024-bit decryption throws, DecryptStateNew returns an empty
                // string, IsEncrypted("") is true, and the original encrypted text is then passed
                // to the 2048-bit decryption.
                rawstate = DecryptStateNew(encstate);
                if (IsEncrypted(rawstate))
                {
                    rawstate = EncryptRSAPublic.DecryptString2048(encstate);
                }
            }
            catch (Exception ex)
            {
                // The empty string then fails deserialization, which logs and yields an empty
                // state.
                rawstate = string.Empty;
                Logger.Error("Exception decrypting state", ex);
            }
            return rawstate;
        }

        private static string DecryptStateNew(string encstate)
        {
            string rawstate = string.Empty;
            try
            {
                // Any exception is swallowed; the caller relies on the empty result to fall back
                // to the 2048-bit method.
                rawstate = EncryptRSAPublic.DecryptString1024(encstate);
            }
            catch
            {
                //If new decrytion method fails, return empty string so old decryption method is tried next.
            }
            return rawstate;
        }

        private static string EncryptStateNew(string rawstate)
        {
            string encstate = null;
            try
            {
                // Returns null on any failure, which Save turns into an exception.
                encstate = EncryptRSAPublic.EncryptString1024(rawstate);
            }
            catch
            {
            }
            return encstate;
        }

        private static SurveySaveState DeserialiseState(string rawstate)
        {
            SurveySaveState sstate = new SurveySaveState();
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(SurveySaveState));

                using (System.IO.TextReader RReader = new System.IO.StringReader(rawstate))
                {
                    sstate = (SurveySaveState)deserializer.Deserialize(RReader);
                }
            }
            catch (Exception ex)
            {
                Logger.Error("Exception reading users file", ex);
            }
            return sstate;
        }

        /// <summary>
        /// Delete a state file.
        /// </summary>
        public static void Delete()
        {
            // Only the default path is affected; files saved to an explicit export path are left
            // in place.
            if (System.IO.File.Exists(_stateFilePath))
            {
                System.IO.File.Delete(_stateFilePath);
            }
        }

        public static bool Exists
        {
            get
            {
                return System.IO.File.Exists(_stateFilePath);
            }
        }

        private static string _stateFileName = "SurveyState.xml";
        /// <summary>
        /// Static initializers run in textual order, so _stateFileName must stay above this line or
        /// Path.Combine would receive null.
        /// </summary>
        private static string _stateFilePath = System.IO.Path.Combine(AppData.DataFolder, _stateFileName);
    }
}
