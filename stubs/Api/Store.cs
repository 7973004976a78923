// Stand-in of the back-office: its data, loaded from seed.json beside it, and what the app posts,
// kept in memory. Dates in the seed are relative to today (months ago, day of that month).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using ELROLIN.Models;

namespace Api
{
    public class PlanDoctor
    {
        public int CodMedico { get; set; }
        public int CodDia { get; set; }
        public int Orden { get; set; }
        public string Estatus { get; set; } = "P";
    }

    public class Plan
    {
        public string Correlativo { get; set; }
        public int CodTerritorio { get; set; }
        public string Estatus { get; set; }
        public List<PlanDoctor> Detalle { get; set; }
    }

    public class Quota
    {
        public int CodTerritorio { get; set; }
        public int MesesAtras { get; set; }
        public double CuotaIndividual { get; set; }
        public double CuotaGrupo { get; set; }
    }

    public class Invoice
    {
        public string NuFactura { get; set; }
        public int CodTerritorio { get; set; }
        public string CodCliente { get; set; }
        public string Cliente { get; set; }
        public int MesesAtras { get; set; }
        public int Dia { get; set; }
        public double Total { get; set; }
        public string Operadora { get; set; }
        public DateTime Fecha => new DateTime(DateTime.Today.Year, DateTime.Today.Month, Dia).AddMonths(-MesesAtras);
    }

    public class Purchase
    {
        public int CodTerritorio { get; set; }
        public int CodMedico { get; set; }
        public string NumFactura { get; set; }
        public string CodArticulo { get; set; }
        public string Producto { get; set; }
        public double Cantidad { get; set; }
        public double Bonificada { get; set; }
        public int MesesAtras { get; set; }
        public DateTime Fecha => new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-MesesAtras);
    }

    public class Session
    {
        public Sesiones Sesion { get; set; }
        public DateTime Inicio { get; set; }
        public bool Abierta { get; set; } = true;
    }

    /// <summary>A visit closed at check-out: planned (VISITA) or extraordinary (EXTRAORDINARIO).</summary>
    public class Visit
    {
        public string Tipo { get; set; }
        public int CodTerritorio { get; set; }
        public int Correlativo { get; set; }
        public int CodMedico { get; set; }
        public DateTime CheckIn { get; set; }
        public DateTime CheckOut { get; set; }
        public string Observaciones { get; set; }
        public string ObsPersonal { get; set; }
        public string Latitud { get; set; }
        public string Longitud { get; set; }
        public double Bateria { get; set; }
        public string Forma { get; set; }
    }

    public class Store
    {
        public List<Auth> Usuarios { get; set; }
        public List<Departamentos> Departamentos { get; set; }
        public List<Municipios> Municipios { get; set; }
        public List<Especialidad> Especialidades { get; set; }
        public List<SubEspecialidad> SubEspecialidades { get; set; }
        public List<Actividades> Actividades { get; set; }
        public List<Medico> Medicos { get; set; }
        public List<Plan> Planes { get; set; }
        public List<ParrillaPromo> Parrilla { get; set; }
        public List<Quota> Cuotas { get; set; }
        public List<Invoice> Facturas { get; set; }
        public List<Purchase> Compras { get; set; }

        public List<Session> Sesiones { get; } = new List<Session>();
        public List<Visit> Visitas { get; } = new List<Visit>();
        public List<VmProspecto> Prospectos { get; } = new List<VmProspecto>();
        public List<Media> Medias { get; } = new List<Media>();
        public List<TareasVisita> Tareas { get; } = new List<TareasVisita>();
        public List<SolCamPlani> SolicitudesCambio { get; } = new List<SolCamPlani>();
        public List<Solicitudes> Solicitudes { get; } = new List<Solicitudes>();
        public List<Reminders> Recordatorios { get; } = new List<Reminders>();
        public List<Ping> Pings { get; } = new List<Ping>();
        public List<ActividadesPlani> ActividadesPlani { get; } = new List<ActividadesPlani>();

        public static Store Load(string path = null)
        {
            path ??= Path.Combine(AppContext.BaseDirectory, "seed.json");
            var store = JsonSerializer.Deserialize<Store>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            store.Medicos.ForEach(store.FillNames);
            return store;
        }

        /// <summary>Fills a doctor's names of department, municipality, specialty and sub-specialty from their codes.</summary>
        public void FillNames(Medico m)
        {
            m.Departamento = Departamentos.FirstOrDefault(d => d.CodDepartamento == m.CodDepartamento)?.Departamento;
            m.Municipio = Municipios.FirstOrDefault(d => d.CodMunicipio == m.CodMunicipio)?.Municipio;
            m.Especialidad = Especialidades.FirstOrDefault(e => e.CodEspecialidad == m.CodEspecialidad)?.EspecialidadDesc;
            m.Subespecialidad = SubEspecialidades.FirstOrDefault(s => s.CodSubEspecialidad == m.CodSubespecialidad)?.SubEspecialidadDesc;
        }
    }
}
