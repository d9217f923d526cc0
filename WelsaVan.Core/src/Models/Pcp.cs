/*
 * Maps a person's name, title, specialty, group, gender, address, phone, and lists of languages,
 * certifications and hospitals from camelCase JSON keys. Text fields start as empty strings and
 * lists as empty lists, so a record with keys missing still reads without null values.
 * EffectiveDate parses into a DateTimeOffset and stays at its default when absent.
 */
namespace WelsaVan.Core.Models;

using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public class Pcp
    {
        [JsonProperty("id")]
        public string Id { get; set; } = string.Empty;

        [JsonProperty("key")]
        public string Key { get; set; } = string.Empty;

        [JsonProperty("effectiveDate")]
        public DateTimeOffset EffectiveDate { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; } = string.Empty;

        [JsonProperty("middleInitial")]
        public string MiddleInitial { get; set; } = string.Empty;

        [JsonProperty("firstName")]
        public string FirstName { get; set; } = string.Empty;

        [JsonProperty("title")]
        public string Title { get; set; } = string.Empty;

        /// <summary>
        /// Starts as an empty list, so it can be iterated even when the payload omits the key.
        /// </summary>
        [JsonProperty("languages")]
        public List<string> Languages { get; set; } = new List<string>();

        [JsonProperty("certifications")]
        public List<string> Certifications { get; set; } = new List<string>();

        [JsonProperty("specialty")]
        public string Specialty { get; set; } = string.Empty;

        [JsonProperty("medicalGroupCode")]
        public string MedicalGroupCode { get; set; } = string.Empty;

        [JsonProperty("medicalGroup")]
        public string MedicalGroup { get; set; } = string.Empty;

        [JsonProperty("gender")]
        public string Gender { get; set; } = string.Empty;

        /// <summary>
        /// A separate single value; nothing in this class ties it to an entry in Languages.
        /// </summary>
        [JsonProperty("primaryLanguage")]
        public string PrimaryLanguage { get; set; } = string.Empty;

        [JsonProperty("address1")]
        public string Address1 { get; set; } = string.Empty;

        [JsonProperty("address2")]
        public string Address2 { get; set; } = string.Empty;

        [JsonProperty("city")]
        public string City { get; set; } = string.Empty;

        [JsonProperty("state")]
        public string State { get; set; } = string.Empty;

        /// <summary>
        /// A zip such as 02134 stays text, which keeps the leading zero that a number would drop.
        /// </summary>
        [JsonProperty("zip")]
        public string Zip { get; set; } = string.Empty;

        /// <summary>
        /// Kept as text, so whatever formatting the payload uses stays as it is.
        /// </summary>
        [JsonProperty("phone")]
        public string Phone { get; set; } = string.Empty;

        [JsonProperty("hospitals")]
        public List<string> Hospitals { get; set; } = new List<string>();
    }
