/*
 * Checks the login page: a good login reaches the menu, and each listed mistake leaves the user on
 * the login page with its alert. The first test also captures console output during login to check
 * that the password "1234" never appears in what is written there.
 */
using System;
using System.IO;
using Xunit;

namespace ELROLIN.Tests
{
    public class LoginTests
    {
        [Fact]
        public void Login_with_seed_user_shows_the_menu()
        {
            using var run = new AppRun();
            Assert.Contains("[BtnIngreso] INGRESAR", run.Screen);
            var console = Console.Out;
            var requests = new StringWriter();
            // Console output is redirected only around the login and restored in finally, so a
            // failed assert can't leave it captured.
            Console.SetOut(requests);
            try { Assert.Contains("== MENÚ ==", run.Login()); }
            finally { Console.SetOut(console); }
            Assert.Contains("[BtnSalir] SALIR", run.Screen);
            Assert.DoesNotContain("1234", requests.ToString());
        }

        [Theory]
        [InlineData("jperez", "", null, "Ingrese su usuario/contraseña")]
        [InlineData("jperez", "9999", null, "El usuario/contraseña no coinciden")]
        [InlineData("rgomez", "0000", null, "El usuario no se encuentra activo.")]
        [InlineData("jperez", "1234", "1", "Valide que cuenta con servicio de datos")]
        public void Login_mistakes_stay_on_login_with_alert(string user, string password, string offline, string alert)
        {
            using var run = new AppRun();
            // "1" makes the device report no data service. Null leaves it online.
            AppRun.Device("OFFLINE", offline);
            // The empty-password case types no password and sends "show" in its place.
            var screen = run.Do("TxtUsuario = " + user, password == "" ? "show" : "TxtClave = " + password, "BtnIngreso");
            Assert.Contains(alert, screen);
            Assert.Contains("[BtnIngreso] INGRESAR", screen);
        }
    }
}
