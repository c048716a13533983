using System;
using System.Runtime.InteropServices;
using System.Text;

namespace JalsaNo
{
    /// <summary>
    /// Strings to and from the survey engine (Engine.dll), which reads and writes NUL-ended UTF-8,
    /// the file name excepted (UTF-16). Memory given to the engine is not freed here.
    /// </summary>
    public class MarshalString
    {
        /// <summary>
        /// Null gives IntPtr.Zero.
        /// </summary>
        public IntPtr StringToPtr(string text)
        {
            return StringToNewPtr(text);
        }

        public IntPtr StringToNewPtr(string text)
        {
            if (text == null)
            {
                return IntPtr.Zero;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(text + "\0");
            IntPtr ptr = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, ptr, bytes.Length);
            return ptr;
        }

        public IntPtr StringToUtf16Ptr(string text)
        {
            return text == null ? IntPtr.Zero : Marshal.StringToHGlobalUni(text);
        }

        /// <summary>
        /// IntPtr.Zero gives an empty string.
        /// </summary>
        public static string StringFromNativeUtf8(IntPtr ptr)
        {
            if (ptr == IntPtr.Zero)
            {
                return string.Empty;
            }
            int length = 0;
            while (Marshal.ReadByte(ptr, length) != 0)
            {
                length++;
            }
            byte[] bytes = new byte[length];
            Marshal.Copy(ptr, bytes, 0, length);
            return Encoding.UTF8.GetString(bytes);
        }
    }
}
