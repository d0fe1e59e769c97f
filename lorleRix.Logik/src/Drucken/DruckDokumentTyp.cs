/*
 * Declares the kinds of documents the print logic distinguishes.
 */
namespace lorleRix.Logik.Drucken
{
    public enum DruckDokumentTyp { CrystalReport, Formular }

}
