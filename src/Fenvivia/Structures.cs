/*
 * Shared types: a sequential time structure for native calls, an order-status enumeration and the
 * three component codes.
 */
namespace Fenvivia
{
    //// SYSTEMTIME struct
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
    public struct SYSTEMTIME
    {
        /// <summary>
        /// The eight ushort fields are laid out in declaration order, sixteen bytes in all, so
        /// reordering them changes the native layout.
        /// </summary>
        public ushort wYear;
        public ushort wMonth;
        public ushort wWeek;
        public ushort wDay;
        public ushort wHour;
        public ushort wMin;
        public ushort wSec;
        public ushort wMiSec;
    }//struct SYSTEMTIME end

    /// <summary>
    /// 掛單狀態列舉
    /// </summary>
    public enum WashOrderStatus : int
    {
        None = 0,
        CancelSending = 1,
        Canceled = 2,
        NewOrderSending = 3,
        PreSubmitted = 4,
        Submitted = 5,
        PartialFilled = 6,
        FullFilled = 7,
        Rejected = 8
    }//enum WashOrderStatus end

    /// <summary>
    /// 元件名稱列舉
    /// </summary>
    public enum enuComponentName : int
    {
        /// <summary>
        /// These codes match the MC, BK and DF prefixes that the broker login looks for in
        /// component version entries.
        /// </summary>
        MC,
        BK,
        DF
    }
}//namespace Fenvivia end
