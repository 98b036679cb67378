// 替代品(stub):期貨商行情API的報價類別,只為讓 MCTP.ArkOnChange 委派編譯;沒有成員被呼叫。
namespace MdcCSApi
{
    /// <summary>
    /// 報價
    /// </summary>
    public class Mdcs_Quotation
    {
    }
}
