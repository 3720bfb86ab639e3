/*
 * Groups two enumerations, one for product kinds and one for school class sizes, each ending with
 * UNKnown, with underlying values running from zero in declaration order.
 */
namespace alriZo.Common.Enums
{
    public class ProductEnum
    {
        public enum ProductType
        {
            Audio,
            Vedio,
            Subject,
            Document,
            Product,
            Other,
            UNKnown
        }

        public enum SchoolClass
        {
            Tiny,
            Small,
            Middle,
            Big,
            Large,
            Special,
            UNKnown
        }
    }
}
