// Stand-in of the company's back-office web API: every route that ELROLIN.Data.Metodos and the pages
// call, answered from the Store (seed data plus what the app posted). One log line per request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using ELROLIN.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Api
{
    public static class ApiServer
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static readonly string[] Dias = { "Domingo", "Lunes", "Martes", "Miércoles", "Jueves", "Viernes", "Sábado" };

        public static async Task Main(string[] args)
        {
            var url = Environment.GetEnvironmentVariable("ELROLIN_API_URL") ?? "http://127.0.0.1:8107";
            var app = Create(url, Store.Load());
            await app.RunAsync();
        }

        public static WebApplication Create(string url, Store store)
        {
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls(url);
            builder.Services.ConfigureHttpJsonOptions(o => o.SerializerOptions.PropertyNamingPolicy = null);
            var app = builder.Build();
            app.Use(async (context, next) =>
            {
                await next();
                Console.WriteLine("API " + context.Request.Method + " " + context.Request.Path + " -> " + context.Response.StatusCode);
            });
            Map(app, store);
            return app;
        }

        static string Time(DateTime d) => d.ToString("dd/MM/yyyy HH:mm", Inv);

        static void Map(WebApplication app, Store s)
        {
            app.MapGet("/api/Departamentos", () => s.Departamentos);
            app.MapGet("/api/Municipios", () => s.Municipios);
            app.MapGet("/api/Especialidad", () => s.Especialidades);
            app.MapGet("/api/SubEspecialidad", () => s.SubEspecialidades);
            app.MapGet("/api/Actividades", () => s.Actividades);

            app.MapPost("/api/Auth", (Credenciales c) =>
                s.Usuarios.FirstOrDefault(u => u.UserLogin == c.usuario && u.ClaveLogin == c.clave) ?? new Auth { Id = 0 });

            app.MapGet("/api/DbVmEncPlan/{territorio}", (int territorio) => s.Planes
                .Where(p => p.CodTerritorio == territorio && p.Estatus == "A")
                .Select(p => new DbVmEncPlan { Correlativo = p.Correlativo, CodTerritorio = p.CodTerritorio, Estatus = p.Estatus, Ciclo = DateTime.Today.ToString("MM/yyyy"), Syncronizado = "S" }));

            app.MapGet("/api/VmDashboard/{correlativo}", (string correlativo) =>
            {
                var plan = s.Planes.FirstOrDefault(p => p.Correlativo == correlativo);
                if (plan == null) return Results.NotFound();
                var today = DateTime.Today;
                var days = Enumerable.Range(1, DateTime.DaysInMonth(today.Year, today.Month))
                    .Select(d => new DateTime(today.Year, today.Month, d))
                    .Where(d => d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday).ToList();
                int elapsed = days.Count(d => d <= today), remaining = days.Count - elapsed;
                int visited = plan.Detalle.Count(d => d.Estatus == "V"), pending = plan.Detalle.Count - visited;
                return Results.Ok(new VmDashboard
                {
                    TotalVisitas = plan.Detalle.Count,
                    TotalVisitado = visited,
                    DiasHabiles = elapsed + "/" + days.Count,
                    VisitasxDia = remaining > 0 ? (pending + remaining - 1) / remaining : pending
                });
            });

            app.MapGet("/api/Medico/{territorio}/{busqueda}", (string territorio, string busqueda) => Search(s, territorio, busqueda));

            app.MapPost("/api/Medico", (Medico m) =>
            {
                var medico = s.Medicos.FirstOrDefault(x => x.CodMedico == m.CodMedico);
                if (medico == null) return Results.NotFound();
                medico.Direccion = m.Direccion;
                medico.TelefonoMedico = m.TelefonoMedico;
                medico.NombreSecretaria = m.NombreSecretaria;
                medico.Horario = m.Horario;
                medico.CumpleMedDia = m.CumpleMedDia;
                medico.CumpleMedMes = m.CumpleMedMes;
                medico.CumpleSecDia = m.CumpleSecDia;
                medico.CumpleSecMes = m.CumpleSecMes;
                medico.Observaciones = m.Observaciones;
                medico.FecGraduacion = m.FecGraduacion;
                medico.CodEspecialidad = m.CodEspecialidad;
                medico.CodSubespecialidad = m.CodSubespecialidad;
                s.FillNames(medico);
                return Results.Ok();
            });

            app.MapGet("/api/Sesiones/{identificador}/{tipo}", (string identificador, string tipo) =>
                s.Sesiones.FirstOrDefault(x => x.Abierta && x.Sesion.Identificador == identificador && x.Sesion.Tipo == tipo)?.Sesion ?? new Sesiones());

            app.MapPost("/api/Sesiones", (Sesiones sesion) =>
            {
                sesion.Correlativo = s.Sesiones.Count + 1;
                s.Sesiones.Add(new Session { Sesion = sesion, Inicio = DateTime.Now });
            });

            app.MapPost("/api/VmVisita", (VmVisita v) =>
            {
                var detalle = s.Planes.FirstOrDefault(p => p.Correlativo == v.Correlativo.ToString())?.Detalle.FirstOrDefault(d => d.CodMedico == v.CodMedico);
                if (detalle != null) detalle.Estatus = "V";
                s.Visitas.Add(new Visit
                {
                    Tipo = "VISITA", CodTerritorio = v.CodVisitador, Correlativo = v.Correlativo, CodMedico = v.CodMedico,
                    CheckIn = Close(s, v.CodVisitador, "C"), CheckOut = DateTime.Now, Observaciones = v.Observaciones, ObsPersonal = v.ObsPersonal,
                    Latitud = v.Latitud.ToString(Inv), Longitud = v.Longitud.ToString(Inv), Bateria = v.Bateria, Forma = v.ContPre + v.ContVir + v.ContMst
                });
            });

            app.MapPost("/api/Extraordinarios", (Extraordinarios e) => s.Visitas.Add(new Visit
            {
                Tipo = "EXTRAORDINARIO", CodTerritorio = e.CodTerritorio, CodMedico = e.CodMedico,
                CheckIn = Close(s, e.CodTerritorio, "E"), CheckOut = DateTime.Now, Observaciones = e.Observaciones,
                Latitud = e.Latitud, Longitud = e.Longitud, Bateria = e.Bateria, Forma = e.ContPre + e.ContVir + e.ContMst
            }));

            app.MapGet("/api/VmHistorico/{medico}", (int medico) => s.Visitas.Where(v => v.CodMedico == medico).OrderByDescending(v => v.CheckOut)
                .Select(v => new VmHistorico { ChecIn = Time(v.CheckIn), CheckOut = Time(v.CheckOut), Comentarios = v.Observaciones }));

            app.MapGet("/api/HistoricoComPersonal/{medico}/{tipo}", (int medico, string tipo) => s.Visitas
                .Where(v => v.CodMedico == medico && !string.IsNullOrEmpty(v.ObsPersonal)).OrderByDescending(v => v.CheckOut)
                .Select(v => new HistoricoComPersonal { Fecha = Time(v.CheckOut), Observacion = v.ObsPersonal }));

            app.MapGet("/api/ParrillaPromo/{medico}", (int medico) =>
            {
                var especialidad = s.Medicos.FirstOrDefault(m => m.CodMedico == medico)?.Especialidad;
                return s.Parrilla.Where(p => p.Especialidad == especialidad);
            });

            app.MapGet("/api/Diario/{territorio}/{fecha}", (int territorio, string fecha) =>
            {
                var day = DateTime.ParseExact(fecha, "dd'x'MM'x'yyyy", Inv);
                var visits = s.Visitas.Where(v => v.CodTerritorio == territorio && v.CheckOut.Date == day).Select(v =>
                {
                    var m = s.Medicos.FirstOrDefault(x => x.CodMedico == v.CodMedico) ?? new Medico();
                    return new Diario
                    {
                        Correlativo = v.Correlativo.ToString(), CodMedico = v.CodMedico.ToString(), Medico = m.NombreMedico, Direccion = m.Direccion,
                        Fecha = Time(v.CheckOut), Observaciones = v.Observaciones, Latitud = v.Latitud, Longitud = v.Longitud,
                        Bateria = v.Bateria.ToString(Inv), Tipo = v.Tipo, TipoCliente = "M"
                    };
                });
                var prospects = s.Prospectos.Where(p => p.CodVisitador == territorio && p.FechaIngreso.StartsWith(day.ToString("dd/MM/yyyy", Inv))).Select(p => new Diario
                {
                    Correlativo = p.CodProspecto.ToString(), CodMedico = "0", Medico = p.Prospecto, Direccion = p.Direccion, Fecha = p.FechaIngreso,
                    Observaciones = p.Observaciones, Latitud = p.Latitud, Longitud = p.Longitud, Bateria = p.Bateria.ToString(Inv), Tipo = "PROSPECTO", TipoCliente = p.Tipo
                });
                return visits.Concat(prospects).OrderBy(d => d.Fecha).ToList();
            });

            app.MapGet("/api/VmProspecto/{visitador}", (int visitador) => s.Prospectos.Where(p => p.CodVisitador == visitador));

            app.MapPost("/api/VmProspecto", (VmProspecto p) =>
            {
                p.CodProspecto = s.Prospectos.Count + 1;
                p.Prospecto = p.Prospecto?.ToUpperInvariant();
                p.FechaIngreso = DateTime.Now.ToString("dd/MM/yyyy HH:mm", Inv);
                s.Prospectos.Add(p);
            });

            app.MapGet("/api/VmTransferencias/{territorio}/{de}/{a}", (int territorio, string de, string a) =>
            {
                DateTime from = DateTime.ParseExact(de, "dd'D'MM'D'yyyy", Inv), to = DateTime.ParseExact(a, "dd'D'MM'D'yyyy", Inv);
                return s.Facturas.Where(f => f.CodTerritorio == territorio && f.Fecha >= from && f.Fecha <= to)
                    .OrderBy(f => f.CodCliente).ThenBy(f => f.Fecha)
                    .Select(f => new VmTransferencias
                    {
                        NuFactura = f.NuFactura, CodCliente = f.CodCliente, Cliente = f.Cliente, Fecha = f.Fecha.ToString("dd/MM/yyyy", Inv),
                        TransFecha = f.Fecha.ToString("dd/MM/yyyy", Inv), Total = f.Total, Operadora = f.Operadora
                    });
            });

            app.MapGet("/api/VmHistCompras/{territorio}/{medico}", (int territorio, int medico) => s.Compras
                .Where(c => c.CodTerritorio == territorio && c.CodMedico == medico).OrderByDescending(c => c.Fecha)
                .Select(c => new VmHistCompras
                {
                    Fecha = c.Fecha.ToString("dd/MM/yyyy", Inv), Mes = c.Fecha.Month.ToString(), NumFactura = c.NumFactura, CodArticulo = c.CodArticulo,
                    Producto = c.Producto, Cantidad = c.Cantidad, Bonificada = c.Bonificada, CantidadReal = (c.Cantidad + c.Bonificada).ToString(Inv)
                }));

            app.MapGet("/api/Cuotas/{territorio}/{anio}/{mes}", (int territorio, int anio, int mes) =>
            {
                var month = new DateTime(anio, mes, 1);
                var quota = s.Cuotas.FirstOrDefault(q => q.CodTerritorio == territorio && month == new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-q.MesesAtras));
                if (quota == null) return Results.NoContent();
                var sales = s.Facturas.Where(f => f.Fecha.Year == anio && f.Fecha.Month == mes).ToList();
                return Results.Ok(new Cuotas
                {
                    CodVisitador = territorio, CodTerritorio = territorio, CuotaIndividual = quota.CuotaIndividual, CuotaGrupo = quota.CuotaGrupo,
                    VentaIndividual = sales.Where(f => f.CodTerritorio == territorio).Sum(f => f.Total), VentaGrupo = sales.Sum(f => f.Total),
                    UltimaActualizacion = DateTime.Now.ToString("dd/MM/yyyy HH:mm", Inv)
                });
            });

            app.MapGet("/api/SolCamPlani/{visitador}/{correlativo}/{medico}", (string visitador, int correlativo, string medico) =>
                s.SolicitudesCambio.Where(x => x.CodVisitador == visitador && x.Correlativo == correlativo && x.CodMedico == medico));

            app.MapPost("/api/SolCamPlani", (SolCamPlani x) =>
            {
                x.CodSolicitud = s.SolicitudesCambio.Count + 1;
                x.FechaSolicitud = DateTime.Now.ToString("dd/MM/yyyy", Inv);
                s.SolicitudesCambio.Add(x);
            });

            app.MapGet("/api/TareasVisita/{visitador}/{medico}", (string visitador, int medico) =>
                s.Tareas.Where(t => t.CodVisitador == visitador && t.CodMedico == medico));

            app.MapPost("/api/TareasVisita", (List<TareasVisita> tareas) =>
            {
                tareas.ForEach(t => t.Fecha = string.IsNullOrEmpty(t.Fecha) ? DateTime.Now.ToString("dd/MM/yyyy", Inv) : t.Fecha);
                s.Tareas.AddRange(tareas);
            });

            app.MapPost("/api/Solicitudes", (Solicitudes x) =>
            {
                x.CodSolicitud = s.Solicitudes.Count + 1;
                x.FechaSolicitud = DateTime.Now.ToString("dd/MM/yyyy HH:mm", Inv);
                s.Solicitudes.Add(x);
            });
            app.MapPost("/api/Reminders", (Reminders x) => s.Recordatorios.Add(x));
            app.MapPost("/api/Ping", (Ping x) => s.Pings.Add(x));
            app.MapPost("/api/ActividadesPlani", (ActividadesPlani x) =>
            {
                x.CodPlActividad = s.ActividadesPlani.Count + 1;
                x.Fecha = DateTime.Now.ToString("dd/MM/yyyy HH:mm", Inv);
                s.ActividadesPlani.Add(x);
            });
            app.MapPost("/api/Media", (Media x) =>
            {
                x.CodMedia = s.Medias.Count + 1;
                s.Medias.Add(x);
            });
        }

        /// <summary>Closes the user's open session of that type; returns when it was opened.</summary>
        static DateTime Close(Store s, int usuario, string tipo)
        {
            var open = s.Sesiones.FirstOrDefault(x => x.Abierta && x.Sesion.Identificador == usuario.ToString() && x.Sesion.Tipo == tipo);
            if (open == null) return DateTime.Now;
            open.Abierta = false;
            return open.Inicio;
        }

        /// <summary>
        /// Doctor search: E_0_code_name_dept_muni (any doctor of the territory) or
        /// P_plan_code_name_dept_muni_day (the plan's doctors with day, order and status); "0" means any.
        /// </summary>
        public static List<Medico> Search(Store s, string territorio, string busqueda)
        {
            var parts = busqueda.Split('_');
            if (parts.Length < 6 || !int.TryParse(territorio, out var terr)) return new List<Medico>();
            string code = parts[2], name = parts[3], dept = parts[4], muni = parts[5];
            IEnumerable<Medico> found;
            if (parts[0] == "P")
            {
                var plan = s.Planes.FirstOrDefault(p => p.Correlativo == parts[1] && p.CodTerritorio == terr);
                if (plan == null) return new List<Medico>();
                found = plan.Detalle.Where(d => parts.Length < 7 || parts[6] == "0" || d.CodDia.ToString() == parts[6]).Select(d =>
                {
                    var m = System.Text.Json.JsonSerializer.Deserialize<Medico>(System.Text.Json.JsonSerializer.Serialize(s.Medicos.First(x => x.CodMedico == d.CodMedico)));
                    m.CodDia = d.CodDia;
                    m.Orden = d.Orden;
                    m.Estatus = d.Estatus;
                    m.NombreDia = Dias[d.CodDia % 7];
                    m.NomOrden = "Orden " + d.Orden;
                    return m;
                });
            }
            else
                found = s.Medicos.Where(m => m.CodTerritorio == terr);
            return found.Where(m => (code == "0" || m.CodMedico.ToString() == code)
                    && (name == "0" || m.NombreMedico.Contains(name, StringComparison.OrdinalIgnoreCase))
                    && (dept == "0" || m.CodDepartamento.ToString() == dept)
                    && (muni == "0" || m.CodMunicipio.ToString() == muni)).ToList();
        }
    }

    /// <summary>The login's body: user, password and whether the phone has no data service.</summary>
    public record Credenciales(string usuario, string clave, string offline);
}
