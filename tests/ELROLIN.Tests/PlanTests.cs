/*
 * Follows a planned visit end to end: the dashboard, the plan search and its filters, the doctor's
 * page, check-in and check-out, and the edit, purchase history and re-schedule pages. OpenDoctor
 * and CheckOut replay the usual command paths; CheckOut needs DEVICE_CAMERA_PHOTO set for jperez.
 * Tests check screen text, the records in run.Store, and for one case a private field of the
 * current page read by reflection. Some tests put records into the store before login so that the
 * doctor's page has history to show.
 */
using System;
using System.Linq;
using System.Reflection;
using Api;
using ELROLIN.Models;
using Xamarin.Forms;
using Xunit;

namespace ELROLIN.Tests
{
    public class PlanTests
    {
        /// <summary>Menu → Planificación → plan N, doctor's code → PlaniDet → the doctor's page.</summary>
        static string OpenDoctor(AppRun run, int code, int plan = 0)
            => run.Do("BtnPlani", "CmbPlani " + plan, "TxtCodigo = " + code, "BtnAceptar", "PlaniListView 0");

        /// <summary>
        /// Starts from the doctor's page, checks in, and finishes with an in-person visit and a
        /// photo, which stores Forma "SNN".
        /// </summary>
        static string CheckOut(AppRun run, string remarks = "Presenté la línea pediátrica")
            => run.Do("BtnContinuar", "TxtObs = " + remarks, "SwPrecencial = on", "BtnFoto", "BtnAceptar");

        [Fact]
        public void Dashboard_shows_the_chosen_plan_figures_and_chart()
        {
            using var run = new AppRun();
            run.Login();
            var screen = run.Do("BtnDash");
            Assert.Contains("0) 5001", screen);
            Assert.Contains("Medicos: 10", screen);
            Assert.Contains("Visitados: 0", screen);
            Assert.Contains("ChartPlani chart: Pendientes=10", screen);
            Assert.Matches(@"Habiles: \d+/\d+", screen);
            // Item 1 of CmbCorr is the second plan, which has 3 doctors.
            screen = run.Do("CmbCorr 1");
            Assert.Contains("Medicos: 3", screen);
        }

        [Fact]
        public void Dashboard_counts_a_visit_and_the_business_days_left()
        {
            using var run = new AppRun();
            AppRun.Device("CAMERA_PHOTO", run.Photo);
            run.Login();
            OpenDoctor(run, 1001);
            CheckOut(run);
            var screen = run.Do("BtnDash");
            var today = DateTime.Today;
            var days = Enumerable.Range(1, DateTime.DaysInMonth(today.Year, today.Month)).Select(d => new DateTime(today.Year, today.Month, d))
                .Where(d => d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday).ToList();
            // Business days are the month's weekdays, counted by Saturday and Sunday alone.
            // Elapsed includes today.
            int elapsed = days.Count(d => d <= today), left = days.Count - elapsed;
            Assert.Contains("Visitados: 1", screen);
            // One of the plan's 10 doctors visited gives 10%.
            Assert.Contains("Porcentaje: 10", screen);
            Assert.Contains("Pendientes=9 (#fff4a93f) Visitados=1", screen);
            Assert.Contains("Habiles: " + elapsed + "/" + days.Count, screen);
            Assert.Contains("próximos " + left + " día(s)", screen);
            // Nine doctors remain, spread over the days left and rounded up: with 4 days left, (9
            // + 3) / 4 = 3 a day. With none left, all 9 are shown.
            Assert.Contains((left > 0 ? (9 + left - 1) / left : 9) + " médicos por día", screen);
        }

        [Fact]
        public void Plan_search_lists_the_plan_doctors_by_name_with_its_mistakes()
        {
            using var run = new AppRun();
            run.Login();
            Assert.Contains("Debe elegir una planificación para continuar.", run.Do("BtnPlani", "BtnAceptar"));
            var screen = run.Do("CmbPlani 0", "BtnAceptar");
            Assert.Contains("PlaniListView: 10 row(s)", screen);
            // Row 0 is 1007 rather than the lowest code, so the list is not in code order.
            Assert.Contains("0) 1007 | DR. ANDRES LOPEZ", screen);
            screen = run.Do("back", "TxtMedico = zzz", "BtnAceptar");
            Assert.Contains("No existen registros que coincidan", screen);
        }

