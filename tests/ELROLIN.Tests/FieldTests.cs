/*
 * Drives the app through AppRun by typing commands and checks both the text screen each step
 * returns and the records the in-process API keeps in run.Store. Each test creates its own AppRun,
 * sets any DEVICE_ value it needs with AppRun.Device before the step that reads it, and logs in as
 * jperez, whose records carry code 101. The two helpers replay the command sequences for adding a
 * prospect and for a whole extraordinary visit, and the Diario test reuses both. DoUnreachable
 * steps show that a call the API can't answer stores nothing and that a retry then completes the
 * step.
 */
using System;
using System.Linq;
using Xunit;

namespace ELROLIN.Tests
{
    public class FieldTests
    {
        /// <summary>
        /// Needs DEVICE_CAMERA_PHOTO set first, because BtnFoto shows "No Camera" without it. Type
        /// 1 is stored as Tipo "F" in the first test.
        /// </summary>
        static string AddProspect(AppRun run, string name, int type)
            => run.Do("BtnPros", "AddOne", "BtnFoto", "txtProspecto = " + name, "TxtDir = 3a calle 4-10", "CmbTipo " + type, "TxtObs = Interesados", "BtnAceptar");

        /// <summary>
        /// Searches by doctor name, opens the first row, checks in with BtnContinuar, then fills
        /// the check-out page with the virtual form and a photo. DEVICE_CAMERA_PHOTO must already
        /// be set.
        /// </summary>
        static string ExtraordinaryVisit(AppRun run, string name)
            => run.Do("BtnBusq", "TxtMedico = " + name, "BtnAceptar", "PlaniListView 0", "BtnContinuar", "TxtObs = Visita fuera de plan", "swVirtual = on", "BtnFoto", "BtnAceptar");

        [Fact]
        public void Prospects_are_added_with_photo_listed_and_filtered()
        {
            // Disposing the run stops its API and deletes its home folder, so no test sees
            // another's data.
            using var run = new AppRun();
            AppRun.Device("CAMERA_PHOTO", run.Photo);
            run.Login();
            Assert.Contains("== MENÚ ==", AddProspect(run, "Farmacia Central", 1));
            AddProspect(run, "Dr. Pablo Núñez", 0);
            // Prospects are stored in the order they were added, and the name is saved
            // upper-cased: "Farmacia Central" becomes "FARMACIA CENTRAL".
            var prospect = run.Store.Prospectos.First();
            Assert.Equal((101, "FARMACIA CENTRAL", "F", "Interesados"), (prospect.CodVisitador, prospect.Prospecto, prospect.Tipo, prospect.Observaciones));
            // The prospect photo goes into the shared media list, tagged with the prospects' table
            // name.
            Assert.Equal("ELROLIN_PROSPECTOS", run.Store.Medias.First().Tbl);
            var screen = run.Do("BtnPros");
            Assert.Contains("ProspectosListView: 2 row(s)", screen);
            // The lower-case "farm" matches the upper-cased name, which leaves one of the two
            // rows.
            screen = run.Do("SearchBar = farm");
            Assert.Contains("ProspectosListView: 1 row(s)", screen);
            Assert.Contains("FARMACIA CENTRAL", screen);
        }

        [Fact]
        public void Prospect_mistakes_no_name_no_type_no_remarks_and_no_camera()
        {
            using var run = new AppRun();
            run.Login();
            // AppRun clears every DEVICE_ setting, so no camera is available until the next line
            // sets one.
            Assert.Contains("No Camera", run.Do("BtnPros", "AddOne", "BtnFoto"));
            AppRun.Device("CAMERA_PHOTO", run.Photo);
            // The checks run in a fixed order (name, then type, then remarks), and each command
            // adds one more field to the same form.
            Assert.Contains("Debe ingresar un nombre/identificador", run.Do("BtnFoto", "BtnAceptar"));
            Assert.Contains("Debe seleccionar un tipo de prospecto", run.Do("txtProspecto = Clinica Sur", "BtnAceptar"));
            Assert.Contains("El prospecto debe contar con observaciones.", run.Do("CmbTipo 0", "BtnAceptar"));
            Assert.Empty(run.Store.Prospectos);
        }

