/*
 * Defines a sequentially laid-out struct that carries survey input across a native interop
 * boundary as nine pointer fields, four 32-bit integers and one final pointer.
 */
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;
using WPF = System.Windows;

namespace WebServer
{
    #region structs
    /// <summary>
    /// Sequential layout keeps fields in declaration order, so reordering, adding or removing any
    /// field shifts the offsets native code sees.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct SURVEY_DATA
    {
        /// <summary>
        /// SysUInt marshals each IntPtr as pointer-sized, 4 bytes in 32-bit processes and 8 in
        /// 64-bit ones.
        /// </summary>
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_FileName;
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_Response;
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_InterviewerData;
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_RawData;
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_UserId;
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_SiteId;
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_InterviewerId;
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_Password;
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_PanelData;
        /// <summary>
        /// After nine pointers, this int starts at offset 36 (32-bit) or 72 (64-bit).
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public int m_FmsFlags;
        [MarshalAs(UnmanagedType.I4)]
        public int m_ForcedSubmit;
        [MarshalAs(UnmanagedType.I4)]
        public int m_AutoSubmitTimeout;
        [MarshalAs(UnmanagedType.I4)]
        public int m_bUseSurveySettings;
        /// <summary>
        /// Following four ints, this lands at offset 52 or 88, already aligned, giving sizes 56 or
        /// 96.
        /// </summary>
        [MarshalAs(UnmanagedType.SysUInt)]
        public IntPtr m_CaseId;
    };
    #endregion
}
