using System.IO;
using Xunit;

namespace Jalnorio.Tests
{
    /// <summary>The shopping tab and the actions on a taken order.</summary>
    public class ShoppingTests
    {
        static PhoneSession OnShoppingTab()
        {
            var phone = PhoneSession.SignedIn();
            phone.Tap("button: Nákupy");
            return phone;
        }

        /// <summary>The action labelled label on the row of the order at address.</summary>
        static string Act(PhoneSession phone, string address, string label)
        {
            return phone.Send($"tap {phone.Number(label, "Nákup: " + address)}");
        }


        [Fact]
        public void PendingListsTheTakenOrdersAndReloadsOnPull()
        {
            using var phone = OnShoppingTab();
            Assert.Contains("Nákup: Národní 20, Praha 1", phone.Screen);
            Assert.Contains("Nákup: Spálená 8, Praha 1", phone.Screen);
            Assert.DoesNotContain("Husitská", phone.Screen);

            TestServer.Order(101)["contractorid"] = 1;
            phone.Do("refresh", "pull to refresh");
            Assert.Contains("Nákup: Karlova 12, Praha 1", phone.Screen);
        }

        [Fact]
        public void ShoppingTotalsTheItemsAndBoughtMovesTheOrderToState6()
        {
            using var phone = OnShoppingTab();
            Act(phone, "Národní 20", "Nakupovat");
            Assert.Equal("ProcessPage", phone.Page);
            Assert.Matches("2 ks\\s+Máslo\\s+max. 29.9 Kč", phone.Screen);

            phone.Type("entry \"Cena za ks\"", "30.5");
            phone.Type("entry \"Počet kg\"", "1.1");
            phone.Type("entry \"Cena za kg\"", "80");
            Assert.Contains("Celkem: 61.00 Kč", phone.Screen);
            Assert.Contains("Celkem: 88.00 Kč", phone.Screen);
            Assert.Contains("Celková cena: 149.00 Kč", phone.Screen);

            phone.Tap("Nakoupeno");
            Assert.Equal("DashboardPage", phone.Page);
            Assert.Equal(6, (int)TestServer.Order(201)["state"]);
        }

        [Fact]
        public void DiscountCardsOpenTheirPicture()
        {
            using var phone = OnShoppingTab();
            Act(phone, "Národní 20", "Nakupovat");
            phone.Tap("Slevové karty");
            Assert.Equal("CardsPage", phone.Page);
            Assert.Matches("ALBERT[^=]+BILLA[^=]+LIDL", phone.Screen);

            phone.Tap("BILLA");
            Assert.Equal("ImagePage", phone.Page);
            Assert.Contains("Billa", phone.Screen);
            Assert.Contains("image: https://jalnorio.example/files/_coupons/2/billa.jpg", phone.Screen);
        }

        [Fact]
        public void ReceiptPhotosAreTakenDeletedAndSent()
        {
            using var phone = OnShoppingTab();
            Act(phone, "Národní 20", "Fotit");
            Assert.Equal("CameraPage", phone.Page);
            phone.Tap("Odeslat");
            Assert.Contains("toast: Fotografie účtenky je nutná", phone.Screen);

            phone.Tap("button: Fotit");
            Assert.Contains("device: allowed Camera", phone.Screen);
            phone.Tap("button: Fotit");
            Assert.Equal(2, phone.Screen.Split('\n').Count(l => l.StartsWith("image: ")));
            phone.Tap("image: ");
            phone.Send("pick Ano");
            Assert.Single(phone.Screen.Split('\n'), l => l.StartsWith("image: "));

            phone.Tap("Odeslat");
            Assert.Contains("alert: Úspěch", phone.Screen);
            phone.Send("pick ok");
            Assert.Equal("DashboardPage", phone.Page);
            Assert.Single(TestServer.State.Photos, p => p.OrderId == 201);
        }

