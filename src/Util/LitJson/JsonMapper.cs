/*
 * Turns saved states into JSON and back through Json.NET with one shared settings object. Objects
 * are created without running constructors, and the resolver picks saved members across the whole
 * class chain. A Constructible rebuilds the rest after reading, and BigIntegers travel as strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Oxford.GameMath;

namespace Oxford.Util.LitJson
{
	/// <summary>
	/// Writes and reads saved states: public members that can be written and members marked
	/// [SerializeField], objects made without their constructors, and the type written where the
	/// declared type is not the saved one.
	/// </summary>
	public static class JsonMapper
	{
		/// <summary>
		/// Auto writes $type only where the runtime type differs from the declared one, e.g. a
		/// Dungeon held in a Level field.
		/// </summary>
		private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
		{
			TypeNameHandling = TypeNameHandling.Auto,
			ContractResolver = new SavedMemberResolver(),
			Converters = { new BigIntegerConverter() }
		};

		public static string ToJson(object obj)
		{
			// Using the object's own type as the declared type keeps $type off the root.
			return JsonConvert.SerializeObject(obj, obj.GetType(), settings);
		}

		public static T ToObject<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json, settings);
		}

		private class SavedMemberResolver : DefaultContractResolver
		{
			protected override JsonObjectContract CreateObjectContract(Type objectType)
			{
				var contract = base.CreateObjectContract(objectType);
				// No constructor or field initializer runs, so members missing from the JSON stay
				// zero or null.
				contract.DefaultCreator = () => RuntimeHelpers.GetUninitializedObject(objectType);
				contract.DefaultCreatorNonPublic = false;
				if(typeof(Constructible).IsAssignableFrom(objectType))
				{
					contract.OnDeserializedCallbacks.Add((obj, context) => ((Constructible)obj).Construct());
				}
				return contract;
			}

			/// <summary>
			/// Walks the declaring types, so private members of base classes are found too.
			/// </summary>
			protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
			{
				var properties = new List<JsonProperty>();
				const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
				for(var declaring = type; declaring != null && declaring != typeof(object); declaring = declaring.BaseType)
				{
					foreach(var member in declaring.GetMembers(flags).Where(IsSaved))
					{
						// Derived types are walked first, so a name they already claimed hides the
						// base member of that name.
						if(properties.Any(p => p.UnderlyingName == member.Name))
						{
							continue;
						}
						var property = CreateProperty(member, memberSerialization);
						property.Readable = true;
						property.Writable = true;
						properties.Add(property);
					}
				}
				return properties;
			}

			private static bool IsSaved(MemberInfo member)
			{
				bool marked = member.IsDefined(typeof(SerializeField), false);
				var field = member as FieldInfo;
				if(field != null)
				{
					// Readonly fields are never saved; auto-property backing fields are private
					// and unmarked, so only the property itself is saved.
					return !field.IsInitOnly && (field.IsPublic || marked);
				}
				var property = member as PropertyInfo;
				// Both accessors may have any access, but the getter must be public unless marked:
				// { get; private set; } is saved, while a get-only property or an indexer is not.
				return property != null && property.GetIndexParameters().Length == 0
					&& property.GetGetMethod(true) != null && property.GetSetMethod(true) != null
					&& (property.GetGetMethod() != null || marked);
			}
		}

		private class BigIntegerConverter : JsonConverter<BigInteger>
		{
			public override void WriteJson(JsonWriter writer, BigInteger value, JsonSerializer serializer)
			{
				writer.WriteValue(value.ToString());
			}

			public override BigInteger ReadJson(JsonReader reader, Type objectType, BigInteger existingValue, bool hasExistingValue, JsonSerializer serializer)
			{
				// Expects the string token that WriteJson writes, parsed as a
				// System.Numerics.BigInteger.
				return new BigInteger(System.Numerics.BigInteger.Parse((string)reader.Value));
			}
		}
	}
}
