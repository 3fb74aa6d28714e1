/*
 * Enumerates the kinds of item an issued invoice can carry.
 */
namespace BRAVIRA.Enums
{
    public enum IssuedInvoiceItemTypeEnum
    {
        ItemTypeNormal,
        ItemTypeRound,
        ItemTypeReduce,
        ItemTypeDiscount
    }
}
