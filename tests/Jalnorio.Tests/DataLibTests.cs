using DataLib.Models;
using DataLib.Responses;
using DataLib.Services;
using Newtonsoft.Json;
using Xunit;

namespace Jalnorio.Tests
{
    public class DataLibTests
    {
        [Fact]
        public void TransactionResponseBindsDataByPathBesideErrorAndStatus()
        {
            var response = JsonConvert.DeserializeObject<TransactionResponse>(
                "{\"error\":false,\"status\":\"success\",\"data\":{\"transactions\":[{\"id\":1,\"value\":85,\"note\":\"a\",\"date\":\"2026-11-20 16:05:00\"},{\"id\":2,\"value\":-100,\"note\":\"b\",\"date\":\"2026-12-01 09:00:00\"}],\"total\":-15}}");

            Assert.False(response.Error);
            Assert.Equal("success", response.Status);
            Assert.Equal(new[] { 85.0, -100.0 }, response.Items.Select(t => t.Value));
            Assert.Equal(new DateTime(2026, 11, 20, 16, 5, 0), response.Items[0].Created);
            Assert.Equal(-15, response.Total);
        }

        [Fact]
        public void TransactionResponseOfAnErrorKeepsItsStatus()
        {
            var response = JsonConvert.DeserializeObject<TransactionResponse>("{\"error\":true,\"status\":\"Neplatný klíč\",\"data\":null}");

            Assert.True(response.Error);
            Assert.Equal("Neplatný klíč", response.Status);
            Assert.Null(response.Items);
        }

        [Theory]
        [InlineData("1", true)]
        [InlineData("0", false)]
        [InlineData("\"1\"", true)]
        [InlineData("\"0\"", false)]
        [InlineData("true", true)]
        [InlineData("false", false)]
        public void WeighedReadsEachForm(string json, bool expected)
        {
            var item = JsonConvert.DeserializeObject<Item>("{\"id\":1,\"weighed\":" + json + "}");

            Assert.Equal(expected, item.Weighed);
        }

        [Fact]
        public void AZeroDateReadsAsNullAndTheListStillBinds()
        {
            var lists = JsonConvert.DeserializeObject<SList[]>(
                "[{\"id\":1,\"created\":\"0000-00-00 00:00:00\",\"expires\":\"2026-12-15 20:00:00\",\"itemlist\":[]},{\"id\":2,\"created\":\"2026-12-14 08:10:00\",\"expires\":\"0000-00-00 00:00:00\",\"itemlist\":[]}]");

            Assert.Equal(2, lists.Length);
            Assert.Null(lists[0].Created);
            Assert.Equal(new DateTime(2026, 12, 15, 20, 0, 0), lists[0].Expires);
            Assert.Equal(new DateTime(2026, 12, 14, 8, 10, 0), lists[1].Created);
            Assert.Null(lists[1].Expires);
        }

        [Fact]
        public void SListTotalsSumItemsAndWeighWeighedItemsByCount()
        {
            var list = new SList
            {
                ItemList = new[]
                {
                    new Item { Count = 1.5, MaxPrice = 24.9, Weighed = true, Weight = 1 },
                    new Item { Count = 2, MaxPrice = 10, Weighed = false, Weight = 0.5 },
                    new Item { Count = 3, MaxPrice = 1, Weighed = true },
                }
            };

            Assert.Equal(37.35 + 20 + 3, list.TotalPrice, 6);
            Assert.Equal(3, list.TotalItems);
            Assert.Equal(6.5, list.TotalPieces, 6);
            Assert.Equal(1.5 + 0.5, list.TotalWeight, 6);
        }

        [Fact]
        public void GetLocationParsesLatLonOrGivesNull()
        {
            var location = new SList { Location = "50.08, 14.42" }.GetLocation();

            Assert.Equal(50.08, location.Latitude);
            Assert.Equal(14.42, location.Longitude);
            Assert.Null(new SList { Location = "50.08, east" }.GetLocation());
        }

        static async Task<ApiService> SignedIn()
        {
            TestServer.Reset();
            var api = new ApiService();
            Assert.True(await api.TryLogin("kuryr@jalnorio.example", "heslo123"));
            return api;
        }

        [Fact]
        public async Task GetRequestsListsTheOpenOrdersWithTheZeroDatedOne()
        {
            var api = await SignedIn();

            var lists = await api.GetRequests();

            Assert.Equal(new[] { 101, 102, 103, 104, 105, 106 }, lists.Select(l => l.Id));
            Assert.Null(lists.Single(l => l.Id == 103).Created);
            Assert.True(lists.Single(l => l.Id == 101).ItemList[1].Weighed);
        }

        [Fact]
        public async Task CompleteRequestWithPricesKeepsThemAndPaysTheFee()
        {
            var api = await SignedIn();
            var prices = new[] { new ItemPriceInfo(2003) { RealUnits = 1, RealUnitPrice = 149.9, RealTotal = 149.9 } };

            var wrongPin = await api.CompleteRequestAsync(202, 189.5, "0000", prices);
            var done = await api.CompleteRequestAsync(202, 189.5, "4321", prices);

            Assert.True(wrongPin.Error);
            Assert.Equal("Špatný PIN", wrongPin.Status);
            Assert.True(done.Success);
            var order = TestServer.Order(202);
            Assert.Equal(4, (int)order["state"]);
            Assert.Equal(189.5, (double)order["price"]);
            Assert.Equal(149.9, JsonConvert.DeserializeObject<ItemPriceInfo[]>((string)order["productPrices"])[0].RealUnitPrice);
            Assert.Equal(80, (await api.GetTransactionsAsync()).Items.Last().Value);
        }
    }
}
