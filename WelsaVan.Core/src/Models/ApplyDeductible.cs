/*
 * Holds three flags, one per care setting, each read from JSON through BoolJsonConverter instead
 * of Json.NET's own bool handling.
 */
namespace WelsaVan.Core.Models;

using Newtonsoft.Json;
   
public class ApplyDeductible
    {
        [JsonProperty("emergencyRoom")]

        [Newtonsoft.Json.JsonConverter(typeof(WelsaVan.Core.Services.BoolJsonConverter))]

        public bool EmergencyRoom { get; set; }

        [JsonProperty("officeVisit")]

        [Newtonsoft.Json.JsonConverter(typeof(WelsaVan.Core.Services.BoolJsonConverter))]

        public bool OfficeVisit { get; set; }

        [JsonProperty("urgentCare")]

        [Newtonsoft.Json.JsonConverter(typeof(WelsaVan.Core.Services.BoolJsonConverter))]

        public bool UrgentCare { get; set; }
    }
