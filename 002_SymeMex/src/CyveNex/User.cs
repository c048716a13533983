using System;

namespace CyveNex
{
    /// <summary>
    /// An interviewer known on this device. Written with XmlSerializer, in the users file and inside
    /// SurveySaveState, so it keeps a public parameterless constructor and read/write properties.
    /// </summary>
    public class User
    {
        /// <summary>
        /// The id the server gave at login. With Username it names the user's data folder.
        /// </summary>
        public Guid Id { get; set; }

        public string Username { get; set; }

        public string EncryptedPassword { get; set; }

        /// <summary>
        /// Hash.HashString of the password, checked for a login without the server.
        /// </summary>
        public string HashedPassword { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// Whether Url came from the subs server; null when not known.
        /// </summary>
        public bool? FromSubsServer { get; set; }

        public string CertificateSerial { get; set; }

        public string CertificatePublicKey { get; set; }
    }
}
