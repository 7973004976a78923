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
            Assert.Contains("== MENÚ ==", run.Login());
            Assert.Contains("[BtnSalir] SALIR", run.Screen);
        }

        [Theory]
        [InlineData("jperez", "", null, "Ingrese su usuario/contraseña")]
        [InlineData("jperez", "9999", null, "El usuario/contraseña no coinciden")]
        [InlineData("rgomez", "0000", null, "El usuario no se encuentra activo.")]
        [InlineData("jperez", "1234", "1", "Valide que cuenta con servicio de datos")]
        public void Login_mistakes_stay_on_login_with_alert(string user, string password, string offline, string alert)
        {
            using var run = new AppRun();
            AppRun.Device("OFFLINE", offline);
            var screen = run.Do("TxtUsuario = " + user, password == "" ? "show" : "TxtClave = " + password, "BtnIngreso");
            Assert.Contains(alert, screen);
            Assert.Contains("[BtnIngreso] INGRESAR", screen);
        }
    }
}
