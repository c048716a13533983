/*
 * Defines a sequentially laid-out struct for survey results exchanged through native interop:
 * three pointers, ten 32-bit integers, a pointer, then one more integer.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;
using WPF = System.Windows;

namespace WebServer
{
    #region struct
    /// <summary>
    /// The main struct to hold Survey results.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    internal struct SURVEY_RESULT
    {
        /// <summary>
        /// Because the three leading IntPtr fields are pointer-sized, the int fields begin at
        /// offset 12 in a 32-bit process and 24 in a 64-bit one.
        /// </summary>
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_Html;
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_Message;
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_InterviewerData;
        [MarshalAs(UnmanagedType.I4)]
        public int m_vNumber;
        [MarshalAs(UnmanagedType.I4)]
        public int m_NumUploadQuestions;
        [MarshalAs(UnmanagedType.I4)]
        public int m_bOk;
        [MarshalAs(UnmanagedType.I4)]
        public int m_bCloseAfter;
        [MarshalAs(UnmanagedType.I4)]
        public int m_currentPage;
        [MarshalAs(UnmanagedType.I4)]
        public int m_numPages;
        [MarshalAs(UnmanagedType.I4)]
        public int m_SubmitIncomplete;
        [MarshalAs(UnmanagedType.I4)]
        public int m_AutoSubmit;
        [MarshalAs(UnmanagedType.I4)]
        public int m_AutoSubmitTimeout;
        [MarshalAs(UnmanagedType.I4)]
        public int m_ResetTimeout;
        /// <summary>
        /// Ten 4-byte ints precede this pointer, placing it at offset 52 or 64, both aligned, so no
        /// padding is added.
        /// </summary>
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_RecordId;
        /// <summary>
        /// This int ends the struct at 60 bytes on 32-bit; on 64-bit it ends at 76 and the struct
        /// pads to 80 for 8-byte alignment.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public int m_AutoRecord;
    };
    #endregion

}
