namespace Seal.General
{
    /// <summary>
    /// Another product of the maker that a product works with (ProductDetail.ExternallyProducts).
    /// </summary>
    public class ExternallyProduct
    {
    }
}
