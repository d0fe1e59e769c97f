namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Reason a student takes part in a seminar.
    /// </summary>
    public enum SeminarTeilnahmegrund
    {
        Freiwillig,
        FreiwilligMitAbbauVonPunkten,
        AufAnordnungStva
    }
}
