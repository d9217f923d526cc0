/*
 * Newtonsoft.Json converter for bool and string values. Writing emits "Y" for true and "N" for
 * false or null. Reading returns true only for text that trims and lowercases to "y".
 */
using Newtonsoft.Json;

namespace WelsaVan.Core.Services;

/// <summary>
/// Helps with converting string Y/N to a bool
/// Converts bools to Y/N strings
/// </summary>
public class BoolJsonConverter : JsonConverter
{
	private readonly Type[] types = { typeof(bool), typeof(string) };

	public BoolJsonConverter()
	{
	}

	public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
	{
		if (value == null)
		{
			value = false;
		}

		writer.WriteValue((bool)value ? "Y" : "N");
	}

	public override bool CanWrite => true;

	public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
	{
		try
		{
			// A null token falls through to false. So does a non-string token, where the cast
			// throws and the message is written to the console. Any other text also gives false: "
			// Y " reads as true, "yes" as false.
			if (reader.Value != null && ((string)reader.Value).ToLower().Trim() == "y")
			{
				return true;
			}
		}
		catch (Exception x)
		{
			Console.WriteLine(x.Message);
		}

		return false;
	}

	public override bool CanConvert(Type objectType)
	{
		if (types.Contains(objectType))
		{
			return true;
		}

		return false;
	}
}
