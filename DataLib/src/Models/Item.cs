using DataLib.Converters;
using Newtonsoft.Json;
using System;

namespace DataLib.Models
{
    /// <summary>
    /// Representuje produkt/položku v seznamu potravin
    /// </summary>
    public class Item
    {
        /// <summary>
        /// Id v databázi
        /// </summary>
        [JsonProperty("id")]
        public int Id { get; set; }

        /// <summary>
        /// Doručené množství, v kg nebo kusech
        /// </summary>
        [JsonProperty("count")]
        public double Count { get; set; }

        /// <summary>
        /// Maximální cena jednoho kusu/kila
        /// </summary>
        [JsonProperty("maxPrice")]
        public double MaxPrice { get; set; }

        /// <summary>
        /// Název produktu
        /// </summary>
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// True pokud je produkt na váhu
        /// </summary>
        [JsonProperty("weighed"), JsonConverter(typeof(BooleanJsonConverter))]
        public bool Weighed { get; set; }

        /// <summary>
        /// Pokud je weighed true, pak je to hodnota s útratou
        /// </summary>
        [JsonProperty("weight")]
        public double? Weight { get; set; }

        /// <summary>
        /// Poznámka zákazníka k danému produktu
        /// </summary>
        [JsonProperty("note")]
        public string Note { get; set; }

        /// <summary>
        /// Značí zda je viditelná poznámka
        /// </summary>
        [JsonIgnore]
        public bool IsNoteVisible => !string.IsNullOrEmpty(Note);

        /// <summary>
        /// Vypočítá maximální daný produkt mohl stát přibližně
        /// </summary>
        [JsonIgnore]
        public double MaxAllowedPrice => Math.Round(this.MaxPrice * this.Count, 2);

        /// <summary>
        /// Naformátovaná String reprezentace
        /// </summary>
        [JsonIgnore]
        public string Unit => Count.ToString() + (Weighed ? " kg" : " ks");

        /// <summary>
        /// These labels follow Weighed: kilograms for weighed products and pieces otherwise,
        /// matching the kg/ks suffix of Unit.
        /// </summary>
        [JsonIgnore]
        public string UnitWord => Weighed ? "Počet kg" : "Počet kusů";

        /// <summary>
        /// This labels the unit price that MaxPrice caps. MaxAllowedPrice is MaxPrice × Count
        /// rounded to 2 places, e.g. 24.9 × 1.5 = 37.35.
        /// </summary>
        [JsonIgnore]
        public string UnitPriceWord => Weighed ? "Cena za kg" : "Cena za ks";
    }
}
