/*
 * Stores one string value per key in the UserObjekt table and reads it back as a string, int,
 * DateTime or TimeSpan. Set turns any value into text with ToString, except DateTime, which it
 * writes in round-trip "o" format. The typed getters parse whatever Get returns.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using System;

namespace lorleRix.Logik.UserObjekt
{
  public class UserObjekt : LogikBase
  {
    public UserObjekt(string benutzerName) : base(benutzerName) { }

    public void Set(string schluessel, object wert)
    {
      using (var context = this.GetFahrschulContext())
      {
        string wertString = wert != null ? wert.ToString() : null;

        if (wert is DateTime)
        {
          wertString = ((DateTime)wert).ToString("o");  // setze DateTime in ISO-Format, so daß der Wert durch .ToString auch wieder korrekt in das Originalobjekt gesetzt werden kann
        }

        // SingleOrDefault throws if two rows share the key. An existing row is updated in place, a
        // missing one is inserted, and a null value is stored as null.
        var userObjekt = context.UserObjekt.SingleOrDefault(x => x.Schluessel == schluessel);
        if (userObjekt == null)
        {
          userObjekt = new DatenVertrag.UserObjekt() { Schluessel = schluessel, Wert = wertString };
          context.Entry(userObjekt).State = System.Data.Entity.EntityState.Added;
        }
        else
        {
          userObjekt.Wert = wertString;
        }
        context.SaveChanges();
      }
    }

    public string Get(string schluessel, string defaultValue = null)
    {
      using (var context = this.GetFahrschulContext())
      {
        var userObjekt = context.UserObjekt.SingleOrDefault(x => x.Schluessel == schluessel);
        if (userObjekt == null ||  userObjekt.Wert == null)
        {
          return defaultValue;
        }
        else
        {
          return userObjekt.Wert;
        }
      }
    }

    /// <summary>
    /// Get is called without a default, so a missing or null value falls back to this method's own
    /// default. Text that is not an integer makes int.Parse throw.
    /// </summary>
    public int? GetInt(string schluessel, int? defaultValue = null)
    {
      string val = this.Get(schluessel);
      if (val == null)
      {
        return defaultValue;
      }
      else
      {
        return int.Parse(val);
      }
    }

    /// <summary>
    /// Same pattern as GetInt; DateTime.Parse throws on text it cannot read as a date.
    /// </summary>
    public DateTime? GetDateTime(string schluessel, DateTime? defaultValue = null)
    {
      string val = this.Get(schluessel);
      if (val == null)
      {
        return defaultValue;
      }
      else
      {
        return DateTime.Parse(val);
      }
    }    
    
    public TimeSpan? GetTimeSpan(string schluessel, TimeSpan? defaultValue = null)
    {
      string val = this.Get(schluessel);
      if (val == null)
      {
        return defaultValue;
      }
      else
      {
        // TimeSpan.Parse throws on text that is not a valid time span.
        return TimeSpan.Parse(val);
      }
    }

  }
}