        [Fact]
        public void Plan_search_string_filters_and_orders()
        {
            using var run = new AppRun();
            AppRun.Device("CAMERA_PHOTO", run.Photo);
            run.Login();
            var screen = run.Do("BtnPlani", "CmbPlani 0", "TxtMedico = mendez", "BtnAceptar");
            Assert.Contains("PlaniListView: 1 row(s)", screen);
            Assert.Contains("0) 1001 | DR. CARLOS MENDEZ", screen);

            // The name filter is cleared first, so only the department filter applies.
            screen = run.Do("back", "TxtMedico = ", "CmbDepartamento 1", "BtnAceptar");
            Assert.Contains("PlaniListView: 1 row(s)", screen);
            Assert.Contains("0) 1007 | DR. ANDRES LOPEZ", screen);

            screen = run.Do("back", "CmbDepartamento 0", "CmbMunicipio 1", "ChkPOrden = on", "BtnAceptar");
            Assert.Contains("0) 1002 | DRA. LUCIA RAMIREZ", screen);
            Assert.Contains("1) 1003 | DR. JORGE CASTILLO", screen);
            Assert.Contains("2) 1010 | DRA. GABRIELA SANTOS", screen);

            var day = (int)DateTime.Now.DayOfWeek;
            // ChkOrden lists today's doctors. The test expects every detail row on Sunday
            // (DayOfWeek 0) and otherwise the rows whose CodDia equals today's DayOfWeek, for
            // example 3 on a Wednesday.
            var todays = run.Store.Planes[0].Detalle.Where(d => day == 0 || d.CodDia == day).ToList();
            screen = run.Do("back", "back", "BtnPlani", "CmbPlani 0", "ChkOrden = on", "BtnAceptar");
            if (todays.Count == 0) Assert.Contains("No existen registros", screen);
            else Assert.Contains("PlaniListView: " + todays.Count + " row(s)", screen);

            run.Do("back", "back", "BtnPlani", "CmbPlani 0", "TxtCodigo = 1005", "BtnAceptar", "PlaniListView 0");
            CheckOut(run);
            // After 1005 is checked out, ChkEstatus leaves only the visited doctor.
            screen = run.Do("BtnPlani", "CmbPlani 0", "ChkEstatus = on", "BtnAceptar");
            Assert.Contains("PlaniListView: 1 row(s)", screen);
            Assert.Contains("0) 1005 | DR. MIGUEL ORTIZ", screen);
        }

        [Fact]
        public void Doctor_in_plan_shows_details_history_requests_remarks_tasks_and_promo_grid()
        {
            using var run = new AppRun();
            // Seeded before login so the doctor's page shows history, a request and a task. Its
            // check-out time (09:30) is the time shown with the personal remark.
            run.Store.Visitas.Add(new Visit { Tipo = "VISITA", CodTerritorio = 101, CodMedico = 1001, Correlativo = 5001, CheckIn = new DateTime(2026, 11, 3, 9, 0, 0),
                CheckOut = new DateTime(2026, 11, 3, 9, 30, 0), Observaciones = "Entregué muestras", ObsPersonal = "Prefiere visitas temprano" });
            run.Store.SolicitudesCambio.Add(new SolCamPlani { CodVisitador = "101", Correlativo = 5001, CodMedico = "1001", Observaciones = "Vacaciones", FechaSugerida = "20/12/2026", Estatus = "P" });
            run.Store.Tareas.Add(new TareasVisita { CodVisitador = "101", CodMedico = 1001, Tarea = "Llevar literatura", Fecha = "03/11/2026", Estado = "P" });
            run.Login();
            run.Do("BtnPlani", "CmbPlani 0", "TxtCodigo = 1001", "BtnAceptar");
            // The failed check-in leaves the user on the doctor's page with no session.
            var screen = run.DoUnreachable("PlaniListView 0", "BtnContinuar");
            Assert.Contains("Connection refused", screen);
            Assert.Contains("== Visita ==", screen);
            Assert.Empty(run.Store.Sesiones);
            screen = run.Do("back", "PlaniListView 0");
            Assert.Contains("LblMedico: DR. CARLOS MENDEZ", screen);
            Assert.Contains("LblEsp: PEDIATRIA", screen);
            Assert.Contains("LblRecibe: Lu-Mi-Vi", screen);
            Assert.Contains("0) CheckIn: 03/11/2026 09:00 | CheckOut: 03/11/2026 09:30 | Entregué muestras", screen);
            Assert.Contains("0) Vacaciones | 20/12/2026 | P", screen);
            Assert.Contains("0) 03/11/2026 09:30 | Prefiere visitas temprano", screen);
            Assert.Contains("0) 03/11/2026 | Llevar literatura | P", screen);
            Assert.Contains("lblEspecialidad: Especialidad: PEDIATRIA", screen);
            Assert.Contains("0) A-100 | PEDIAVIT JARABE 120 ML", screen);
        }

