// Mobile data capture: the data of GetSyncData and the entries not yet sent are kept in the
// browser (localStorage), so the pages work offline. Synchronisieren sends the entries
// (StoreData), confirms the stored ones (ConfirmData) and loads the data anew (GetSyncData).
var mdeBasis = $('script[src$="mde.js"]').attr('src').replace(/Scripts\/mde\.js$/, 'MDE/');

function mdeLaden(name, leer) { var w = localStorage.getItem('mde.' + name); return w ? JSON.parse(w) : leer; }
function mdeSpeichern(name, wert) { localStorage.setItem('mde.' + name, JSON.stringify(wert)); }
function mdeLeer() { return { leistungen: [], termine: [], fahrtenbuecher: [], unterrichte: [], anwesenheiten: [], diagrammkarten: [] }; }

var mdeDaten = mdeLaden('daten', {});
var mdeOffen = mdeLaden('offen', mdeLeer());
var mdeArten = {
    leistungen: ['leistungListe', 'LeistungListeID', 'Leistungen', 'leistungIDs'],
    termine: ['terminplaner', 'TerminID', 'Termine', 'terminIDs'],
    fahrtenbuecher: ['fahrtenbuch', 'FahrtenbuchID', 'Fahrtenbuecher', 'fahrtenbuchIDs'],
    unterrichte: ['unterricht', 'UnterrichtID', 'Unterrichte', 'unterrichtIDs'],
    anwesenheiten: ['anwesenheit', 'AnwesenheitID', 'Anwesenheiten'],
    diagrammkarten: ['diagrammkarte', 'DiagrammkarteID', 'Diagrammkarten']
};

function mdeParam(name) { return new URLSearchParams(location.search).get(name); }

// The synced rows of an art with the entries not yet sent in their place.
function mdeListe(art) {
    var id = mdeArten[art][1], offen = mdeOffen[art];
    return (mdeDaten[mdeArten[art][0]] || []).filter(function (x) { return !offen.some(function (o) { return o[id] == x[id]; }); }).concat(offen);
}

function mdeFinde(liste, feld, wert) {
    return (liste || []).filter(function (x) { return wert != null && x[feld] == wert; })[0];
}

// Keeps an entry for the next sync; a new one gets a negative ID, as StoreData expects.
function mdeMerken(art, eintrag) {
    var id = mdeArten[art][1];
    if (!(eintrag[id] < 0 || eintrag[id] > 0)) {
        var neu = mdeLaden('neueID', -1);
        eintrag[id] = neu;
        mdeSpeichern('neueID', neu - 1);
    }
    mdeOffen[art] = mdeOffen[art].filter(function (o) { return o[id] != eintrag[id]; }).concat([eintrag]);
    mdeSpeichern('offen', mdeOffen);
    return eintrag;
}

function mdeAuswahl(select, liste, id, gewaehlt) {
    $(select).empty().append('<option value=""></option>');
    (liste || []).forEach(function (x) { $(select).append($('<option>').val(x[id]).text(x.String || x.Name)); });
    $(select).val(gewaehlt == null ? '' : String(gewaehlt));
}

// Fills the form's fields from an entry; names match regardless of case (Zeitvon/ZeitVon).
function mdeFuellen(form, eintrag) {
    Object.keys(eintrag || {}).forEach(function (k) {
        $(form).find('[name]').filter(function () { return this.name.toLowerCase() == k.toLowerCase(); }).each(function () {
            if (this.type == 'checkbox') this.checked = !!eintrag[k]; else $(this).val(eintrag[k] == null ? '' : String(eintrag[k]));
        });
    });
}

// The form's fields into the entry: empty fields become null, checkboxes true/false.
function mdeFormular(form, eintrag) {
    $(form).find('[name]').each(function () {
        eintrag[this.name] = this.type == 'checkbox' ? this.checked : (this.value === '' ? null : this.value);
    });
    return eintrag;
}

function mdeZeile(zellen) { return $('<tr>').append(zellen.map(function (z) { return $('<td>').append(z); })); }
function mdeLink(text, seite) { return $('<a>').attr('href', mdeBasis + seite).text(text); }

// Sends what is open, confirms what was stored, reloads the data; fertig gets the messages
// of the refused entries, which stay open.
function mdeSynchronisieren(fertig) {
    $.ajax({ url: mdeBasis + 'StoreData', type: 'POST', contentType: 'application/json', data: JSON.stringify(mdeOffen) }).done(function (antwort) {
        var fehler = [], ids = {}, rest = mdeLeer();
        Object.keys(mdeArten).forEach(function (art) {
            var a = mdeArten[art];
            if (a[3]) ids[a[3]] = [];
            (antwort[a[2]] || []).forEach(function (m, i) {
                if (m && m.Success) {
                    if (a[3] && m.NewObject) ids[a[3]].push(m.NewObject[a[1]]);
                } else {
                    if (m) fehler.push(m.Message);
                    rest[art].push(mdeOffen[art][i]);
                }
            });
        });
        mdeOffen = rest;
        mdeSpeichern('offen', mdeOffen);
        if (fehler.length) $.post(mdeBasis + 'Log', { text: 'MDE: ' + fehler.join('; ') });
        $.ajax({ url: mdeBasis + 'ConfirmData', type: 'POST', contentType: 'application/json', data: JSON.stringify(ids) }).always(function () {
            $.get(mdeBasis + 'GetSyncData', { fahrlehrerID: mdeLaden('fahrlehrerID', null) }, null, 'json').done(function (daten) {
                mdeDaten = daten;
                mdeSpeichern('daten', daten);
                fertig(fehler);
            }).fail(function () { fertig(fehler.concat(['Keine Verbindung zum Server.'])); });
        });
    }).fail(function () { fertig(['Keine Verbindung zum Server.']); });
}
