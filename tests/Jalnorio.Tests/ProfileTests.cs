using DataLib.Models;
using Jalnorio.Controls;
using Xamarin.Forms;
using Xunit;

namespace Jalnorio.Tests
{
    /// <summary>The profile, the earnings and the support message.</summary>
    public class ProfileTests
    {
        static PhoneSession OnProfileTab(string email = "kuryr@jalnorio.example", string password = "heslo123")
        {
            var phone = PhoneSession.SignedIn(email, password);
            phone.Tap("button: Profil");
            return phone;
        }

        [Fact]
        public void TheProfileShowsTheCourierRefreshesAndOpensTheWeb()
        {
            using var phone = OnProfileTab();
            Assert.Matches("Jméno\\s+Jan Novák[^=]+E-mail\\s+kuryr@jalnorio.example[^=]+Bank. účet\\s+123456789/0100[^=]+ID účtu\\s+1", phone.Screen);

            TestServer.State.Couriers[0]["fullname"] = null;
            phone.Do("refresh", "pull to refresh");
            Assert.Contains("toast: ", phone.Screen);
            Assert.DoesNotContain("the app threw", phone.Screen);

            TestServer.State.Couriers[0]["fullname"] = "Jan Nový";
            phone.Do("refresh", "pull to refresh");
            Assert.Matches("Jméno\\s+Jan Nový", phone.Screen);

            phone.Tap("Přejít na web");
            Assert.Contains("device: open https://courier-shop.example/", phone.Screen);
        }

        [Fact]
        public void LoggingOutClearsTheKeySoTheNextStartOpensLogin()
        {
            string folder;
            using (var phone = OnProfileTab())
            {
                folder = phone.DataFolder;
                phone.Tap("odhlásit se");
                Assert.Equal("LoginPage", phone.Page);
            }

            using var again = new PhoneSession(folder);
            Assert.Equal("LoginPage", again.Page);
        }

        [Fact]
        public void EarningsListTheTransactionsWithTheBalance()
        {
            using var phone = OnProfileTab();
            phone.Tap("Výdělky");
            Assert.Matches("85 Kč\\s+Odměna za nákup 301\\s+20. 11. 2026 16:05[^=]+-100 Kč\\s+Výplata na účet", phone.Screen);
            Assert.Contains("Zůstatek 45 Kč", phone.Screen);
            Assert.DoesNotContain("Zatím nemáte žádné výdělky", phone.Screen);
        }

        [Fact]
        public void EarningsGetThePositiveTemplateAndPayoutsTheNegative()
        {
            var selector = new TransactionDataTemplateSelector { PositiveTrans = new DataTemplate(), NegativeTrans = new DataTemplate() };

            Assert.Same(selector.PositiveTrans, selector.SelectTemplate(new Transaction { Value = 0 }, null));
            Assert.Same(selector.NegativeTrans, selector.SelectTemplate(new Transaction { Value = -100 }, null));
        }

        [Fact]
        public void ACourierWithoutEarningsIsToldSo()
        {
            using var phone = OnProfileTab("petra@jalnorio.example", "heslo456");
            phone.Tap("Výdělky");
            Assert.Contains("Zatím nemáte žádné výdělky", phone.Screen);
        }

        [Fact]
        public void SupportRefusesAnEmptyMessageAndSendsOneWithAPicture()
        {
            using var phone = OnProfileTab();
            phone.Tap("Podpora");
            phone.Tap("Odeslat");
            Assert.Contains("toast: Vyplňte text zprávy", phone.Screen);

            phone.Tap("Připojit přílohu");
            Assert.Contains("action sheet: Zvolte typ přílohy | [Vybrat z galerie] [Vyfotit] [Zavřít]", phone.Screen);
            phone.Send("pick Vybrat z galerie");
            Assert.Contains("image: (picture)", phone.Screen);
            phone.Type("editor \"Napište zprávu\"", "Nejde mi mapa");
            phone.Tap("Odeslat");

            Assert.Contains("toast: Zpráva odeslána", phone.Screen);
            Assert.Contains("editor \"Napište zprávu\": \n", phone.Screen);
            Assert.DoesNotContain("image: (picture)", phone.Screen);
            var message = Assert.Single(TestServer.State.SupportMessages);
            Assert.Equal("Nejde mi mapa", message.Text);
            Assert.Single(message.Files);
        }
    }
}
