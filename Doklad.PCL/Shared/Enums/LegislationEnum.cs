/*
 * Lists two legislations; Program parses its fifth argument into one, defaulting to CZ.
 */
namespace Doklad.PCL.Shared.Enums
{
    public enum LegislationEnum
    {
        CZ,
        SK
    }
}
