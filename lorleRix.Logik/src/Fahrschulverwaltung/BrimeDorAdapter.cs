/*
 * Holds a license code and exposes the fields that the Decoder of BrimeDor.Shared reads from it.
 * Laden must run before any property other than LizenzCode, and before CheckGueltigkeit, because
 * those read keyData, which stays null until Laden sets it.
 */
using System;
using BrimeDor.Shared;

namespace lorleRix.Logik.Fahrschulverwaltung
{
    internal class BrimeDorAdapter
    {
        public BrimeDorAdapter(string lizenzCode)
        {
            this.lizenzCode = lizenzCode;
        }

        KeyData keyData;

        public void Laden()
        {
            // A null or empty code throws before decoding. Any failure inside Decode is not caught
            // here and reaches the caller.
            if (String.IsNullOrEmpty(this.lizenzCode))
                throw new Exception("Kein Lizenzcode gefunden!");

            Decoder decoder = new Decoder();
            keyData = decoder.Decode(this.lizenzCode);
        }

        string lizenzCode;
        public string LizenzCode { get { return this.lizenzCode; } }
        public int KundenID
        {
            get
            {
                return keyData.KundenID;
            }
        }
        public int ProduktID
        {
            get
            {
                return keyData.ProduktID;
            }
        }
        public int Version
        {
            get
            {
                return keyData.Version;
            }
        }
        public int MaxFahrlehrer
        {
            get
            {
                // The decoded Anzahl1 is used as the instructor limit, and Anzahl2 as the school
                // limit.
                return keyData.Anzahl1;
            }
        }
        public int MaxFahrschulen
        {
            get
            {
                return keyData.Anzahl2;
            }
        }
        public DateTime GueltigBis
        {
            get
            {
                return keyData.GueltigBis;
            }
        }

        public void CheckGueltigkeit()
        {
            // Checks run in order: a fixed product ID, a fixed version, then expiry against the
            // local current time. The first failing check throws with its message.
            if (keyData.ProduktID != 5)
                throw new Exception("Falsche ProduktID in Lizenzcode!");
            if (keyData.Version != 7)
                throw new Exception("Die Lizenz ist mit dieser branelia-Version nicht nutzbar!");
            if (keyData.GueltigBis < DateTime.Now)
                throw new Exception("Lizenz ist abgelaufen!");
        }
    }
}