        [Fact]
        public void AnSmsTemplateIsSentAndZavřítSendsNothing()
        {
            using var phone = OnShoppingTab();
            var server = new StringWriter();
            var console = Console.Out;
            Console.SetOut(server);
            try
            {
                Act(phone, "Národní 20", "SMS");
                Assert.Contains("action sheet: Vyberte tvar SMS | [Dobrý den, právě pro Vás nakupuji.]", phone.Screen);
                phone.Send("pick Zavřít");
                Assert.DoesNotContain("toast:", phone.Screen);

                Act(phone, "Národní 20", "SMS");
                phone.Send("pick Dobrý den, stojím před domem s Vaším nákupem.");
                Assert.Contains("toast: Zákazníkovi byla odeslána SMS", phone.Screen);
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Equal("sms: to Pavel Veselý (order 201): Dobrý den, stojím před domem s Vaším nákupem." + Environment.NewLine, server.ToString());
        }

        [Fact]
        public void NavigovatAsksThePhoneToNavigateToTheCustomer()
        {
            using var phone = OnShoppingTab();
            Act(phone, "Národní 20", "Navigovat");
            Assert.Contains("device: navigate (Driving) to Zákazník: 50.081, 14.418", phone.Screen);
        }

        [Fact]
        public void HandOverNeedsState6CompletesWithThePinAndPricesThenTheOrderIsCompleted()
        {
            using var phone = OnShoppingTab();
            Act(phone, "Národní 20", "předat nákup");
            Assert.Contains("toast: Nejprve potvrďte, že jste nakoupili zboží.", phone.Screen);

            Act(phone, "Národní 20", "Nakupovat");
            phone.Type("entry \"Cena za ks\"", "30.5");
            phone.Tap("Nakoupeno");
            Act(phone, "Národní 20", "předat nákup");
            Assert.Equal("GoodsReturnPage", phone.Page);
            Assert.Matches("Pavel Veselý[^=]+Národní 20, Praha 1[^=]+154.6 Kč", phone.Screen);

            phone.Tap("Dokončit nákup");
            Assert.Contains("toast: Vyplňte cenu nákupu a PIN", phone.Screen);
            phone.Type("entry \"Cena nákupu\"", "61");
            phone.Type("entry \"PIN\"", "0000");
            phone.Tap("Dokončit nákup");
            Assert.Contains("toast: Špatný PIN", phone.Screen);

            phone.Type("entry \"PIN\"", "7777");
            phone.Tap("Dokončit nákup");
            Assert.Contains("toast: Nákup dokončen", phone.Screen);
            Assert.Equal("DashboardPage", phone.Page);
            Assert.DoesNotContain("Národní 20", phone.Screen);
            var order = TestServer.Order(201);
            Assert.Equal(4, (int)order["state"]);
            Assert.Contains("\"ItemId\":2001,\"RealUnits\":2.0,\"RealUnitPrice\":30.5,\"RealTotal\":61.0", (string)order["productPrices"]);

            phone.Tap("Dokončené");
            phone.Do("refresh", "pull to refresh");
            Assert.Matches("12/14/2026 07:30:00\\s+60\\s+\\[\\d+\\] row\\s+11/20/2026 12:00:00\\s+85", phone.Screen);
        }

        [Fact]
        public void ACzechPhoneSendsTheHandOverPriceWithADecimalPoint()
        {
            TestServer.Reset();
            using var phone = new PhoneSession(null, ("LC_ALL", "cs_CZ.UTF-8"));
            phone.SignIn();
            phone.Tap("button: Nákupy");
            TestServer.Order(201)["state"] = 6;

            Act(phone, "Národní 20", "předat nákup");
            phone.Type("entry \"Cena nákupu\"", "149,5");
            phone.Type("entry \"PIN\"", "7777");
            phone.Tap("Dokončit nákup");

            Assert.Contains("toast: Nákup dokončen", phone.Screen);
            Assert.Equal(149.5, (double)TestServer.Order(201)["price"]);
        }
    }
}
