/*
 * Declares a COM dispatch interface, under a fixed GUID, for showing a login dialog that returns
 * credentials and for a month query.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace BelnoNo.Dornerel
{
    [ComVisible(true)]
    [Guid("FD8CE998-4505-4598-A5DB-31BD290CD04B")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IBelnoNo
    {
        [DispId(1)]
        bool ShowLoginDialog(out string MCusername, out string MCpassword);
        
        [DispId(2)]
        int getmonth();
    }
}
