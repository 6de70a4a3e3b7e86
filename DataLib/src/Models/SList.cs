using DataLib.Converters;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Linq;
using Jalnorio.Converters;
using Xamarin.Essentials;

namespace DataLib.Models
{
    /// <summary>
    /// One order as returned by the list endpoints. TotalPrice, TotalItems, TotalPieces and
    /// TotalWeight all require ItemList to be non-null.
    /// </summary>
    public class SList
    {
        [JsonIgnore]
        private Location _location;
        /// <summary>
        /// Id zakázky v databázi
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Zákaznické id(id zákazníka)
        /// </summary>
        [JsonProperty("ownerid")]
        public int OwnerId { get; set; }

        /// <summary>
        /// Jméno zákazníka
        /// </summary>
        [JsonProperty("customername")]
        public string CustomerName { get; set; }

        /// <summary>
        /// Položky zakázky
        /// </summary>
        [JsonProperty("itemlist")]
        public Item[] ItemList { get; set; }

        /// <summary>
        /// Poplatek jalnorio v Kč
        /// </summary>
        [JsonProperty("fee")]
        public double Fee { get; set; }

        /// <summary>
        /// Id zhotovitele(splněná zakázka)
        /// </summary>
        [JsonProperty("contractorid")]
        public int? ContractorId { get; set; }

        /// <summary>
        /// Id adresy
        /// </summary>
        [JsonProperty("addressId")]
        public int AddressId { get; set; }

        /// <summary>
        /// Address zakázky(text)
        /// </summary>
        [JsonProperty("address")]
        public string Address { get; set; }

        /// <summary>
        /// GPS adresa dorčení
        /// </summary>
        [JsonProperty("gps")]
        public string Location { get; set; }

        /// <summary>
        /// Datum zařazení zakázky do databáze
        /// </summary>
        [JsonProperty("created"), JsonConverter(typeof(JsonZeroDateConverter))]
        public DateTime? Created { get; set; }

        /// <summary>
        /// Datum exipirace zakázky(kdy už zakázka propada/nemá stejnou cenu a musí se vyřešit)
        /// </summary>
        [JsonProperty("expires"), JsonConverter(typeof(JsonZeroDateConverter))]
        public DateTime? Expires { get; set; }

        /// <summary>
        /// Vzdálenost od aktuální pozice
        /// </summary>
        [JsonIgnore]
        public double Distance { get; set; } = double.NaN;


        //=======================================

        /// <summary>
        /// Výpočet celkové ceny dle cen jednotlivých položek
        /// </summary>
        [JsonIgnore]
        public double TotalPrice
        {
            // Sums each item's MaxAllowedPrice, so this is the order's upper bound, e.g. 37.35 +
            // 20 = 57.35. An empty list gives 0.
            get
            {
                double totalPrice = 0;
                foreach (var item in ItemList)
                {
                    totalPrice += item.MaxAllowedPrice;
                }
                return totalPrice;
            }
        }

        /// <summary>
        /// Počet položek v zakázce
        /// </summary>
        [JsonIgnore]
        public int TotalItems => ItemList.Length;

        /// <summary>
        /// Celkový počet kusů v zakázce
        /// </summary>
        [JsonIgnore]
        public double TotalPieces => ItemList.Sum(e => e.Count);

        /// <summary>
        /// Výpočet celkové váhy zakázky
        /// </summary>
        [JsonIgnore]
        public double TotalWeight
        {
            get
            {
                double totalWeight = 0;

                // Weighed items add Weight × Count, e.g. 0.5 × 3 = 1.5, while other items add
                // Weight once. Items without a Weight add nothing.
                foreach (var item in ItemList)
                {
                    if (item.Weighed)
                    {
                        if (item.Weight != null) totalWeight += item.Weight.Value * item.Count;
                    }
                    else
                    {
                        if (item.Weight != null) totalWeight += item.Weight.Value;
                    }
                }
                return totalWeight;

            }
        }

        /// <summary>
        /// Parses "lat,lon" with the invariant culture, e.g. "50.08, 14.42" gives 50.08 and 14.42.
        /// Returns null if either part is not a number. Location must be non-null and contain a
        /// comma, or the split or index fails.
        /// </summary>
        public Location GetLocation()
        {
            if (_location != null) return _location;
            string[] loc = Location.Split(',');
            if (!double.TryParse(loc[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double latitude)) return null;
            if (!double.TryParse(loc[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out double longitude)) return null;
            return new Location(latitude, longitude);
        }

        public override string ToString() => "SList " + Address;
    }
}
