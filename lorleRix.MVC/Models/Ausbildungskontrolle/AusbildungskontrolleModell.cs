namespace lorleRix.MVC.Models.Ausbildungskontrolle
{
    /// <summary>
    /// The two overviews of the training control page: the practice topics and the training
    /// guidelines, each as the rows their logic class returns.
    /// </summary>
    public class AusbildungskontrolleModell
    {
        public string[][] Uebungsthema { get; set; }

        public string[][] Ausbildungsrichtlinie { get; set; }
    }
}
