// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
namespace WebApiStub
{
    /// <summary>The plain catalogs: payment, colony, appointment, charge and credit types, board positions; and their combo lists.</summary>
    public static class Catalogos
    {
        public static void Registrar()
        {
            Api.Catalogo("Tipo_Pago/Tipo_Pago_pUP", "Tipo_Pago", "Id_TipoPago", new[] { "Desc_TipoPago", "Abrev_TipoPago" });
            Api.Catalogo("Tipo_Colonia/Tipo_Colonia_pUP", "Tipo_Colonia", "Id_TipoColonia", new[] { "Desc_TipoColonia", "Abrev_TipoColonia" });
            Api.Catalogo("Tipo_Cita/Tipo_Cita_pUP", "Tipo_Cita", "Id_TipoCita", new[] { "Desc_TipoCita", "Abrev_TipoCita", "Cant_Dias_Vig" });
            Api.Catalogo("Tipo_Cargo/Tipo_Cargo_pUP", "Tipo_Cargo", "Id_TipoCargo", new[] { "Desc_TipoCargo", "Abrev_TipoCargo", "Bit_Aut" },
                new Dictionary<string, string> { ["Bit_Aut"] = "Bit_Automatico" });
            Api.Catalogo("Tipo_Abono/Tipo_Abono_pUP", "Tipo_Abono", "Id_TipoAbono", new[] { "Desc_TipoAbono", "Abrev_TipoAbono" });
            Api.Catalogo("Puesto_Directivo/Puesto_Directivo_pUP", "Puesto_Directivo", "Id_PuestoDirectivo", new[] { "Desc_PuestoDirectivo", "Abrev_PuestoDirectivo" });

            Combo.Listas["Tipo_Pago"] = req => Combo.De(Db.Tabla("Tipo_Pago"), "Id_TipoPago", "Desc_TipoPago");
            Combo.Listas["Tipo_Colonia"] = req => Combo.De(Db.Tabla("Tipo_Colonia"), "Id_TipoColonia", "Desc_TipoColonia");
            Combo.Listas["Tipo_Cita"] = req => Combo.De(Db.Tabla("Tipo_Cita"), "Id_TipoCita", "Desc_TipoCita");
            Combo.Listas["Tipo_Cargo"] = req => Combo.De(Db.Tabla("Tipo_Cargo"), "Id_TipoCargo", "Desc_TipoCargo");
            Combo.Listas["Tipo_CargoNoAut"] = req => Combo.De(Db.Tabla("Tipo_Cargo").Where(f => f.Int("Bit_Automatico") == 0), "Id_TipoCargo", "Desc_TipoCargo");
            Combo.Listas["Puesto_Directivo"] = req => Combo.De(Db.Tabla("Puesto_Directivo"), "Id_PuestoDirectivo", "Desc_PuestoDirectivo");
            Combo.Listas["Puesto"] = Combo.Listas["Puesto_Directivo"];
        }
    }
}
