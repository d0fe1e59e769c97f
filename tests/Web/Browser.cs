using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// Drives the running program over HTTP as a browser would: keeps the cookies, follows
    /// redirects, and posts forms with the page's anti-forgery token.
    /// </summary>
    public class Browser : IDisposable
    {
        public static readonly Uri Adresse = new Uri(Environment.GetEnvironmentVariable("LORLERIX_URL") ?? "http://127.0.0.1:8080/");

        private readonly HttpClient client;

        /// <summary>The address of the last page that came back (after redirects).</summary>
        public Uri Seite { get; private set; }

        public Browser()
        {
            client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = true })
            {
                BaseAddress = Adresse,
                Timeout = TimeSpan.FromMinutes(5)
            };
        }

        public string Get(string pfad)
        {
            return Lesen(client.GetAsync(pfad).Result);
        }

        public byte[] GetBytes(string pfad)
        {
            var antwort = client.GetAsync(pfad).Result;
            antwort.EnsureSuccessStatusCode();
            return antwort.Content.ReadAsByteArrayAsync().Result;
        }

        /// <summary>
        /// Opens the form page, then posts the fields with the token the page holds.
        /// </summary>
        public string Absenden(string formularSeite, string ziel, IDictionary<string, string> felder)
        {
            string seite = Get(formularSeite);
            var werte = new List<KeyValuePair<string, string>>(felder);
            var token = Regex.Match(seite, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"");
            if (token.Success)
                werte.Add(new KeyValuePair<string, string>("__RequestVerificationToken", token.Groups[1].Value));
            return Lesen(client.PostAsync(ziel, new FormUrlEncodedContent(werte)).Result);
        }

        /// <summary>
        /// Opens the form page, then posts the fields and one file as multipart/form-data with the
        /// token the page holds; typ is the file's content type, none if null.
        /// </summary>
        public string Hochladen(string formularSeite, string ziel, IDictionary<string, string> felder, string dateiFeld, string dateiName, byte[] inhalt, string typ = null)
        {
            var token = Regex.Match(Get(formularSeite), "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"");
            var form = new MultipartFormDataContent();
            if (token.Success)
                form.Add(new StringContent(token.Groups[1].Value), "__RequestVerificationToken");
            foreach (var feld in felder)
                form.Add(new StringContent(feld.Value), feld.Key);
            var datei = new ByteArrayContent(inhalt);
            if (typ != null)
                datei.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(typ);
            form.Add(datei, dateiFeld, dateiName);
            return Lesen(client.PostAsync(ziel, form).Result);
        }

        /// <summary>
        /// Posts the fields and returns the file that comes back.
        /// </summary>
        public byte[] PostBytes(string ziel, IDictionary<string, string> felder)
        {
            var antwort = client.PostAsync(ziel, new FormUrlEncodedContent(felder)).Result;
            antwort.EnsureSuccessStatusCode();
            return antwort.Content.ReadAsByteArrayAsync().Result;
        }

        public string Post(string ziel, IDictionary<string, string> felder)
        {
            return Lesen(client.PostAsync(ziel, new FormUrlEncodedContent(felder)).Result);
        }

        /// <summary>
        /// Posts a JSON body, as the pages' scripts do.
        /// </summary>
        public string PostJson(string ziel, string json)
        {
            return Lesen(client.PostAsync(ziel, new StringContent(json, System.Text.Encoding.UTF8, "application/json")).Result);
        }

        private string Lesen(HttpResponseMessage antwort)
        {
            Seite = antwort.RequestMessage.RequestUri;
            string text = antwort.Content.ReadAsStringAsync().Result;
            if (!antwort.IsSuccessStatusCode)
                throw new HttpRequestException((int)antwort.StatusCode + " " + Seite + "\n" + text);
            return text;
        }

        public void Dispose()
        {
            client.Dispose();
        }
    }
}
