// Part of the stand-in for ZallaZa's outside Web API (Direccion_wa); see Program.cs.
namespace WebApiStub
{
    /// <summary>
    /// api/Cargo_Automatico/Cargo_Automatico_pUP: the colony's automatic charges (a charge type, an amount and a Calendario,
    /// in force from Id_FEV_Cargo to FSV_Cargo); table "Cargo_Automatico", the combo list Calendario.
    /// </summary>
    public static class Cargo_Automatico
    {
        public static void Registrar()
        {
            foreach (var (nombre, meses) in new[] { ("Mensual", 1), ("Bimestral", 2), ("Trimestral", 3), ("Semestral", 6), ("Anual", 12) })
                Db.Insertar("Calendario", "Id_Calendario", new Fila { ["Nom_Calendario"] = nombre, ["Num_Meses"] = meses });
            Combo.Listas["Calendario"] = req => Combo.De(Db.Tabla("Calendario"), "Id_Calendario", "Nom_Calendario");

            Caja_Chica.Vigencias("Cargo_Automatico/Cargo_Automatico_pUP", "Cargo_Automatico", "Id_CargoAuto", "Id_FEV_Cargo", "FSV_Cargo",
                new[] { "Id_TipoCargo", "Id_Calendario", "Imp_Cargo" }, "Id_TipoCargo",
                req =>
                {
                    if (Db.Buscar("Tipo_Cargo", "Id_TipoCargo", req.Int("Id_TipoCargo")) == null) throw new Exception("No existe el tipo de cargo");
                    if (Db.Buscar("Calendario", "Id_Calendario", req.Int("Id_Calendario")) == null) throw new Exception("No existe el calendario");
                    if (req.Dec("Imp_Cargo") <= 0) throw new Exception("El importe del cargo debe ser mayor a cero");
                },
                f =>
                {
                    Fila s = f.Con("Id_CargoAuto", "Id_FEV_Cargo", "FSV_Cargo", "Id_TipoCargo", "Id_Calendario");
                    s["Imp_Cargo"] = Reportes.Importe(f.Dec("Imp_Cargo"));
                    s["Desc_TipoCargo"] = Cargos.Desc("Tipo_Cargo", "Id_TipoCargo", f.Int("Id_TipoCargo"), "Desc_TipoCargo");
                    s["Nom_Calendario"] = Cargos.Desc("Calendario", "Id_Calendario", f.Int("Id_Calendario"), "Nom_Calendario");
                    return s;
                });
        }
    }
}
