/*
 * Wraps the back-office web API behind typed calls. Each public method builds a route, escaping
 * any path values with Seg, and passes it to one of three helpers. Get reads JSON back and gives
 * null when the server answers with a failure status. GetList turns that null into an empty list,
 * and most single-object readers turn it into a new empty object. Post sends JSON and throws on a
 * failure status. Every call opens its own HttpClient on the address held in Cnt.LoginUrl at that
 * moment, so that value must be set before the first call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using ELROLIN.Models;
using Newtonsoft.Json;

namespace ELROLIN.Data
{
    public class Metodos
    {
        /// <summary>
        /// Escapes one route segment so that a slash or space in a value cannot split or break the
        /// path; for example "A/B" becomes "A%2FB". A null value becomes an empty segment.
        /// </summary>
        static string Seg(string value) => Uri.EscapeDataString(value ?? "");

        /// <summary>Reads a T from the API: a GET, or a POST of the body when one is given; null when refused.</summary>
        async Task<T> Get<T>(string url, object body = null) where T : class
        {
            // A new client is created and disposed for each request, so nothing is shared between
            // calls.
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(Cnt.LoginUrl);
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                var response = body == null ? await client.GetAsync(url)
                    : await client.PostAsync(url, new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json"));
                // A failure status gives null rather than an exception, but a network failure from
                // GetAsync or PostAsync still throws.
                if (!response.IsSuccessStatusCode) return null;
                return JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
            }
        }

        /// <summary>
        /// Turns a refused request into an empty list, so callers cannot tell a refusal apart from
        /// a route that has no rows.
        /// </summary>
        async Task<List<T>> GetList<T>(string url) => await Get<List<T>>(url) ?? new List<T>();

        async Task Post(string url, object data)
        {
            using (var client = new HttpClient())
            {
                client.BaseAddress = new Uri(Cnt.LoginUrl);
                // Unlike Get, this sends no Accept header and throws HttpRequestException on a
                // failure status through EnsureSuccessStatusCode, so callers must catch it.
                var content = new StringContent(JsonConvert.SerializeObject(data), Encoding.UTF8, "application/json");
                (await client.PostAsync(url, content)).EnsureSuccessStatusCode();
            }
        }

        public Task<List<Departamentos>> GetDepartamentos() => GetList<Departamentos>("/api/Departamentos");

        public Task<List<Municipios>> GetMunicipio() => GetList<Municipios>("/api/Municipios");

        /// <summary>
        /// The credentials go in a POST body with the fields usuario, clave and offline. A refusal
        /// yields a default Auth instead of null.
        /// </summary>
        public async Task<Auth> AuthValidation(string usuario, string clave, string offline)
            => await Get<Auth>("/api/Auth", new { usuario, clave, offline }) ?? new Auth();

        public Task<List<DbVmEncPlan>> GetEncVal(string territorio) => GetList<DbVmEncPlan>("/api/DbVmEncPlan/" + Seg(territorio));

        /// <summary>
        /// CodPais and CodEmp are always sent as "1", and the offline flag travels in Actualizado.
        /// </summary>
        public Task Ping(int territorio, string latitud, string longitud, string offline, double bateria)
            => Post("/api/Ping", new Ping { CodPais = "1", CodEmp = "1", CodTerritorio = territorio, Latitud = latitud, Longitud = longitud, Actualizado = offline, Bateria = bateria });

        /// <summary>
        /// A refused lookup gives an empty Sesiones, so callers check its fields rather than
        /// testing for null.
        /// </summary>
        public async Task<Sesiones> GetSesiones(string identificador, string tipo)
            => await Get<Sesiones>("/api/Sesiones/" + Seg(identificador) + "/" + Seg(tipo)) ?? new Sesiones();

        public Task PostSesion(Sesiones sesion) => Post("/api/Sesiones", sesion);

        public Task<List<Especialidad>> GetEspecialidades() => GetList<Especialidad>("/api/Especialidad");

        public Task<List<SubEspecialidad>> GetSubEspecialidades() => GetList<SubEspecialidad>("/api/SubEspecialidad");

        public Task UpdateMedic(Medico medico) => Post("/api/Medico", medico);

        public Task<List<Medico>> GetMedicos(string territorio, string busqueda) => GetList<Medico>("/api/Medico/" + Seg(territorio) + "/" + Seg(busqueda));

        public Task InsertMedia(Media media, string path)
        {
            // With no path, nothing is uploaded and an already completed task is returned.
            // Otherwise the whole file is read into memory and stored on the caller's media object
            // before it is posted.
            if (string.IsNullOrEmpty(path)) return Task.CompletedTask;
            media.MediaData = File.ReadAllBytes(path);
            return Post("/api/Media", media);
        }

        public Task<List<Actividades>> GetActividades() => GetList<Actividades>("/api/Actividades");

        public Task PostActiPlani(ActividadesPlani actividad) => Post("/api/ActividadesPlani", actividad);

        public Task<List<HistoricoComPersonal>> GetComPersonal(string medico, string tipo) => GetList<HistoricoComPersonal>("/api/HistoricoComPersonal/" + Seg(medico) + "/" + Seg(tipo));

        public Task<List<SolCamPlani>> GetSolicitudes(string visitador, string correlativo, string medico)
            => GetList<SolCamPlani>("/api/SolCamPlani/" + Seg(visitador) + "/" + Seg(correlativo) + "/" + Seg(medico));

        public Task<List<TareasVisita>> GetTareasVisita(string visitador, string medico) => GetList<TareasVisita>("/api/TareasVisita/" + Seg(visitador) + "/" + Seg(medico));

        public Task PostSolicitud(SolCamPlani solicitud) => Post("/api/SolCamPlani", solicitud);

        public Task PostSolicitudes(Solicitudes solicitud) => Post("/api/Solicitudes", solicitud);

        public Task InsertReminder(Reminders reminder) => Post("/api/Reminders", reminder);

        /// <summary>
        /// Unlike the other single-object readers, this returns null when the server refuses, so
        /// callers must handle null.
        /// </summary>
        public Task<Cuotas> GetCuotas(string territorio, string anio, string mes) => Get<Cuotas>("/api/Cuotas/" + Seg(territorio) + "/" + Seg(anio) + "/" + Seg(mes));

        /// <summary>
        /// The whole list is posted as one JSON array in a single request.
        /// </summary>
        public Task PostTareasVisitas(List<TareasVisita> tareas) => Post("/api/TareasVisita", tareas);
    }
}
