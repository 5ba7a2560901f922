/*
 * The product variant (customer) the program is set up for; the video control's snapshot takes
 * it. IRNul is the plain product, whose files carry the camera's own Flag unchanged.
 */
namespace IRMeterLibrary
{
    /// <summary>
    /// 产品类型
    /// </summary>
    public enum IRCustomerType
    {
        /// <summary>
        /// No customer variant.
        /// </summary>
        IRNul
    }
}
