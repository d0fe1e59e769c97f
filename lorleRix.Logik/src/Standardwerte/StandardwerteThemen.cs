/*
 * Builds the fixed default data of the partial Standardwerte class: a catalogue of 62 Thema
 * records and two link tables that tie numeric exercise-topic IDs and theme IDs to driving-licence
 * classes. Nothing is stored between calls; each property getter rebuilds its list from literals
 * and counting loops every time it is read. Classes are found by name through getStandardKlasse,
 * except for themes 1–12, which are paired with the plain class numbers 1 to 39. Themen creates
 * ThemaID values 1 to 62, and ThemaKlassenzuordnung uses the same numbers 1 to 58 as its ThemaID
 * values, so renumbering a theme means changing both places.
 */
using lorleRix.DatenVertrag;
using System.Collections.Generic;

namespace lorleRix.Logik
{
    namespace Standardwerte
    {
        public partial class Standardwerte : LogikBase
        {

            /// <summary>
            /// Returns pairs of UebungsthemaID and KlasseID, built in five blocks in this order:
            /// the B family, the A family, the C/D family, BE and B196. The exercise-topic IDs run
            /// from 1 to 245 and appear here only as numbers; this file does not create the topics
            /// themselves. A topic gets one row for each class it is linked to. For example, topic
            /// 12 falls inside every block below, so it is linked to all the B, A, C/D, BE and B196
            /// classes named here.
            /// </summary>
            public IEnumerable<UebungsthemaKlassenzuordnung> UebungsthemaZuordnungen
            {
                // Each read allocates a new list and calls getStandardKlasse once for every row
                // added, so enumerating the result twice repeats all of that work.
                get
                {
                    var ergebnis = new List<UebungsthemaKlassenzuordnung>();

                    //B
                    for (int i = 1; i <= 165; i++)
                    {
                        // Topics 1 to 165 go to each of the five B classes, giving 165 × 5 = 825
                        // rows. The five class rows of one topic sit next to each other in topic
                        // order.
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("B").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("B Automatik").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("B96").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("B192").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("B197").KlasseID });
                    }

                    //A
                    for (int i = 12; i <= 194; i++)
                    {
                        // This loop skips ranges by overwriting i inside the body. Because the for
                        // statement still adds 1 after the pass, the jump to 28 writes topic 28,
                        // and the next pass starts at 29. Traced through, the kept topics are
                        // 12–14, 28, 32–39, 43–131, 139–147 and 166–194, which is 3 + 1 + 8 + 89 +
                        // 9 + 29 = 139 topics.
                        if (i == 15)
                        {
                            i = 28;
                        }
                        // This check is reached on the pass right after the jump to 28, so it
                        // skips 29–31 and carries on at 32. The checks run top to bottom within
                        // one pass, so a jump target equal to a later trigger would jump again at
                        // once. None of the present targets (28, 32, 43, 139, 166) equals a later
                        // trigger.
                        if (i == 29)
                        {
                            i = 32;
                        }
                        // Skips 40–42, and topic 43 is written in this same pass.
                        if (i == 40)
                            i = 43;
                        // Skips 132–138, so topic 139 is written next.
                        if (i == 132)
                            i = 139;
                        // Skips 148–165, so the last run of topics goes from 166 up to the loop
                        // limit of 194.
                        if (i == 148)
                            i = 166;

                        // Each kept topic is linked to the ten A-family classes listed below,
                        // giving 139 × 10 = 1390 rows.
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("A").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("A aufsteigen").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("A Automatik").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("A1").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("A1 Automatik").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("A2").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("A2 aufsteigen").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("A2 Automatik").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("AM").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("Mofa").KlasseID });

                    }

