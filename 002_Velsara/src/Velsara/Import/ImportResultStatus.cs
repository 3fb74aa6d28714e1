namespace Velsara.Pohoda
{
    public enum ImportResultStatus
    {
        Failure=0,
        Success=1,
        PartialSuccess=2,
        
    }
}
