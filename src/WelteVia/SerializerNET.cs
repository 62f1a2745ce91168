/*
 * Registers a codec for each model type with uLink's BitStreamCodec and provides helpers that
 * write strings, arrays and objects of any runtime type to a BitStream. Every value that may be
 * null is preceded by a Boolean presence flag. Arrays add Int32 lengths, and object values add the
 * runtime type's full name so the reader can find the concrete type and hand it to that type's
 * codec. InitSerializer must run before WriteObject or ReadObject is used on any listed type. Each
 * Read helper must be called in the same order as its matching Write helper.
 */
using System;

using uLink;
using UnityEngine;
using Object = System.Object;
using BitStream = uLink.BitStream;

namespace WelteVia
{
  public class SerializerNET
  {
    /// <summary>
    /// PlayerModel and PlayerListEntry are registered with Add. The other types use
    /// AddAndMakeArray.
    /// </summary>
    public static void InitSerializer()
    {
      BitStreamCodec.AddAndMakeArray<BayModel>(BayModelSerializerNET.BitStreamDeserializer,
                                                BayModelSerializerNET.BitStreamSerializer);
      BitStreamCodec.AddAndMakeArray<BoxItemModel>(BoxItemModelSerializerNET.BitStreamDeserializer,
                                                    BoxItemModelSerializerNET.BitStreamSerializer);
      BitStreamCodec.AddAndMakeArray<DecalPlacementModel>(DecalPlacementModelSerializerNET.BitStreamDeserializer,
                                                          DecalPlacementModelSerializerNET.BitStreamSerializer);
      BitStreamCodec.AddAndMakeArray<ItemAccountConsumable>(ItemAccountConsumableSerializerNET.BitStreamDeserializer,
                                                            ItemAccountConsumableSerializerNET.BitStreamSerializer);
      BitStreamCodec.AddAndMakeArray<ItemBoosterModel>(ItemBoosterModelSerializerNET.BitStreamDeserializer,
                                                        ItemBoosterModelSerializerNET.BitStreamSerializer);
      BitStreamCodec.AddAndMakeArray<ItemDecalModel>(ItemDecalModelSerializerNET.BitStreamDeserializer,
                                                      ItemDecalModelSerializerNET.BitStreamSerializer);
      BitStreamCodec.AddAndMakeArray<ItemEngineModel>(ItemEngineModelSerializerNET.BitStreamDeserializer,
                                                      ItemEngineModelSerializerNET.BitStreamSerializer);
      BitStreamCodec.AddAndMakeArray<ItemHullModel>(ItemHullModelSerializerNET.BitStreamDeserializer,
                                                    ItemHullModelSerializerNET.BitStreamSerializer);
      BitStreamCodec.AddAndMakeArray<ItemPaintModel>(ItemPaintModelSerializerNET.BitStreamDeserializer,
                                                      ItemPaintModelSerializerNET.BitStreamSerializer);
      BitStreamCodec.AddAndMakeArray<ItemReactorModel>(ItemReactorModelSerializerNET.BitStreamDeserializer,
                                                        ItemReactorModelSerializerNET.BitStreamSerializer);
      BitStreamCodec.AddAndMakeArray<ItemShieldModel>(ItemShieldModelSerializerNET.BitStreamDeserializer,
                                                      ItemShieldModelSerializerNET.BitStreamSerializer);
      BitStreamCodec.AddAndMakeArray<ItemWeaponModel>(ItemWeaponModelSerializerNET.BitStreamDeserializer,
                                                      ItemWeaponModelSerializerNET.BitStreamSerializer);
      BitStreamCodec.Add<PlayerModel>(PlayerModelSerializerNET.BitStreamDeserializer,
                                       PlayerModelSerializerNET.BitStreamSerializer);
      BitStreamCodec.AddAndMakeArray<StackItemModel>(StackItemModelSerializerNET.BitStreamDeserializer,
                                                      StackItemModelSerializerNET.BitStreamSerializer);
      BitStreamCodec.AddAndMakeArray<TournamentPlayerStatsModel>(TournamentPlayerStatsModelSerializerNET.BitStreamDeserializer,
                                                                  TournamentPlayerStatsModelSerializerNET.BitStreamSerializer);
      BitStreamCodec.AddAndMakeArray<TournamentModel>(TournamentModelSerializerNET.BitStreamDeserializer,
                                                      TournamentModelSerializerNET.BitStreamSerializer);
      BitStreamCodec.Add<PlayerListEntry>(PlayerListEntrySerializerNET.BitStreamDeserializer,
                                           PlayerListEntrySerializerNET.BitStreamSerializer);
    }

