/*
 * Settings page with three switches: a main one that keeps the user's login in a local parameter
 * record, a fingerprint one and a calendar one. Init reads the stored record and sets the switches
 * to match it. Each toggle handler rereads the record, builds a new Parametros that copies the
 * fields it does not change, and saves it through App.ParamDB. Turning the main switch off removes
 * any recorded device calendar and deletes the database file. The calendar switch creates or
 * deletes a device calendar through AgregarCalendario and stores its id, or "0" when there is
 * none.
 */
using System;
using System.IO;
using ELROLIN.Data;
using ELROLIN.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Fingerprint;
using Plugin.Calendars;
using Plugin.Calendars.Abstractions;
using System.Threading.Tasks;

namespace ELROLIN.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Configuracion : ContentPage
	{
        /// <summary>
        /// Last parameter record read from App.ParamDB. Each handler refreshes it before building a
        /// replacement, and AgregarCalendario reads the user name and calendar id from it.
        /// </summary>
        Parametros inParams;
        /// <summary>
        /// Credentials and type passed to the constructor, plus the fingerprint flag ("A" or "I")
        /// and calendar id chosen in the handlers.
        /// </summary>
        string xusr, xpass, xtype, xHuella, xCal;
        
        /// <summary>
        /// Variable que indica si se ha cambiado el estado del switch de forma manual
        /// </summary>
        bool CambiosInicio;
        public Configuracion (string username, string userpass, string usertype)
		{
			InitializeComponent ();

            xusr = username;
            xpass = userpass;
            xtype = usertype;

            Init();
            // Set only after Init is called, so switch changes Init makes before its first await
            // happen while this flag is false, and the toggle handlers skip them instead of saving
            // records.
            CambiosInicio = true;
		}

        #region ==============================================       PARAMETROS        ==============================================
        
        /// <summary>
        /// Copies the stored record onto the switches. With no record, the main switch is off and
        /// the other two are disabled. Otherwise fingerprint is on only when the device reports it
        /// available and HuellaPermit is "A", and calendar is on whenever CalendarId is not "0".
        /// </summary>
        async void Init()
        {
            //================================================
            // Si no se tiene alguna configuración guardada para el login se desabilita esta opcion
            //================================================
            inParams = App.ParamDB.GetParamsDB();
            if(inParams == null)
            {
                SwPrincipal.On = false;

                SwHuella.IsEnabled = false;
                SwCalendario.IsEnabled = false;
            }
            else
            {
                SwPrincipal.On = true;

                //================================================
                // Establecer los datos de huella acceso en caso de que el dispositivo no tenga
                //================================================
                if(!await CrossFingerprint.Current.IsAvailableAsync(true))
                {
                    SwHuella.IsEnabled = false;
                    SwHuella.On = false;
                }
                else if (inParams.HuellaPermit == "A")
                {
                    SwHuella.On = true;
                }
                else
                {
                    SwHuella.On = false;
                }

                //================================================
                // Establecer los datos de calendario
                //================================================
                if (inParams.CalendarId != "0")
                {
                    SwCalendario.On = true;
                }
                else
                {
                    SwCalendario.On = false;
                }
            }
            
        }
        #endregion


        #region ==============================================       CREDENCIALES DE ACCESO ==============================================
        /// <summary>
        /// On: saves a fresh record with the constructor's credentials, fingerprint and Face ID set
        /// to "I" and CalendarId "0". Off: clears and disables the other switches, removes any
        /// recorded calendar, then deletes the database file.
        /// </summary>
        async void SwPrincipal_OnChanged(object sender, ToggledEventArgs e)
        {
            if(CambiosInicio)
            {
                if (SwPrincipal.On == true)
                {                    
                    if (!await CrossFingerprint.Current.IsAvailableAsync(true))
                    {
                        SwHuella.IsEnabled = false;
                    }                        
                    else
                    {
                        SwHuella.IsEnabled = true;
                    }                        

                    SwCalendario.IsEnabled = true;

                    // Id is written as 0 here, while the other handlers copy the Id of the stored
                    // record into the record they save.
                    Parametros prmNew = new Parametros
                    {
                        Id = 0,
                        UserName = xusr,
                        UserPass = xpass,
                        HuellaPermit = "I",
                        FaceIDPermit = "I",
                        CalendarId = "0"
                    };

                    App.ParamDB.SaveParamsDB(prmNew);
                }
                else
                {
                    // When these switches were on, turning them off fires their handlers too. The
                    // calendar handler returns early because SwPrincipal is already off.
                    SwHuella.On = false;
                    SwHuella.IsEnabled = false;

                    SwCalendario.On = false;
                    SwCalendario.IsEnabled = false;

                    //================================================
                    // Eliminar el evento en caso de que se tuviera activo
                    //================================================
                    inParams = App.ParamDB.GetParamsDB();
                    if (inParams != null && inParams.CalendarId != "0")
                    {
                        // The record is read and the calendar removed before the database file is
                        // deleted below, since afterwards the stored calendar id could no longer
                        // be read from it.
                        await AgregarCalendario("Delete");
                    }                    
                
                    //================================================
                    // Eliminar la BD respectiva por la plataforma
                    //================================================
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        File.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Cnt.DbName));
                    }
                    else if (Device.RuntimePlatform == Device.iOS)
                    {
                        // On iOS the file sits in the Library folder next to Documents, reached by
                        // going up one level from MyDocuments.
                        File.Delete(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "..", "Library"), Cnt.DbName));
                    }
                }
            }            
        }
        #endregion

        /// <summary>
        /// Saves a copy of the stored record with only HuellaPermit changed: "A" when the switch is
        /// on, "I" when off. FaceIDPermit is always written as "I".
        /// </summary>
        void SwHuella_OnChanged(object sender, ToggledEventArgs e)
        {
            if (CambiosInicio)
            {
                inParams = App.ParamDB.GetParamsDB();

                if (SwHuella.On == true) 
                    xHuella = "A";
                else
                    xHuella = "I";

                Parametros prmNew = new Parametros
                {
                    Id = inParams.Id,
                    UserName = inParams.UserName,
                    UserPass = inParams.UserPass,
                    HuellaPermit = xHuella,
                    FaceIDPermit = "I",
                    CalendarId = inParams.CalendarId
                };

                App.ParamDB.SaveParamsDB(prmNew);
            }            
        }

        #region ==============================================       CALENDARIO     ==============================================

        async void SwCalendario_OnChanged(object sender, ToggledEventArgs e)
        {
            // Also requires the main switch to be on, so clearing this switch while the main one
            // is turned off neither creates nor deletes a calendar here.
            if (CambiosInicio && SwPrincipal.On)
            {
                inParams = App.ParamDB.GetParamsDB();

                // The default "0" is what gets saved when the switch is turned off, because the
                // delete call's result is discarded. Init later reads that "0" and shows the
                // switch off.
                xCal = "0";
                if (SwCalendario.On == true)
                {
                    xCal = await AgregarCalendario("New");
                }
                else
                {
                    await AgregarCalendario("Delete");
                }

                Parametros prmNew = new Parametros
                {
                    Id = inParams.Id,
                    UserName = inParams.UserName,
                    UserPass = inParams.UserPass,
                    HuellaPermit = inParams.HuellaPermit,
                    FaceIDPermit = "I",
                    CalendarId = xCal
                };

                App.ParamDB.SaveParamsDB(prmNew);
            }
        }

        /// <summary>
        /// With acc "New", creates a device calendar named "ELROLIN - " plus the stored user name
        /// and returns its ExternalID. If creation throws, it shows an alert and returns "0". Any
        /// other acc looks up the calendar by inParams.CalendarId, deletes it and returns null.
        /// </summary>
        async Task<string> AgregarCalendario(string acc)
        {
            if(acc == "New")
            {
                Calendar conferenceCalendar = new Calendar();

                conferenceCalendar.Color = "#7635EB";
                conferenceCalendar.Name = "ELROLIN - " + inParams.UserName;

                try
                {
                    await CrossCalendars.Current.AddOrUpdateCalendarAsync(conferenceCalendar);
                    return conferenceCalendar.ExternalID;
                }
                catch
                {
                    await DisplayAlert("CALENDARIO", "No es posible crear el calendario en el dispositivo.", "Aceptar");
                    return "0";
                }
            }
            else
            {
                Calendar cal = await CrossCalendars.Current.GetCalendarByIdAsync(inParams.CalendarId);
                await CrossCalendars.Current.DeleteCalendarAsync(cal);

                return null;
            }
        }

        #endregion
    }
}
