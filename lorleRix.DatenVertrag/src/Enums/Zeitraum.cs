namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Time span preset used by the Anpassen settings to choose which period a list shows.
    /// </summary>
    public enum Zeitraum
    {
        ThisWeek,
        Dieser_Monat,
        Monat
    }
}