                    //C/D
                    for (int i = 1; i <= 233; i++)
                    {
                        // Skips 166–194, so the C/D topics are 1–165 and 195–233. That is 204
                        // topics times eight classes, or 1632 rows. Topics 166–194, which the A
                        // loop uses, are never linked to a C or D class here.
                        if (i == 166)
                            i = 195;
                        // All eight C and D classes get the same topic set from this loop. Topic
                        // 234, added just after it, goes only to the D group.
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("C").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("C1").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("C1E").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("CE").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("D").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("D1").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("D1E").KlasseID });
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("DE").KlasseID });
                    }

                    // Topic 234 lies beyond the loop limit and is added only for the four D
                    // classes, not for C, C1, C1E or CE.
                    ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = 234, KlasseID = getStandardKlasse("D").KlasseID });
                    ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = 234, KlasseID = getStandardKlasse("D1").KlasseID });
                    ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = 234, KlasseID = getStandardKlasse("D1E").KlasseID });
                    ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = 234, KlasseID = getStandardKlasse("DE").KlasseID });


                    //BE
                    for (int i = 12; i <= 245; i++)
                    {
                        // BE uses the same jump technique as the A loop. Traced: 12–22 are
                        // written, then 23 becomes 27 so 27–128 follow, then 129 becomes 221.
                        if (i == 23)
                        {
                            i = 27;
                        }
                        if (i == 129)
                        {
                            i = 221;
                        }

                        // This check can only be reached on the pass right after 221. So 221 is
                        // the one topic kept between 129 and 228, and 222 becomes 229.
                        if (i == 222)
                        {
                            i = 229;
                        }
                        // Likewise 229 is kept alone, 230–234 are skipped, and 235–245 finish the
                        // loop.
                        if (i == 230)
                        {
                            i = 235;
                        }

                        // BE gets 11 + 102 + 1 + 1 + 11 = 126 topics, with one row each and no
                        // other class in this loop.
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("BE").KlasseID });
                    }

                    //B196
                    for (int i = 12; i <= 194; i++)
                    {
                        // Same skip list as the A loop, except the first jump fires at 16 instead
                        // of 15, so topic 15 is kept here. The kept topics are 12–15, 28, 32–39,
                        // 43–131, 139–147 and 166–194, which is 140 in all.
                        if (i == 16)
                        {
                            i = 28;
                        }
                        if (i == 29)
                        {
                            i = 32;
                        }
                        if (i == 40)
                            i = 43;
                        if (i == 132)
                            i = 139;
                        if (i == 148)
                            i = 166;


                        // One row per kept topic for class B196, giving 140 rows.
                        ergebnis.Add(new UebungsthemaKlassenzuordnung { UebungsthemaID = i, KlasseID = getStandardKlasse("B196").KlasseID });
                    }


                    // Rows come back in block order. With the counts above, the list holds 825 +
                    // 1390 + 1632 + 4 + 126 + 140 = 4117 entries.
                    return ergebnis;
                }
            }

            // Standardwerte
            public IEnumerable<Thema> Themen
            {
                // Builds all 62 Thema records with ThemaID 1 to 62 in ascending order, a new list
                // on each read. ThemaID is the key that runs across all groups. ThemaNr is the
                // module number within one group and starts again for each group, so many themes
                // share a ThemaNr. ThemaTyp is Basismodul for 1–12, Aufbau for 13–58 and
                // Fahrlehrerraum for 59–62.
                get
                {
                    var ergebnis = new List<Thema>();

                    //Basismodul
                    ergebnis.Add(new Thema { ThemaID = 1, ThemaNr = 1, ThemaName = "Persönliche Voraussetzungen", ThemaTyp = ThemaTyp.Basismodul });
                    // Only in the basic modules 1 to 12 is ThemaNr equal to ThemaID. From theme 13
                    // on, the two differ.
                    ergebnis.Add(new Thema { ThemaID = 2, ThemaNr = 2, ThemaName = "Risikofaktor Mensch", ThemaTyp = ThemaTyp.Basismodul });
                    ergebnis.Add(new Thema { ThemaID = 3, ThemaNr = 3, ThemaName = "Rechtliche Rahmenbedingungen", ThemaTyp = ThemaTyp.Basismodul });
                    ergebnis.Add(new Thema { ThemaID = 4, ThemaNr = 4, ThemaName = "Straßenverkehrssystem und seine Nutzung", ThemaTyp = ThemaTyp.Basismodul });
                    ergebnis.Add(new Thema { ThemaID = 5, ThemaNr = 5, ThemaName = "Vorfahrt und Verkehrsregelungen", ThemaTyp = ThemaTyp.Basismodul });
                    ergebnis.Add(new Thema { ThemaID = 6, ThemaNr = 6, ThemaName = "Verkehrszeichen und Verkehrseinrichtungen sowie Bahnübergänge", ThemaTyp = ThemaTyp.Basismodul });
                    ergebnis.Add(new Thema { ThemaID = 7, ThemaNr = 7, ThemaName = "Andere Teilnehmer im Straßenverkehr", ThemaTyp = ThemaTyp.Basismodul });
                    ergebnis.Add(new Thema { ThemaID = 8, ThemaNr = 8, ThemaName = "Geschwindigkeit, Abstand und umweltschonende Fahrweise", ThemaTyp = ThemaTyp.Basismodul });
                    ergebnis.Add(new Thema { ThemaID = 9, ThemaNr = 9, ThemaName = "Verkehrsverhalten bei Fahrmanövern, Verkehrsbeobachtung", ThemaTyp = ThemaTyp.Basismodul });
                    ergebnis.Add(new Thema { ThemaID = 10, ThemaNr = 10, ThemaName = "Ruhender Verkehr", ThemaTyp = ThemaTyp.Basismodul });
                    ergebnis.Add(new Thema { ThemaID = 11, ThemaNr = 11, ThemaName = "Verhalten in besonderen Situationen, Folgen von Verstößen gegen Verkehrsvorschriften", ThemaTyp = ThemaTyp.Basismodul });
                    ergebnis.Add(new Thema { ThemaID = 12, ThemaNr = 12, ThemaName = "Lebenslanges Lernen", ThemaTyp = ThemaTyp.Basismodul });

                    //Klasse A, A1 und A2
                    #region Sonderregeln für A, A1 und A2

                    #region Moduel 1
                    //Modul 1
                    ergebnis.Add(new Thema { ThemaID = 13, ThemaNr = 1, ThemaName = "Fahrer/Beifahrer, Fahrzeug", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion //Moduel 1

                    #region Moduel 2
                    //Modul 2
                    ergebnis.Add(new Thema { ThemaID = 14, ThemaNr = 2, ThemaName = "Besonderes Verhalten beim Motorradfahren", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion //Moduel 2

                    #region Moduel 3
                    //Modul 3
                    ergebnis.Add(new Thema { ThemaID = 15, ThemaNr = 3, ThemaName = "Besondere Schwierigkeiten und Gefahren", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion //Moduel 3  

                    #region Moduel 4
                    //Modul 4
                    ergebnis.Add(new Thema { ThemaID = 16, ThemaNr = 4, ThemaName = "Fahrtechnik und Fahrphysik", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion //Moduel 4 
                    #endregion //Sonderregeln für A, A1 und A2

                    //Klasse B und B196
                    #region Sonderregeln für B und B196 (B196=BF17)
                    //Modul 1
                    ergebnis.Add(new Thema { ThemaID = 17, ThemaNr = 1, ThemaName = "Technische Bedingungen, Personen- und Güterbeförderung - umweltbewusster Umgang mit Kraftfahrzeugen", ThemaTyp = ThemaTyp.Aufbau });

                    //Modul 2
                    ergebnis.Add(new Thema { ThemaID = 18, ThemaNr = 2, ThemaName = "Fahren mit Solokraftfahrzeugen und Zügen", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion //Sonderregeln für B und B196 (B196=BF17)

                    //Klasse C, C1, CE und C1E
                    #region Sonderregeln für C, C1, CE und C1E

                    #region Modul 1
                    ergebnis.Add(new Thema { ThemaID = 19, ThemaNr = 1, ThemaName = "Persönliche Voraussetzungen und Arbeitsplatz", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 2
                    // Themes 19–28 are numbered 1 to 10. ThemaKlassenzuordnung links exactly this
                    // ThemaID range to the seven C-family classes.
                    ergebnis.Add(new Thema { ThemaID = 20, ThemaNr = 2, ThemaName = "Besondere Vorschriften aus der StVO/Transportvorschriften", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 3
                    ergebnis.Add(new Thema { ThemaID = 21, ThemaNr = 3, ThemaName = "Kraftstrang", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 4
                    ergebnis.Add(new Thema { ThemaID = 22, ThemaNr = 4, ThemaName = "Fahrwerk / Elektrische Anlagen", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 5
                    ergebnis.Add(new Thema { ThemaID = 23, ThemaNr = 5, ThemaName = "LKW-Bremsen", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 6
                    ergebnis.Add(new Thema { ThemaID = 24, ThemaNr = 6, ThemaName = "LKW-Bremsen und Fahrzeuguntersuchungen; Geschwindigkeitsregler", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 7
                    ergebnis.Add(new Thema { ThemaID = 25, ThemaNr = 7, ThemaName = "Wirkung von Kräften beim Fahren durch physikalische Gesetzmäßigkeiten", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 8
                    ergebnis.Add(new Thema { ThemaID = 26, ThemaNr = 8, ThemaName = "Vorschriften über Ausrüstungs-, Beförderungs- und Sicherheitsbestimmungen", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 9
                    ergebnis.Add(new Thema { ThemaID = 27, ThemaNr = 9, ThemaName = "Ladungssicherung/Abfahrtkontrolle", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 10
                    ergebnis.Add(new Thema { ThemaID = 28, ThemaNr = 10, ThemaName = "Wirtschaftliches und umweltschonendes Fahren; Straßenkarten, Streckenplanung", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion


                    #endregion //Sonderregeln für  C, C1, CE und C1E

                    //Regeln für D, D1, DE und D1E
                    #region Sonderregeln für D, D1, DE und D1E

                    #region Modul 1
                    ergebnis.Add(new Thema { ThemaID = 29, ThemaNr = 1, ThemaName = "Zusammenstellung von Zügen", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 2
                    ergebnis.Add(new Thema { ThemaID = 30, ThemaNr = 2, ThemaName = "Lastzugbremsen", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 3
                    // Themes 30 and 31 carry the same ThemaName, as do 21 and 36 (Kraftstrang) and
                    // 52 and 54. Names therefore cannot tell themes apart, and lookups need
                    // ThemaID.
                    ergebnis.Add(new Thema { ThemaID = 31, ThemaNr = 3, ThemaName = "Lastzugbremsen", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 4
                    ergebnis.Add(new Thema { ThemaID = 32, ThemaNr = 4, ThemaName = "Fahren mit Zügen", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 1
                    // ThemaNr starts again at 1 inside the same region, so ThemaNr 1 to 4 appear
                    // twice there: for themes 29–32 and for 33–36. Themes 33–50 are the ones the
                    // class mapping links to D and D1.
                    ergebnis.Add(new Thema { ThemaID = 33, ThemaNr = 1, ThemaName = "Voraussetzungen für den Erwerb der Fahrerlaubnis D1 und D", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 2
                    ergebnis.Add(new Thema { ThemaID = 34, ThemaNr = 2, ThemaName = "Rahmen, Fahrwerk, Elektrische Anlage", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 3
                    ergebnis.Add(new Thema { ThemaID = 35, ThemaNr = 3, ThemaName = "Fahrerplatz- Innenraum", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 4
                    ergebnis.Add(new Thema { ThemaID = 36, ThemaNr = 4, ThemaName = "Kraftstrang", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 5
                    ergebnis.Add(new Thema { ThemaID = 37, ThemaNr = 5, ThemaName = "Bremsanlagen (1)", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 6
                    ergebnis.Add(new Thema { ThemaID = 38, ThemaNr = 6, ThemaName = "Bremsanlagen (2)", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 7
                    ergebnis.Add(new Thema { ThemaID = 39, ThemaNr = 7, ThemaName = "Bremsanlagen (3)", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 8
                    ergebnis.Add(new Thema { ThemaID = 40, ThemaNr = 8, ThemaName = "Bremsanlagen (4)", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 9
                    ergebnis.Add(new Thema { ThemaID = 41, ThemaNr = 9, ThemaName = "Personenbeförderung, Fahrzeug- und Beförderungsdokumente", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 10
                    ergebnis.Add(new Thema { ThemaID = 42, ThemaNr = 10, ThemaName = "BO-Kraft, Bau- und Betriebsvorschriften", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 11
                    ergebnis.Add(new Thema { ThemaID = 43, ThemaNr = 11, ThemaName = "StVZO-Bestimmungen zu Kraftomnibussen", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 12
                    ergebnis.Add(new Thema { ThemaID = 44, ThemaNr = 12, ThemaName = "Fahrphysik", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 13
                    ergebnis.Add(new Thema { ThemaID = 45, ThemaNr = 13, ThemaName = "Fahren mit Kraftomnibussen, StVO-Bestimmungen mit integrierter Gefahrenlehre (1)", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 14
                    ergebnis.Add(new Thema { ThemaID = 46, ThemaNr = 14, ThemaName = "Fahren mit Kraftomnibussen, StVO-Bestimmungen mit integrierter Gefahrenlehre (2)", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 15
                    ergebnis.Add(new Thema { ThemaID = 47, ThemaNr = 15, ThemaName = "Wirtschaftliches und umweltschonendes Fahren mit Kraftomnibussen, Umweltschutz und Unfallfaktoren, energiesparendes und wirtschaftliches Fahren; Straßenkarten, Streckenplanung", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 16
                    ergebnis.Add(new Thema { ThemaID = 48, ThemaNr = 16, ThemaName = "Fahren mit Kraftombinussen, Verhalten bei Pannen und nach Unfällen", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 17
                    ergebnis.Add(new Thema { ThemaID = 49, ThemaNr = 17, ThemaName = "Sozialvorschriften, Arbeitsrecht, sonstige Bestimmungen", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 18
                    ergebnis.Add(new Thema { ThemaID = 50, ThemaNr = 18, ThemaName = "Sicherheitskontrollen", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion


                    #endregion //Sonderregeln Klasse D, D1, DE und D1E

                    //Sonderregeln für Eisenbahn/Steuerwagenführer
                    #region Sonderregeln für Eisenbahnführer/Steuerwagenführer

                    #region Modul 1
                    ergebnis.Add(new Thema { ThemaID = 51, ThemaNr = 1, ThemaName = "Verkehrsbeobachtungen und -verhalten, Zusammenstellen von Zügen", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 2
                    // Themes 51 and 52 are the ones ThemaKlassenzuordnung links to class L.
                    ergebnis.Add(new Thema { ThemaID = 52, ThemaNr = 2, ThemaName = "Technik und Sicherungseinrichtungen", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #endregion //Sonderregeln für Eisenbahn/Steuerwagenführer

                    //Sonderregeln für Straßenbahnführer
                    #region Sonderregeln für Straßenbahnführer

                    #region Modul 1
                    ergebnis.Add(new Thema { ThemaID = 53, ThemaNr = 1, ThemaName = "Verkehrsbeobachtungen und Verkehrsverhalten, Zusammenstellen von Zügen", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 2
                    ergebnis.Add(new Thema { ThemaID = 54, ThemaNr = 2, ThemaName = "Technik und Sicherungseinrichtungen", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 3
                    // Themes 53–55 here and 56–58 below are linked together to class T in
                    // ThemaKlassenzuordnung.
                    ergebnis.Add(new Thema { ThemaID = 55, ThemaNr = 3, ThemaName = "Fahren mit Zügen, Zusammenstellen von Zügen", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion


                    #endregion //Sonderregeln für Straßenbahnführer

                    //Sonderregeln für Traktor
                    #region Sonderregeln für Traktor

                    #region Modul 4
                    ergebnis.Add(new Thema { ThemaID = 56, ThemaNr = 4, ThemaName = "Wirkung von Kräften beim Fahren", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 5
                    // This group's modules are numbered 4, 5 and 6 rather than from 1. ThemaNr is
                    // taken as written and never derived from position.
                    ergebnis.Add(new Thema { ThemaID = 57, ThemaNr = 5, ThemaName = "Bremsanlagen", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #region Modul 6
                    ergebnis.Add(new Thema { ThemaID = 58, ThemaNr = 6, ThemaName = "Bremsanlagen des Anhängers", ThemaTyp = ThemaTyp.Aufbau });
                    #endregion

                    #endregion //Sonderregeln für Traktor



                    #region Fahrlehrerraum

                    #region Modul 1
                    // The four Fahrlehrerraum themes 59–62 are the only ones of that ThemaTyp.
                    // ThemaKlassenzuordnung links none of them to any class.
                    ergebnis.Add(new Thema { ThemaID = 59, ThemaNr = 1, ThemaName = "1. Sitzung", ThemaTyp = ThemaTyp.Fahrlehrerraum });
                    #endregion

                    #region Modul 2
                    ergebnis.Add(new Thema { ThemaID = 60, ThemaNr = 2, ThemaName = "2. Sitzung", ThemaTyp = ThemaTyp.Fahrlehrerraum });
                    #endregion

                    #region Modul 3
                    ergebnis.Add(new Thema { ThemaID = 61, ThemaNr = 3, ThemaName = "3. Sitzung", ThemaTyp = ThemaTyp.Fahrlehrerraum });
                    #endregion

                    #region Modul 4
                    ergebnis.Add(new Thema { ThemaID = 62, ThemaNr = 4, ThemaName = "4. Sitzung", ThemaTyp = ThemaTyp.Fahrlehrerraum });
                    #endregion

                    #endregion

                    // The returned list holds 62 entries ordered by ThemaID, with no gaps.
                    return ergebnis;
                }
            }

            /// <summary>
            /// Builds rows that carry their own ThemaKlassenzuordnungID, issued from the running
            /// counter idkategorie, and that link themes 1–58 to classes. A new list is built on
            /// every read, and themes 59–62 get no row.
            /// </summary>
            public IEnumerable<ThemaKlassenzuordnung> ThemaKlassenzuordnung
            {
                get
                {
                    var ergebnis = new List<ThemaKlassenzuordnung>();
                    // Row-ID counter. Each block below starts from the value the block before it
                    // left, so adding or removing rows in an earlier block shifts every later ID.
                    int idkategorie = 1;

                    // Every basic-module theme 1–12 is paired with each class ID from 1 to 39,
                    // written as plain numbers without getStandardKlasse. A row's ID is (i − 1) ×
                    // 39 + j; for example, theme 2 with class 5 gets 39 + 5 = 44. The block writes
                    // 468 rows and leaves the counter at 469.
                    for (int i = 1; i <= 12; i++)
                    {
                        for (int j = 1; j <= 39; j++)
                        {
                            ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie, ThemaID = i, KlasseID = j });
                            idkategorie++;
                        }
                    }

                    // Themes 13–16 are linked by name to the A-family classes, with row IDs taken
                    // as offsets from the counter. Starting at 469, theme 13 uses IDs up to 480,
                    // and theme 14 starts at 481.
                    for (int i = 13; i <= 16; i++)
                    {
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie, ThemaID = i, KlasseID = getStandardKlasse("A").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie, ThemaID = i, KlasseID = getStandardKlasse("A beschränkt").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie, ThemaID = i, KlasseID = getStandardKlasse("A unbeschränkt").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 1, ThemaID = i, KlasseID = getStandardKlasse("A Automatik").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 2, ThemaID = i, KlasseID = getStandardKlasse("A1").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 3, ThemaID = i, KlasseID = getStandardKlasse("A1 Automatik").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 4, ThemaID = i, KlasseID = getStandardKlasse("A1ab2Jahre").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 5, ThemaID = i, KlasseID = getStandardKlasse("A1bis2Jahre").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 6, ThemaID = i, KlasseID = getStandardKlasse("A2").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 7, ThemaID = i, KlasseID = getStandardKlasse("A2 Automatik").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 8, ThemaID = i, KlasseID = getStandardKlasse("A2ab2Jahre").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 9, ThemaID = i, KlasseID = getStandardKlasse("A2bis2Jahre").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 10, ThemaID = i, KlasseID = getStandardKlasse("AM").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 11, ThemaID = i, KlasseID = getStandardKlasse("Mofa").KlasseID });
                        // Moves the counter 12 per theme past the offsets used above: 469, 481,
                        // 493, 505, ending at 517.
                        idkategorie += 12;
                    }

                    // Themes 17 and 18 go to six B-family classes each, with IDs counter + 0 to +
                    // 5. That covers 517–528 and leaves the counter at 529.
                    for (int i = 17; i <= 18; i++)
                    {
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie, ThemaID = i, KlasseID = getStandardKlasse("B").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 1, ThemaID = i, KlasseID = getStandardKlasse("B Automatik").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 2, ThemaID = i, KlasseID = getStandardKlasse("B192").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 3, ThemaID = i, KlasseID = getStandardKlasse("B96").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 4, ThemaID = i, KlasseID = getStandardKlasse("Bab2Jahre").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 5, ThemaID = i, KlasseID = getStandardKlasse("Bbis2Jahre").KlasseID });
                        // Moves the counter by the six offsets just used, so the next theme's IDs
                        // do not overlap this one's.
                        idkategorie += 6;
                    }

                    // Themes 19–28 go to seven C-family classes each, with IDs counter + 0 to + 6.
                    // That covers 529–598 and leaves the counter at 599.
                    for (int i = 19; i <= 28; i++)
                    {
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie, ThemaID = i, KlasseID = getStandardKlasse("C").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 1, ThemaID = i, KlasseID = getStandardKlasse("C1").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 2, ThemaID = i, KlasseID = getStandardKlasse("C1ab2Jahre").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 3, ThemaID = i, KlasseID = getStandardKlasse("C1bis2Jahre").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 4, ThemaID = i, KlasseID = getStandardKlasse("C1E").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 5, ThemaID = i, KlasseID = getStandardKlasse("Cab2Jahre").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 6, ThemaID = i, KlasseID = getStandardKlasse("Cbis2Jahre").KlasseID });
                        idkategorie += 7;
                    }

                    // Themes 29–32 are each linked only to class C, with one ID each: 599–602.
                    for (int i = 29; i <= 32; i++)
                    {
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie, ThemaID = i, KlasseID = getStandardKlasse("C").KlasseID });
                        idkategorie++;
                    }

                    // Themes 33–50 go to D and D1, two rows per theme, taking IDs 603–638.
                    for (int i = 33; i <= 50; i++)
                    {
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie, ThemaID = i, KlasseID = getStandardKlasse("D").KlasseID });
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie + 1, ThemaID = i, KlasseID = getStandardKlasse("D1").KlasseID });
                        idkategorie += 2;
                    }

                    // Themes 51 and 52 go only to class L, with IDs 639 and 640.
                    for (int i = 51; i <= 52; i++)
                    {
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie, ThemaID = i, KlasseID = getStandardKlasse("L").KlasseID });
                        idkategorie++;
                    }

                    // Themes 53–58 go only to class T, with IDs 641–646, the last IDs issued.
                    for (int i = 53; i <= 58; i++)
                    {
                        ergebnis.Add(new ThemaKlassenzuordnung { ThemaKlassenzuordnungID = idkategorie, ThemaID = i, KlasseID = getStandardKlasse("T").KlasseID });
                        idkategorie++;
                    }

                    // Rows come back in theme order, and within one theme in the order the classes
                    // are written above. Themes 59–62 have no row.
                    return ergebnis;
                }


            }

            public int updateStandard()
            {
                return 0;
            }
        }
    }
}
