/*
 * Registers the bit-stream codecs for the game's model types and supplies the null-safe read and
 * write helpers those codecs share. Each helper writes a boolean presence flag first; array
 * helpers then write Int32 lengths and each element with its own flag, and each Read twin consumes
 * exactly those values in the same order, so a Write and its Read must always be paired. The
 * Unknown helpers also store the runtime type's full name, which lets SerializerItemModel and
 * DeserializerItemModel round-trip an ItemModel as its concrete subclass.
 */
using System;
using uGameDB;
using UnityEngine;

namespace WelteVia
{
	public class SerializerDB
	{
		//------------------------------------------------------------------------------
		//
		// InitSerializer()
		//
		//------------------------------------------------------------------------------
		public static void InitSerializer()
		{
		    // Each line binds a model type to its deserializer and serializer; the stream's object
		    // reads and writes look these codecs up by type, so this list must run before any
		    // model passes through WriteObject or Read<T>. PlayerModel alone is added with Add
		    // instead of AddAndMakeArray.
		    BitStreamCodec.AddAndMakeArray<BayModel>(BayModelSerializerDB.BitStreamDeserializer, BayModelSerializerDB.BitStreamSerializer);
		    BitStreamCodec.AddAndMakeArray<BoxItemModel>(BoxItemModelSerializerDB.BitStreamDeserializer, BoxItemModelSerializerDB.BitStreamSerializer);
		    BitStreamCodec.AddAndMakeArray<DecalPlacementModel>(DecalPlacementModelSerializerDB.BitStreamDeserializer, DecalPlacementModelSerializerDB.BitStreamSerializer);
		    BitStreamCodec.AddAndMakeArray<ItemAccountConsumable>(ItemAccountConsumableSerializerDB.BitStreamDeserializer, ItemAccountConsumableSerializerDB.BitStreamSerializer);
		    BitStreamCodec.AddAndMakeArray<ItemBoosterModel>(ItemBoosterModelSerializerDB.BitStreamDeserializer, ItemBoosterModelSerializerDB.BitStreamSerializer);
		    BitStreamCodec.AddAndMakeArray<ItemDecalModel>(ItemDecalModelSerializerDB.BitStreamDeserializer, ItemDecalModelSerializerDB.BitStreamSerializer);
		    BitStreamCodec.AddAndMakeArray<ItemEngineModel>(ItemEngineModelSerializerDB.BitStreamDeserializer, ItemEngineModelSerializerDB.BitStreamSerializer);
		    BitStreamCodec.AddAndMakeArray<ItemHullModel>(ItemHullModelSerializerDB.BitStreamDeserializer, ItemHullModelSerializerDB.BitStreamSerializer);
		    BitStreamCodec.AddAndMakeArray<ItemPaintModel>(ItemPaintModelSerializerDB.BitStreamDeserializer, ItemPaintModelSerializerDB.BitStreamSerializer);
		    BitStreamCodec.AddAndMakeArray<ItemReactorModel>(ItemReactorModelSerializerDB.BitStreamDeserializer, ItemReactorModelSerializerDB.BitStreamSerializer);
		    BitStreamCodec.AddAndMakeArray<ItemShieldModel>(ItemShieldModelSerializerDB.BitStreamDeserializer, ItemShieldModelSerializerDB.BitStreamSerializer);
		    BitStreamCodec.AddAndMakeArray<ItemWeaponModel>(ItemWeaponModelSerializerDB.BitStreamDeserializer, ItemWeaponModelSerializerDB.BitStreamSerializer);
		    BitStreamCodec.Add<PlayerModel>(PlayerModelSerializerDB.BitStreamDeserializer, PlayerModelSerializerDB.BitStreamSerializer);
		    BitStreamCodec.AddAndMakeArray<StackItemModel>(StackItemModelSerializerDB.BitStreamDeserializer, StackItemModelSerializerDB.BitStreamSerializer);
		    BitStreamCodec.AddAndMakeArray<TournamentPlayerStatsModel>(TournamentPlayerStatsModelSerializerDB.BitStreamDeserializer, TournamentPlayerStatsModelSerializerDB.BitStreamSerializer);
		    BitStreamCodec.AddAndMakeArray<TournamentModel>(TournamentModelSerializerDB.BitStreamDeserializer, TournamentModelSerializerDB.BitStreamSerializer);
    	}
		//------------------------------------------------------------------------------
		//
		// Save/Read WelteVia
		//
		//------------------------------------------------------------------------------
		public static byte[] SerializerItemModel(ItemModel item)
		{
			// The item goes through WriteUnknownSafe, so the bytes carry a presence flag and the
			// concrete type name ahead of the model's own record.
			BitStream stream = new BitStream(true);
			WriteUnknownSafe(stream, item);
			return stream._data;
		}
		
