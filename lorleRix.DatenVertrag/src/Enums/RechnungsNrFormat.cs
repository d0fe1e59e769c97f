namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Format of generated invoice numbers, chosen in Anpassen.
    /// </summary>
    public enum RechnungsNrFormat
    {
        FortlaufendeNr
    }
}
