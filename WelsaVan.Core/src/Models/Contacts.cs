/*
 * Maps a titled list of contact entries, read from the payload key "items" into ContactList. Each
 * Contact carries four text fields that stay empty strings, not null, when their keys are absent.
 */
namespace WelsaVan.Core.Models;

using System.Collections.Generic;
using Newtonsoft.Json;


public class Contacts
    {
        [JsonProperty("title")]
        public string Title { get; set; } = string.Empty;

        [JsonProperty("items")]
        public List<Contact> ContactList { get; set; } = new List<Contact>();
    }

    public class Contact
    {
        [JsonProperty("scene")]
        public string Scene { get; set; } = string.Empty;

        [JsonProperty("label")]
        public string Label { get; set; } = string.Empty;

        [JsonProperty("secondaryLabel")]
        public string SecondaryLabel { get; set; } = string.Empty;

        [JsonProperty("value")]
        public string Value { get; set; } = string.Empty;
    }