		public static ItemModel DeserializerItemModel(byte[] data)
		{
			BitStream stream = new BitStream(data, true);
			// Reads the layout SerializerItemModel produces; a null item written there comes back
			// as null, and a type name that does not resolve to an ItemModel throws.
			return ReadUnknownSafe<ItemModel>(stream);
		}
		
		
		//------------------------------------------------------------------------------
		//
		// Floats
		//
		//------------------------------------------------------------------------------
		public static void WriteFloatsSafe(BitStream stream, float[] instance)
		{
			if (instance != null)
			{
				stream.WriteBoolean(true);
				stream.WriteInt32(instance.GetLength(0));
				for (int i0 = 0; i0 < instance.GetLength(0); i0++)
				{
					// Each float is widened to a double on the wire; every float is exactly
					// representable as a double, so the cast back in ReadFloatsSafe restores the
					// same value.
					stream.WriteDouble(instance[i0]);
				}
			}
			else
			{
				stream.WriteBoolean(false);
			}
		}
		
		public static float[] ReadFloatsSafe(BitStream stream)
		{
			if (stream.ReadBoolean() == true)
			{
				// The array is sized from the stored count; a negative count makes this allocation
				// throw OverflowException, and a count of zero gives an empty array rather than
				// null.
				float[] result = new float[stream.ReadInt32()];
				for (int i0 = 0; i0 < result.GetLength(0); i0++)
				{
					result[i0] = (float)stream.ReadDouble();
				}
				return result;
			}
			return null;
		}

		//------------------------------------------------------------------------------
		//
		// Strings
		//
		//------------------------------------------------------------------------------
		public static void WriteStrings2Safe(BitStream stream, string[,] instance)
		{
			if (instance != null)
			{
				stream.WriteBoolean(true);
				// Rows are written before columns, then elements in row-major order: a 2x1 array
				// gives true, 2, 1, then the element at [0,0] and the one at [1,0], each with its
				// own flag.
				stream.WriteInt32(instance.GetLength(0));
				stream.WriteInt32(instance.GetLength(1));
				for (int i0 = 0; i0 < instance.GetLength(0); i0++)
				{
					for (int i1 = 0; i1 < instance.GetLength(1); i1++)
					{
						WriteStringSafe(stream, instance[i0, i1]);
					}
				}
			}
			else
			{
				stream.WriteBoolean(false);
			}
		}
		
		public static string[,] ReadStrings2Safe(BitStream stream)
		{
			if (stream.ReadBoolean() == true)
			{
				// C# evaluates the two dimension arguments left to right, so the first Int32 read
				// becomes the row count, matching the order WriteStrings2Safe wrote them.
				string[,] result = new string[stream.ReadInt32(), stream.ReadInt32()];
				for (int i0 = 0; i0 < result.GetLength(0); i0++)
				{
					for (int i1 = 0; i1 < result.GetLength(1); i1++)
					{
						result[i0, i1] = ReadStringSafe(stream);
					}
				}
				return result;
			}
			return null;
		}
		
		public static void WriteStringsSafe(BitStream stream, string[] instance)
		{
			if (instance != null)
			{
				stream.WriteBoolean(true);
				stream.WriteInt32(instance.Length);
				for (int i0 = 0; i0 < instance.Length; i0++)
				{
					// Elements go through WriteStringSafe, so a null entry survives: ["a", null]
					// is written as true, 2, true, "a", false.
					WriteStringSafe(stream, instance[i0]);
				}
			}
			else
			{
				stream.WriteBoolean(false);
			}
		}
		
		public static string[] ReadStringsSafe(BitStream stream)
		{
			if (stream.ReadBoolean() == true)
			{
				string[] result = new string[stream.ReadInt32()];
				for (int i0 = 0; i0 < result.Length; i0++)
				{
					result[i0] = ReadStringSafe(stream);
				}
				return result;
			}
			return null;
		}
		
		public static void WriteStringSafe(BitStream stream, string instance)
		{
			if (instance != null)
			{
				// Only a non-null string, empty included, writes true and then its text; null
				// writes just false, which ReadStringSafe turns back into null.
				stream.WriteBoolean(true);
				stream.WriteString(instance);
			}
			else
			{
				stream.WriteBoolean(false);
			}
		}
		
		public static string ReadStringSafe(BitStream stream)
		{
			if (stream.ReadBoolean() == true)
			{
				return stream.ReadString();
			}
			return null;
		}
		
		
		//------------------------------------------------------------------------------
		//
		// Objects
		//
		//------------------------------------------------------------------------------
		public static void WriteObjectsSafe(BitStream stream, object[] instance)
		{
			if (instance != null)
			{
				stream.WriteBoolean(true);
				stream.WriteInt32(instance.Length);
				for (int i0 = 0; i0 < instance.Length; i0++)
				{
					// Unlike WriteUnknownSafe, no type name is stored, so ReadObjectsSafe must be
					// called with the element type the writer used.
					WriteObjectSafe(stream, instance[i0]);
				}
			}
			else
			{
				stream.WriteBoolean(false);
			}
		}
		
