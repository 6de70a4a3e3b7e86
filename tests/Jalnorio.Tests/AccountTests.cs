using Xunit;

namespace Jalnorio.Tests
{
    /// <summary>The start, signing in, registering and the offline page.</summary>
    public class AccountTests
    {
        [Fact]
        public void StartOpensLoginWithoutAKeyAndTheDashboardWithAStoredOne()
        {
            TestServer.Reset();
            string folder;
            using (var phone = new PhoneSession())
            {
                folder = phone.DataFolder;
                Assert.Equal("LoginPage", phone.Page);
                phone.SignIn();
                Assert.Equal("DashboardPage", phone.Page);
            }

            using var again = new PhoneSession(folder);
            Assert.Equal("DashboardPage", again.Page);
        }

        [Fact]
        public void AWrongPasswordToastsAndStaysThenTheRightOneSignsIn()
        {
            TestServer.Reset();
            using var phone = new PhoneSession();

            phone.SignIn(password: "spatne");
            Assert.Contains("toast: Přihlášení se nezdařilo", phone.Screen);
            Assert.Equal("LoginPage", phone.Page);

            phone.SignIn();
            Assert.Equal("DashboardPage", phone.Page);
        }

        [Fact]
        public void OfflineTheLoginButtonsAreOffUntilTheConnectionIsBack()
        {
            TestServer.Reset();
            using var phone = new PhoneSession(null, ("DEVICE_NETWORK", "off"));
            Assert.Contains("button (off): přihlásit se", phone.Screen);
            Assert.Contains("Jste offline", phone.Screen);

            phone.SignIn();
            Assert.Equal("LoginPage", phone.Page);

            phone.Send("net on");
            Assert.Contains("button: přihlásit se", phone.Screen);
            Assert.DoesNotContain("Jste offline", phone.Screen);
        }

        [Fact]
        public void RegisteringSignsTheNewCourierInAtOnce()
        {
            var state = TestServer.Reset();
            using var phone = new PhoneSession();
            phone.Tap("Nemáte účet?");
            Assert.Equal("RegisterPage", phone.Page);

            phone.Type("entry \"Email\"", "nova@jalnorio.example");
            phone.Type("entry \"Heslo\"", "tajne1");
            phone.Tap("registrovat");

            Assert.Equal("DashboardPage", phone.Page);
            Assert.Contains(state.Couriers, c => (string)c["email"] == "nova@jalnorio.example");
        }

        [Fact]
        public void RegisteringRefusesAnEmptyFieldAndATakenEmail()
        {
            TestServer.Reset();
            using var phone = new PhoneSession();
            phone.Tap("Nemáte účet?");

            phone.Type("entry \"Email\"", "nova@jalnorio.example");
            phone.Tap("registrovat");
            Assert.Contains("toast: Zadejte Email a stejná hesla", phone.Screen);

            phone.Type("entry \"Email\"", "kuryr@jalnorio.example");
            phone.Type("entry \"Heslo\"", "tajne1");
            phone.Tap("registrovat");
            Assert.Contains("toast: E-mail je již registrován", phone.Screen);
            Assert.Equal("RegisterPage", phone.Page);
        }

        [Fact]
        public void LosingTheConnectionShowsTheOfflinePageUntilItIsBack()
        {
            using var phone = PhoneSession.SignedIn();

            phone.Send("net off");
            Assert.Equal("NoInternetPage", phone.Page);
            phone.Tap("Ověřit připojení a pokračovat");
            Assert.Equal("NoInternetPage", phone.Page);

            phone.Send("net on");
            Assert.Equal("DashboardPage", phone.Page);
        }
    }
}
