/*
 * Structs laid out in field order for native interop: each text field holds a pointer to native
 * text, and the email alerts arrive as a pointer plus a count.
 */
using System;
using System.Runtime.InteropServices;

namespace WebServer
{
    internal struct END_SURVEY_RESULT
    {
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_EmailMsg;          // LPCTSTR
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_RdfData;           // LPCTSTR
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_SeededData;        // LPCTSTR 
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_PanelData;         // LPCTSTR 
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_TextFile;          // LPCTSTR
        /// <summary>
        /// m_NumEmailAlerts gives the length of the array at m_pEmailAlerts; a count of 2 means two
        /// consecutive EmailAlertForMarshall records.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public int m_NumEmailAlerts;     // int
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_pEmailAlerts;      // EMAIL_ALERT_FOR_MARSHALL * - array as a pointer
    }

    [Serializable]
    public struct EmailAlertForMarshall
    {
        [MarshalAs(UnmanagedType.SysUInt)] public IntPtr m_Address; // LPCTSTR = char *
        [MarshalAs(UnmanagedType.SysUInt)] public IntPtr m_Subject; // LPCTSTR = char *
        [MarshalAs(UnmanagedType.SysUInt)] public IntPtr m_Body;    // LPCTSTR = char *
        /// <summary>
        /// Marshals as a four-byte Win32 BOOL, not a one-byte value.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)] public bool m_IsHtml;
    }
}
