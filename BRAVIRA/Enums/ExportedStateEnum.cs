/*
 * Export states; RestApiAccess casts these numerically to the SDK's ExportedState.
 */
namespace BRAVIRA.Enums
{
    public enum ExportedStateEnum
    {
        NotExported,
        Exported,
        Changed,
        Deleted
    }
}
