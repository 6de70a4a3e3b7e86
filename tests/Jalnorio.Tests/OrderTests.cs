using Xunit;

namespace Jalnorio.Tests
{
    /// <summary>The map of open orders, an order's detail and accepting it.</summary>
    public class OrderTests
    {
        [Fact]
        public void TheMapListsOpenOrdersWithinTheDistanceNearestFirst()
        {
            using var phone = PhoneSession.SignedIn();
            Assert.Contains("device: allowed LocationWhenInUse", phone.Screen);
            Assert.Matches("0.42 km\\s+Cena 103.15 Kč\\s+Odměna 50 Kč\\s+Hmotnost nákupu 3.50 kg\\s+\\[\\d+\\] row\\s+1.48 km\\s+Cena 229.50 Kč[^=]+1.93 km", phone.Screen);
            Assert.Contains("pin: Vinohradská 40, Praha 2", phone.Screen);
            Assert.DoesNotContain("Kolbenova", phone.Screen);

            phone.Do("set", "slider:", "10000");
            Assert.Contains("Vzdálenost hledání: 10000 m", phone.Screen);
            Assert.Matches("1.93 km[^=]+3.56 km[^=]+8.30 km", phone.Screen);
            Assert.DoesNotContain("Brandýs", phone.Screen);

            phone.Send("map 50.2 14.6");
            Assert.Contains("pin: Hlavní 1, Brandýs nad Labem", phone.Screen);
            Assert.Matches("\\] row\\s+0.00 km\\s+Cena 150.00 Kč", phone.Screen);
            Assert.DoesNotContain("Karlova", phone.Screen);
        }

        [Fact]
        public void ACzechPhoneSendsTheMapCentreWithADecimalPoint()
        {
            TestServer.Reset();
            using var phone = new PhoneSession(null, ("LC_ALL", "cs_CZ.UTF-8"));
            phone.SignIn();

            Assert.Matches("0,42 km\\s+Cena 103,15 Kč", phone.Screen);
        }

        [Fact]
        public void ARowOrAPinOpensTheOrdersDetail()
        {
            using var phone = PhoneSession.SignedIn();

            phone.Tap("0.42 km");
            Assert.Equal("DetailPage", phone.Page);
            Assert.Matches("Odměna: 50 Kč\\s+Celkem produktů: 2\\s+Odhadovaná hmotnost: 3.5 kg", phone.Screen);
            Assert.Matches("1.5 kg\\s+Jablka\\s+max. 37.35 Kč\\s+pozn.: Raději červená", phone.Screen);
            Assert.Matches("Celková cena:\\s+103.15 Kč", phone.Screen);

            phone.Send("back");
            phone.Tap("pin: Dlouhá 5, Praha 1");
            Assert.Equal("DetailPage", phone.Page);
            Assert.Matches("3 ks\\s+Chléb\\s+max. 135 Kč", phone.Screen);
        }

        [Fact]
        public void SwipingAcceptsTheOrderAndTheDashboardShowsItPending()
        {
            using var phone = PhoneSession.SignedIn();
            phone.Tap("0.42 km");

            phone.Do("swipe", "Přetáhněte a nákup přijmete");
            Assert.Contains("alert: Přijmout nákup?", phone.Screen);
            phone.Send("pick Ano");
            Assert.Contains("alert: Nákup č. 101 | Přijali jste nákup", phone.Screen);
            phone.Send("pick ok");

            Assert.Equal("DashboardPage", phone.Page);
            Assert.Contains("Nákup: Karlova 12, Praha 1", phone.Screen);
            Assert.Equal(1, (int)TestServer.Order(101)["contractorid"]);
        }

        [Fact]
        public void SwipingAnOrderAnotherCourierTookSaysItFailed()
        {
            using var phone = PhoneSession.SignedIn();
            phone.Tap("0.42 km");
            TestServer.Order(101)["contractorid"] = 2;

            phone.Do("swipe", "Přetáhněte a nákup přijmete");
            phone.Send("pick Ano");

            Assert.Contains("Nákup se nepodařilo přijmout", phone.Screen);
        }
    }
}
