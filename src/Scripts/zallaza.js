// The few lines of JavaScript the screens share: send a form to a Json action, load a list.
function mostrar(r) {
    var texto = r.responseText || r.Message || "";
    document.getElementById("mensaje").textContent = texto;
    if (r.Message && r.Message.charAt(0) === "/" && !r.responseText) window.location = r.Message;
}

// Sent urlencoded: under Mono the multipart field names with accents (Año, Día) do not bind.
function enviar(form, url, despues) {
    fetch(url, { method: "POST", body: new URLSearchParams(new FormData(form)), credentials: "same-origin" })
        .then(function (r) { return r.json(); })
        .then(function (r) { mostrar(r); if (despues) despues(r); });
    return false;
}

function cargar(url, destino) {
    fetch(url, { credentials: "same-origin" })
        .then(function (r) { return r.text(); })
        .then(function (html) { document.getElementById(destino).innerHTML = html; });
}

function datos(url, form) {
    fetch(url, { credentials: "same-origin" })
        .then(function (r) { return r.json(); })
        .then(function (r) {
            var d = Array.isArray(r) ? r[0] : r;
            if (!d) return;
            for (var k in d) {
                var campo = form.elements[k] || form.elements[k + "_mod"];
                if (campo) campo.value = d[k];
            }
        });
}

function salir(url, inicio) {
    fetch(url, { credentials: "same-origin" }).then(function () { window.location = inicio; });
}

// Uploads the form's file (if one is chosen) to the FileUpload action, keeps the saved name in the
// hidden field, then goes on; a refused file shows its message and goes no further.
function subirArchivo(form, url, campo, despues) {
    var archivo = form.elements["file"];
    if (!archivo || archivo.files.length === 0) { despues(form); return false; }
    var datos = new FormData();
    datos.append("file", archivo.files[0]);
    fetch(url, { method: "POST", body: datos, credentials: "same-origin" })
        .then(function (r) { return r.json(); })
        .then(function (r) {
            if (r.IsSuccess === false) return mostrar(r);
            form.elements[campo].value = r.ArchivoGrabado || r.name || r.nombrefile || r.Mensaje || r.Message || "";
            despues(form);
        });
    return false;
}