    /// <summary>
    /// The item goes through WriteUnknownSafe, so the byte array holds a presence flag, the
    /// concrete type's full name and that type's codec output. A null item produces only the false
    /// flag.
    /// </summary>
    public static byte[] SerializerItemModel(ItemModel item) 
    {
      var stream = new BitStream(true);
      WriteUnknownSafe(stream, item);
      return stream._data;
    }

    /// <summary>
    /// The stored type name must resolve to a type assignable to ItemModel, or ResolveUnknownType
    /// throws. A false flag gives null.
    /// </summary>
    public static ItemModel DeserializerItemModel(byte[] data)
    {
      var stream = new BitStream(data, true);
      return ReadUnknownSafe<ItemModel>(stream);
    }

    public static void WriteVector3Safe(BitStream stream, Vector3 instance)
    {
      // Each float is widened to double. ReadVector3Safe narrows it back, and float to double to
      // float returns the same value.
      stream.WriteDouble(instance.x);
      stream.WriteDouble(instance.y);
      stream.WriteDouble(instance.z);
    }

    public static Vector3 ReadVector3Safe(BitStream stream)
    {
      // C# evaluates arguments left to right, so the three reads fill x, y and z in the order they
      // were written.
      return new Vector3((float)stream.ReadDouble(), (float)stream.ReadDouble(), (float) stream.ReadDouble());
    }

    public static void WriteFloatsSafe(BitStream stream, float[] instance)
    {
      if (instance != null)
      {
        stream.WriteBoolean(true);

        // For a one-dimensional array GetLength(0) equals Length. Each element is then written as
        // a double.
        stream.WriteInt32(instance.GetLength(0));

        for (int i0 = 0; i0 < instance.GetLength(0); i0++)
          stream.WriteDouble(instance[i0]);
      }
      else
      {
        stream.WriteBoolean(false);
      }
    }

    public static float[] ReadFloatsSafe(BitStream stream)
    {
      if (stream.ReadBoolean())
      {
        // The length comes from the stream. A negative count makes the array allocation throw an
        // OverflowException.
        float[] floats = new float[stream.ReadInt32()];

        for (int index = 0; index < floats.Length; index++)
          floats[index] = (float)stream.ReadDouble();

        return floats;
      }

      return null;
    }

    public static void WriteStrings2Safe(BitStream stream, string[,] instance)
    {
      if (instance != null)
      {
        stream.WriteBoolean(true);

        // Rows are written before columns, and elements follow in row-major order. For a 2 by 3
        // array that is 2, 3, then [0,0], [0,1], [0,2], [1,0], and so on.
        stream.WriteInt32(instance.GetLength(0));
        stream.WriteInt32(instance.GetLength(1));

        for (int i0 = 0; i0 < instance.GetLength(0); i0++)
          for (int i1 = 0; i1 < instance.GetLength(1); i1++)
            SerializerNET.WriteStringSafe(stream, instance[i0, i1]);
      }
      else
      {
        stream.WriteBoolean(false);
      }
    }

    public static string[,] ReadStrings2Safe(BitStream stream)
    {
      if (stream.ReadBoolean())
      {
        // The arguments are read left to right, so the first Int32 becomes the row count and the
        // second the column count, matching the writer.
        string[,] strings = new string[stream.ReadInt32(), stream.ReadInt32()];

        for (int i0 = 0; i0 < strings.GetLength(0); i0++)
          for (int i1 = 0; i1 < strings.GetLength(1); i1++)
            strings[i0, i1] = SerializerNET.ReadStringSafe(stream);

        return strings;
      }

      return null;
    }

    public static void WriteStringsSafe(BitStream stream, string[] instance)
    {
      if (instance != null)
      {
        stream.WriteBoolean(true);

        stream.WriteInt32(instance.Length);

        for (int index = 0; index < instance.Length; index++)
          SerializerNET.WriteStringSafe(stream, instance[index]);
      }
      else
      {
        stream.WriteBoolean(false);
      }
    }

    public static string[] ReadStringsSafe(BitStream stream)
    {
      if (stream.ReadBoolean())
      {
        string[] strings = new string[stream.ReadInt32()];

        for (int index = 0; index < strings.Length; index++)
          strings[index] = SerializerNET.ReadStringSafe(stream);

        return strings;
      }

      return null;
    }

