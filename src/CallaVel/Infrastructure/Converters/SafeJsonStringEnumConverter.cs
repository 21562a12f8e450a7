using System.Text.Json;
using System.Text.Json.Serialization;

namespace CallaVel.Infrastructure.Converters
{
	/// <summary>
	/// Represents a <see cref="JsonConverter{T}" /> safety work with Enum to convert them from strings.
	/// </summary>
	/// <typeparam name="T">Enum type.</typeparam>
	public class SafeJsonStringEnumConverter<T> : JsonConverter<T>
		where T : Enum
	{
		/// <inheritdoc/>
		public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
		{
			// Any string that is not a member name, or a null token, yields default(T), the enum's
			// zero value, instead of throwing.
			var value = reader.GetString();
			if (Enum.TryParse(typeof(T), value, true, out var result))
			{
				return (T)result!;
			}

			return default!;
		}

		/// <inheritdoc/>
		public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
		{
			// Reading only; serializing an enum with this converter throws.
			throw new NotSupportedException();
		}
	}
}
