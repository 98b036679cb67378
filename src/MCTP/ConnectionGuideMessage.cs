/*
 * Declares the callback that reports connection, logon, quotation and pipe progress as a state
 * plus a text message.
 */
namespace MCTP
{
    public delegate void ConnectionGuideMessage(GuideState state, string Msg);
    /// <summary>
    /// Values are numbered from zero in declaration order, so inserting one shifts every later
    /// number.
    /// </summary>
    public enum GuideState
    {
        None,
        Connecting,
        ConnectSuccess,
        Connected,
        ConnectFail,
        Logoning,
        LogonSuccess,
        LogonFail,
        Logouting,
        LogoutSuccess,
        LogoutFail,
        ConnectComplete,
        Disconnecting,
        Disconnected,
        ServerCutline,
        ConnectBroken,
        QuotationCreate,
        QutationaReady,
        BeginPipeConnect,
        PipeConnectFail,
        PipeConnectOK,
        PipeDisconnect,
        KickOut
    }
}
