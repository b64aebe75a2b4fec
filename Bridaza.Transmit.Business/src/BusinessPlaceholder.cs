/*
 * Declares an empty public class in the business namespace.
 */
namespace Bridaza.Transmit.Business
{
    public class BusinessPlaceholder
    {
    }
}