    /// <summary>
    /// The flag keeps null and the empty string apart. Null writes only false, while the empty
    /// string writes true followed by an empty string.
    /// </summary>
    public static void WriteStringSafe(BitStream stream, string instance)
    {
      if (instance != null)
      {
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
      if (stream.ReadBoolean())
        return stream.ReadString();

      return null;
    }

    /// <summary>
    /// The layout is the same as WriteUnknownsSafe's, so either reader can read it back.
    /// </summary>
    public static void WriteObjectsSafe(BitStream stream, System.Object[] instance)
    {
      if (instance != null)
      {
        stream.WriteBoolean(true);

        stream.WriteInt32(instance.Length);

        for (int index = 0; index < instance.Length; index++)
          SerializerNET.WriteUnknownSafe(stream, instance[index]);
      }
      else
      {
        stream.WriteBoolean(false);
      }
    }

    /// <summary>
    /// The layout is the same as ReadUnknownsSafe's. PlayerModel reads bays written by
    /// WriteUnknownsSafe through this method.
    /// </summary>
    public static type[] ReadObjectsSafe<type>(BitStream stream)
    {
      if (stream.ReadBoolean())
      {
        type[] objArray = new type[stream.ReadInt32()];

        for (int index = 0; index < objArray.Length; index++)
          objArray[index] = SerializerNET.ReadUnknownSafe<type>(stream);

        return objArray;
      }

      return default(type[]);
    }

    public static void WriteUnknownSafe(BitStream stream, System.Object instance)
    {
      if (instance != null)
      {
        stream.WriteBoolean(true);

        // The reader resolves this name with Type.GetType. Without an assembly name, that only
        // finds types in the calling assembly or mscorlib, so a type from any other assembly makes
        // the read throw.
        stream.WriteString(instance.GetType().FullName);
        // WriteObject uses the codec registered for the instance's runtime type, so that type must
        // be registered in InitSerializer.
        stream.WriteObject(instance);
      }
      else
      {
        stream.WriteBoolean(false);
      }
    }

    public static type ReadUnknownSafe<type>(BitStream stream)
    {
      if (stream.ReadBoolean())
        return (type)stream.ReadObject(ResolveUnknownType<type>(stream.Read<string>()).TypeHandle);

      return default(type);
    }

    /// <summary>
    /// Throws UnityException when the name is null, cannot be resolved, or names a type that cannot
    /// be assigned to the requested type. Reading as object accepts any type that resolves.
    /// </summary>
    private static Type ResolveUnknownType<type>(string typeName)
    {
      // Passing false means an unknown name gives null here instead of an exception from GetType,
      // and the check below turns that into a UnityException.
      Type resolved = typeName != null ? Type.GetType(typeName, false) : null;
      if (resolved == null || !typeof(type).IsAssignableFrom(resolved))
        throw new UnityException("Unexpected type " + typeName);
      return resolved;
    }

    public static void WriteUnknownsSafe(BitStream stream, System.Object[] instance)
    {
      if (instance != null)
      {
        stream.WriteBoolean(true);

        stream.WriteInt32(instance.Length);

        for (int index = 0; index < instance.Length; index++)
          SerializerNET.WriteUnknownSafe(stream, instance[index]);
      }
      else
      {
        stream.WriteBoolean(false);
      }
    }

    public static type[] ReadUnknownsSafe<type>(BitStream stream)
    {
      if (stream.ReadBoolean())
      {
        type[] objArray = new type[stream.ReadInt32()];

        for (int index = 0; index < objArray.Length; index++)
          objArray[index] = SerializerNET.ReadUnknownSafe<type>(stream);

        return objArray;
      }

      return default(type[]);
    }

    /// <summary>
    /// Null elements are allowed. Each one is written as a single false flag and read back as
    /// default.
    /// </summary>
    public static void WriteUnknowns2Safe(BitStream stream, System.Object[,] instance)
    {
      if (instance != null)
      {
        stream.WriteBoolean(true);

        stream.WriteInt32(instance.GetLength(0));
        stream.WriteInt32(instance.GetLength(1));

        for (int i0 = 0; i0 < instance.GetLength(0); i0++)
          for (int i1 = 0; i1 < instance.GetLength(1); i1++)
            SerializerNET.WriteUnknownSafe(stream, instance[i0, i1]);
      }
      else
      {
        stream.WriteBoolean(false);
      }
    }

    public static type[,] ReadUnknowns2Safe<type>(BitStream stream)
    {
      if (stream.ReadBoolean())
      {
        // An array of 1 by 0, as in PlayerModel's test, writes 1 and 0 and no elements. This
        // reader rebuilds a 1 by 0 array and its loops do not run.
        type[,] objArray = new type[stream.ReadInt32(), stream.ReadInt32()];

        for (int i0 = 0; i0 < objArray.GetLength(0); i0++)
          for (int i1 = 0; i1 < objArray.GetLength(1); i1++)
            objArray[i0, i1] = SerializerNET.ReadUnknownSafe<type>(stream);

        return objArray;
      }

      return default(type[,]);
    }
  }
}
