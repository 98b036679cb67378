/*
 * Defines value-type tags and the callback signature that receives a changed quotation.
 */
namespace MCTP
{
    public enum GvType
    {
        Gv_bool = 0,
        Gv_int = 1,
        Gv_float = 2,
        Gv_double = 3,
        Gv_string = 4
    };

    #region delegate
    
    public delegate void ArkOnChange(MdcCSApi.Mdcs_Quotation Quotation);

    
    #endregion //delegate
}
