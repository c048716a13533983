/*
 * Five POINT fields in Win32 MINMAXINFO order; the native layout relies on this order.
 */
namespace SymeMex
{
    public struct MINMAXINFO
    {
        public POINT ptReserved;
        public POINT ptMaxSize;
        public POINT ptMaxPosition;
        public POINT ptMinTrackSize;
        public POINT ptMaxTrackSize;
    }
}
