namespace FentaRex
{
    /// <summary>
    /// Layout of RMCtl, in CraneCtl's ScDirection numbering: the BANK values run the rail along
    /// X, the ROW values along Y; the second of each pair is mirrored.
    /// </summary>
    public enum DIRECTION
    {
        SEM_BANK1 = 0,
        SEM_BANK2 = 1,
        SEM_ROW1 = 2,
        SEM_ROW2 = 3
    }
}