        [Fact]
        public void Extraordinary_visit_from_search_to_check_out()
        {
            using var run = new AppRun();
            AppRun.Device("CAMERA_PHOTO", run.Photo);
            run.Login();
            var screen = run.Do("BtnBusq", "TxtMedico = dr", "BtnAceptar");
            Assert.Contains("PlaniListView: 12 row(s)", screen);
            // Check-in needs the API, so the refused connection leaves no session behind.
            screen = run.DoUnreachable("SearchBar = herre", "PlaniListView 0", "BtnContinuar");
            Assert.Contains("Connection refused", screen);
            Assert.Empty(run.Store.Sesiones);
            // After "back", row 0 is still Herrera, so the "herre" filter typed while the API was
            // unreachable still applies to the list.
            screen = run.Do("back", "PlaniListView 0");
            Assert.Contains("LblMedico: DRA. SOFIA HERRERA", screen);
            Assert.Contains("lblEspecialidad: Especialidad: CARDIOLOGIA", screen);
            Assert.Contains("0) D-400 | CARDIOSAN 50 MG", screen);
            Assert.Contains("== Extraordinaria ==", run.Do("BtnContinuar"));
            // An extraordinary check-in opens a session of type "E".
            Assert.Equal("E", run.Store.Sesiones.Single().Sesion.Tipo);
            Assert.Contains("Connection refused", run.DoUnreachable("TxtObs = Visita fuera de plan", "swVirtual = on", "SwMuestras = on", "BtnFoto", "BtnAceptar"));
            Assert.Empty(run.Store.Visitas);
            // The page keeps its input after the failed call, so pressing BtnAceptar again stores
            // the visit.
            Assert.Contains("== MENÚ ==", run.Do("BtnAceptar"));
            var visit = run.Store.Visitas.Single();
            // Forma holds one S/N letter each for in-person, virtual and samples. Here virtual and
            // samples are on, which gives "NSS". PlanTests shows "SNN" for in-person only and
            // "NSN" for virtual only.
            Assert.Equal(("EXTRAORDINARIO", 1004, "Visita fuera de plan", "NSS"), (visit.Tipo, visit.CodMedico, visit.Observaciones, visit.Forma));
            Assert.Equal("ELROLIN_EXTRAORDINARIOS", run.Store.Medias.Single().Tbl);
            Assert.False(run.Store.Sesiones.Single().Abierta);
            screen = run.Do("BtnBusq", "TxtCodigo = 1004", "BtnAceptar", "PlaniListView 0");
            // The check-in and check-out times depend on when the test runs, so only their shape
            // is matched.
            Assert.Matches(@"0\) \S+ \S+ \| \S+ \S+ \| Visita fuera de plan", screen);
        }

        [Fact]
        public void Extraordinary_search_string_and_mistakes()
        {
            using var run = new AppRun();
            run.Login();
            Assert.Contains("Debe elegir un criterio de busqueda.", run.Do("BtnBusq", "BtnAceptar"));
            var screen = run.Do("CmbDepartamento 1", "BtnAceptar");
            Assert.Contains("PlaniListView: 3 row(s)", screen);
            Assert.DoesNotContain("DR. HUGO SALAZAR", screen);
            screen = run.Do("back", "CmbMunicipio 1", "BtnAceptar");
            Assert.Contains("PlaniListView: 1 row(s)", screen);
            Assert.Contains("0) 1008 | DRA. ELENA CHAVEZ", screen);
            // Code 2001 belongs to mlopez's plan, which PlanTests opens, so jperez finds no record
            // for it.
            Assert.Contains("No existen registros", run.Do("back", "TxtCodigo = 2001", "BtnAceptar"));
            // "none" makes the location lookup fail, and the check-in is refused before any
            // session is stored.
            AppRun.Device("GPS", "none");
            Assert.Contains("No es posible determinar su localización", run.Do("back", "back", "BtnBusq", "TxtCodigo = 1009", "BtnAceptar", "PlaniListView 0", "BtnContinuar"));
            Assert.Empty(run.Store.Sesiones);
            // Clearing the setting brings back the stub's default position (14.6349,-90.5069, as
            // MenuTests shows).
            AppRun.Device("GPS", null);
            // An extraordinary check-out checks remarks first and the visit form second.
            screen = run.Do("BtnContinuar", "BtnAceptar");
            Assert.Contains("Ingrese sus observaciones.", screen);
            Assert.Contains("Seleccione una forma de visita", run.Do("TxtObs = Nota", "BtnAceptar"));
            Assert.Empty(run.Store.Visitas);
        }

        [Fact]
        public void Diario_shows_the_day_with_counts_filter_and_map()
        {
            using var run = new AppRun();
            AppRun.Device("CAMERA_PHOTO", run.Photo);
            // The extraordinary visit is stored at this position, which the map pin shows later.
            AppRun.Device("GPS", "14.84,-91.52");
            run.Login();
            AddProspect(run, "Farmacia Central", 1);
            ExtraordinaryVisit(run, "reyes");
            var screen = run.Do("BtnDiario");
            Assert.Contains("DiarioList: 2 row(s)", screen);
            Assert.Contains("LblVisita: VISITAS: 0", screen);
            Assert.Contains("LblProspectos: PROSPECTOS: 1", screen);
            Assert.Contains("LblExtra: EXTRAORDINARIOS: 1", screen);
            screen = run.Do("CmbTipo 2", "BtnCargar");
            Assert.Contains("DiarioList: 1 row(s)", screen);
            Assert.Contains("FARMACIA CENTRAL", screen);
            // Type 1 narrows the list to the extraordinary visit, and opening its row shows a pin
            // at the GPS position set above.
            screen = run.Do("CmbTipo 1", "BtnCargar", "DiarioList 0");
            Assert.Contains("== Visita - Mapa ==", screen);
            Assert.Contains("pin DR. FERNANDO REYES @ 14.84,-91.52", screen);
            // Both records were made today, so the day before lists none.
            screen = run.Do("back", "DTVisita = " + DateTime.Today.AddDays(-1).ToString("dd/MM/yyyy"), "CmbTipo 0", "BtnCargar");
            Assert.Contains("DiarioList: 0 row(s)", screen);
        }
    }
}