		public static type[] ReadObjectsSafe<type>(BitStream stream)
		{
			if (stream.ReadBoolean() == true)
			{
				type[] result = new type[stream.ReadInt32()];
				for (int i0 = 0; i0 < result.Length; i0++)
				{
					result[i0] = ReadObjectSafe<type>(stream);
				}
				return result;
			}
			return null;
		}

		public static void WriteObjectSafe(BitStream stream, object instance)
		{
			if (instance != null)
			{
				stream.WriteBoolean(true);
				stream.WriteObject(instance);
			}
			else
			{
				stream.WriteBoolean(false);
			}
		}
		
		public static type ReadObjectSafe<type>(BitStream stream)
		{
			if (stream.ReadBoolean() == true)
			{
				return stream.Read<type>();
			}
			// A false flag yields default(type): null for reference types and the zero value for
			// value types.
			return default(type);
		}
		
		//------------------------------------------------------------------------------
		//
		// Unknown
		//
		//------------------------------------------------------------------------------
		public static void WriteUnknownSafe(BitStream stream, object instance)
		{
			if (instance != null)
			{
				stream.WriteBoolean(true);
				// The runtime type's FullName is written before the object, and the object is
				// encoded with the runtime type's handle rather than the declared one, so the
				// codec for the concrete type is used.
				stream.WriteString(instance.GetType().FullName);
				stream.WriteObject(instance.GetType().TypeHandle, instance);
			}
			else
			{
				stream.WriteBoolean(false);
			}
		}
		
		public static type ReadUnknownSafe<type>(BitStream stream)
		{
			if (stream.ReadBoolean() == true)
			{
				string typeName = stream.Read<string>();
				// Type.GetType with a name that is not assembly-qualified searches only the
				// calling assembly and mscorlib, so a type defined elsewhere does not resolve and
				// ends in the exception below.
				System.Type resolved = System.Type.GetType(typeName);
				// The resolved type must be assignable to the requested type, so a stream naming
				// an unrelated type is rejected before any object data is read.
				if (resolved == null || !typeof(type).IsAssignableFrom(resolved))
				{
					throw new UnityException("Unknown type " + typeName);
				}
                return (type) stream.ReadObject(resolved.TypeHandle);
			}
			return default(type);
		}
		
		public static void WriteUnknownsSafe(BitStream stream, object[] instance)
		{
			if (instance != null)
			{
				stream.WriteBoolean(true);
				stream.WriteInt32(instance.Length);
				for (int i0 = 0; i0 < instance.Length; i0++)
				{
					// Each element carries its own flag and type name, so one array can mix
					// subclasses of the element type and hold nulls.
					WriteUnknownSafe(stream, instance[i0]);
				}
			}
			else
			{
				stream.WriteBoolean(false);
			}
		}
		
		public static type[] ReadUnknownsSafe<type>(BitStream stream)
		{
			if (stream.ReadBoolean() == true)
			{
				type[] result = new type[stream.ReadInt32()];
				for (int i0 = 0; i0 < result.Length; i0++)
				{
					result[i0] = ReadUnknownSafe<type>(stream);
				}
				return result;
			}
			return null;
		}
		
		public static void WriteUnknowns2Safe(BitStream stream, object[,] instance)
		{
			if (instance != null)
			{
				stream.WriteBoolean(true);
				stream.WriteInt32(instance.GetLength(0));
				stream.WriteInt32(instance.GetLength(1));
				for (int i0 = 0; i0 < instance.GetLength(0); i0++)
				{
					for (int i1 = 0; i1 < instance.GetLength(1); i1++)
					{
						WriteUnknownSafe(stream, instance[i0, i1]);
					}
				}
			}
			else
			{
				stream.WriteBoolean(false);
			}
		}
		
		public static type[,] ReadUnknowns2Safe<type>(BitStream stream)
		{
			if (stream.ReadBoolean() == true)
			{
				// Same dimension order as ReadStrings2Safe: rows first, then columns.
				type[,] result = new type[stream.ReadInt32(), stream.ReadInt32()];
				for (int i0 = 0; i0 < result.GetLength(0); i0++)
				{
					for (int i1 = 0; i1 < result.GetLength(1); i1++)
					{
						result[i0, i1] = ReadUnknownSafe<type>(stream);
					}
				}
				return result;
			}
			return null;
		}
	}
}
