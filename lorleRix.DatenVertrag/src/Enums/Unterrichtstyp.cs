namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Kind of a lesson in Unterricht.
    /// </summary>
    public enum Unterrichtstyp
    {
        Grundstoffunterricht,
        Fahrstunde,
        Uek
    }
}
