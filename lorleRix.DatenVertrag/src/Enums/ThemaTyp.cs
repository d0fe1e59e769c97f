namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Kind of a theory topic.
    /// </summary>
    public enum ThemaTyp
    {
        Grundstoff,
        Klassenabhaengig,
        Zusatzstoff,
        Basismodul,
        Aufbau,
        Fahrlehrerraum,
        Speziell
    }
}
