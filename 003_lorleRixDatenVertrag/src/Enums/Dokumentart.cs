namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Whether a word-processing document goes to one addressee or to many.
    /// </summary>
    public enum Dokumentart
    {
        Einzel,
        Multi
    }
}