        [Fact]
        public void Planned_visit_checks_in_and_out_storing_visit_photo_and_tasks()
        {
            using var run = new AppRun();
            AppRun.Device("CAMERA_PHOTO", run.Photo);
            run.Login();
            OpenDoctor(run, 1001);
            var screen = run.Do("BtnContinuar");
            Assert.Contains("== Check OUT ==", screen);
            Assert.True(run.Store.Sesiones.Single().Abierta);
            screen = run.Do("TxtObs = Presenté la línea pediátrica", "TxtObsPersonales = Le gusta el café", "SwPrecencial = on", "BtnFoto",
                "TxtTarea = Llevar muestras", "BtnAgregar", "TxtTarea = Enviar catálogo", "BtnAgregar", "TxtTarea = Sobra", "BtnAgregar", "TrList 2");
            Assert.Contains("¿Desea remover la tarea seleccionada?", screen);
            screen = run.Do("Sí");
            Assert.Contains("TrList: 2 row(s)", screen);
            // StackTareas is private, so it is read by reflection from the page now shown.
            var tasks = (StackLayout)run.Phone.Page.GetType().GetField("StackTareas", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(run.Phone.Page);
            // The task panel grows by 40 per task on top of 10: two tasks give 90.
            Assert.Equal(10 + 2 * 40, tasks.HeightRequest);
            Assert.Contains("Connection refused", run.DoUnreachable("BtnAceptar"));
            // The failed check-out stores nothing, and the next BtnAceptar on the same page does.
            Assert.Empty(run.Store.Visitas);
            Assert.Contains("== MENÚ ==", run.Do("BtnAceptar"));

            var visit = run.Store.Visitas.Single();
            Assert.Equal(("VISITA", 1001, 5001, "Presenté la línea pediátrica", "Le gusta el café", "SNN"),
                (visit.Tipo, visit.CodMedico, visit.Correlativo, visit.Observaciones, visit.ObsPersonal, visit.Forma));
            var photo = run.Store.Medias.Single();
            // A planned visit's photo is tagged "ELROLIN" with the doctor's code. Its 9 bytes are
            // the photo file AppRun writes.
            Assert.Equal(("ELROLIN", 1001, 9), (photo.Tbl, photo.CodCliente, photo.MediaData.Length));
            // Tasks are stored in the order they were added, without the removed one.
            Assert.Equal(new[] { "Llevar muestras", "Enviar catálogo" }, run.Store.Tareas.Select(t => t.Tarea));
            Assert.False(run.Store.Sesiones.Single().Abierta);
            // Checking out marks the doctor's plan row "V".
            Assert.Equal("V", run.Store.Planes[0].Detalle.Single(d => d.CodMedico == 1001).Estatus);
        }

        [Fact]
        public void Planned_visit_mistakes_remarks_photo_form_and_no_photo_for_camara_N()
        {
            using var run = new AppRun();
            AppRun.Device("CAMERA_PHOTO", run.Photo);
            run.Login();
            OpenDoctor(run, 1002);
            AppRun.Device("GPS", "none");
            Assert.Contains("No es posible determinar su localización", run.Do("BtnContinuar"));
            Assert.Empty(run.Store.Sesiones);
            AppRun.Device("GPS", null);
            Assert.Contains("Ingrese sus observaciones.", run.Do("BtnContinuar", "BtnAceptar"));
            // A planned visit checks remarks, then the photo, then the form.
            Assert.Contains("Debe incluir una fotografía para finalizar.", run.Do("TxtObs = Visita", "BtnAceptar"));
            Assert.Contains("Debe seleccionar una forma de visita", run.Do("BtnFoto", "BtnAceptar"));
            Assert.Empty(run.Store.Visitas);

            // Cnt.LoginUrl and HOME are process-wide, so this constructor points the app at the
            // second run's API and folder, and the first run is not used after it.
            using var other = new AppRun();
            other.Login("mlopez", "abcd");
            OpenDoctor(other, 2001);
            // mlopez checks out with no photo and none is stored, while jperez is refused without
            // one.
            Assert.Contains("== MENÚ ==", other.Do("BtnContinuar", "TxtObs = Sin foto", "swVirtual = on", "BtnAceptar"));
            Assert.Equal("NSN", other.Store.Visitas.Single().Forma);
            Assert.Empty(other.Store.Medias);
        }

        [Fact]
        public void Second_check_in_is_refused_until_check_out()
        {
            using var run = new AppRun();
            AppRun.Device("CAMERA_PHOTO", run.Photo);
            run.Login();
            OpenDoctor(run, 1001);
            // Checking in leaves an open session; the four backs return to the menu so OpenDoctor
            // can start again.
            run.Do("BtnContinuar", "back", "back", "back", "back");
            OpenDoctor(run, 1002);
            var screen = run.Do("BtnContinuar");
            // A second check-in is refused while a session is open, and the message names the
            // doctor still open.
            Assert.Contains("Cuenta con una proceso de visita pendiente de finalizar. código médico (1001)", screen);
            Assert.Contains("== Visita ==", screen);
            run.Do("back", "back", "back");
            OpenDoctor(run, 1001);
            Assert.Contains("== MENÚ ==", CheckOut(run));
            OpenDoctor(run, 1002);
            // Once 1001 is checked out, the check-in for 1002 opens its check-out page.
            Assert.Contains("Label0: 1002", run.Do("BtnContinuar"));
        }

        [Fact]
        public void Edit_doctor_stores_changes_shown_on_the_next_search()
        {
            using var run = new AppRun();
            run.Login();
            OpenDoctor(run, 1001);
            var screen = run.Do("BtnMod", "TxtDireccion = 10 CALLE 5-55 ZONA 9", "TxtTel = 55550000", "CmbEsp 3", "CmbSubEsp 1", "BtnAceptar");
            Assert.Contains("== MENÚ ==", screen);
            var medico = run.Store.Medicos.Single(m => m.CodMedico == 1001);
            // Item 3 of CmbEsp stores specialty code 4 and item 1 of CmbSubEsp stores 42.
            Assert.Equal((4, 42, "HEMODINAMIA"), (medico.CodEspecialidad, medico.CodSubespecialidad, medico.Subespecialidad));
            screen = run.Do("BtnPlani", "CmbPlani 0", "TxtCodigo = 1001", "BtnAceptar");
            Assert.Contains("CARDIOLOGIA | Sub-Especialidad: | HEMODINAMIA | Telefono: | 55550000 | Direccion: | 10 CALLE 5-55 ZONA 9", screen);
            run.Do("PlaniListView 0", "BtnMod", "CmbEsp 0", "BtnAceptar");
            medico = run.Store.Medicos.Single(m => m.CodMedico == 1001);
            // Choosing another specialty stores it as code 1 and resets the sub-specialty to 0.
            Assert.Equal((1, 0), (medico.CodEspecialidad, medico.CodSubespecialidad));
        }

        [Fact]
        public void Purchase_history_shows_rows_and_counts_by_age()
        {
            using var run = new AppRun();
            // Adds a purchase twelve months back to the seeded ones, which makes six rows for this
            // doctor.
            run.Store.Compras.Add(new Purchase { CodTerritorio = 101, CodMedico = 1001, NumFactura = "F-0901", CodArticulo = "A-100", Producto = "PEDIAVIT JARABE 120 ML", Cantidad = 5, MesesAtras = 12 });
            run.Login();
            OpenDoctor(run, 1001);
            var screen = run.Do("BtnHist");
            Assert.Contains("ComprasList: 6 row(s)", screen);
            Assert.Contains("LblVigente: 2", screen);
            Assert.Contains("LblTres: 2", screen);
            Assert.Contains("LblSeis: 2", screen);
            Assert.Contains("LblTotal: 6", screen);
        }

        [Fact]
        public void Re_schedule_request_is_stored_and_listed_on_the_doctor()
        {
            using var run = new AppRun();
            run.Login();
            OpenDoctor(run, 1003);
            var screen = run.Do("BtnRepro", "TxtObs = Congreso médico", "DTVisita = 21/12/2026", "BtnAceptar");
            Assert.Contains("== Visita ==", screen);
            var request = run.Store.SolicitudesCambio.Single();
            // The request is stored pending ("P") against the plan being worked, 5001, with the
            // doctor's code as text.
            Assert.Equal(("101", 5001, "1003", "21/12/2026", "P"), (request.CodVisitador, request.Correlativo, request.CodMedico, request.FechaSugerida, request.Estatus));
            // Four backs return to the menu so OpenDoctor can start again.
            screen = run.Do("back", "back", "back", "back");
            Assert.Contains("0) Congreso médico | 21/12/2026 | P", OpenDoctor(run, 1003));
        }
    }
}
