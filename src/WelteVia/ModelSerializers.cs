/*
 * Binary write/read pairs for BayModel, BoxItemModel, DecalPlacementModel and four ItemModel
 * subclasses over uGameDB's BitStream, with each class also serving as an NUnit fixture holding a
 * round-trip test. Every serializer writes its version byte V ahead of its own fields, and the
 * matching deserializer reads that byte and dispatches to BitStreamDeserializer1, throwing
 * UnityException for any other value. The item serializers first hand the stream to
 * ItemModelSerializerDB for the inherited ItemModel part, then append their own version byte and
 * fields, so a reader consumes the base part before the subtype's version byte. Fields are read
 * back in exactly the order they were written.
 */
using System;

using UnityEngine;

using uGameDB;

using NUnit.Framework;

namespace WelteVia
{
	/// <summary>
	/// Writes the eleven string and string-array slots of a BayModel, followed by its decal
	/// placements as nested objects.
	/// </summary>
	[TestFixture]
	public class BayModelSerializerDB
	{
		/// <summary>
		/// Layout version stamped in front of the fields; BitStreamDeserializer accepts only this
		/// value, so bytes carrying any other version are rejected.
		/// </summary>
		private const byte V=1;
		public BayModelSerializerDB()
		{
		}
		/// <summary>
		/// instance must be a BayModel or the cast throws InvalidCastException, and args is not
		/// used; the sequence of writes below is the wire layout and must match
		/// BitStreamDeserializer1 field for field.
		/// </summary>
		public static void BitStreamSerializer(BitStream stream, object instance, params object[] args)
		{
			BayModel model = (BayModel)instance;			
			stream.WriteByte(V);//version
			SerializerDB.WriteStringsSafe(stream,model.weapons);
			// weaponBoosters is a two-dimensional array, so it uses the Strings2 helper rather
			// than the one-dimensional WriteStringsSafe.
			SerializerDB.WriteStrings2Safe(stream,model.weaponBoosters);
			SerializerDB.WriteStringSafe(stream,model.engine);
			SerializerDB.WriteStringsSafe(stream,model.engineBoosters);
			SerializerDB.WriteStringSafe(stream,model.shield);
			SerializerDB.WriteStringsSafe(stream,model.shieldBoosters);
			SerializerDB.WriteStringSafe(stream,model.reactor);
			SerializerDB.WriteStringsSafe(stream,model.reactorBoosters);
			SerializerDB.WriteStringSafe(stream,model.hull);
			SerializerDB.WriteStringsSafe(stream,model.hullBoosters);
			SerializerDB.WriteStringsSafe(stream,model.paint);
			// Decals are written as nested objects and read back with element type
			// DecalPlacementModel.
			SerializerDB.WriteObjectsSafe(stream,model.decals);
		}
		public static object BitStreamDeserializer(BitStream stream, params object[] args)
		{
			// The version byte is consumed before any field, so an unknown value stops the read at
			// once instead of misinterpreting the rest of the bytes.
			byte version = stream.ReadByte();//version
			switch (version)
			{
			case V:
				return BitStreamDeserializer1(stream);
			default:
				// Throwing here means a stream written in a newer or corrupted layout fails
				// loudly; args is never consulted.
				throw new UnityException("Unknown version "+version);
			}
		}
		private static BayModel BitStreamDeserializer1(BitStream stream)
		{
			// Object-initializer members are evaluated top to bottom, so this list is the read
			// order and must stay aligned with the writes in BitStreamSerializer.
			return new BayModel()
			{
				weapons=SerializerDB.ReadStringsSafe(stream),
				weaponBoosters=SerializerDB.ReadStrings2Safe(stream),
				engine=SerializerDB.ReadStringSafe(stream),
				engineBoosters=SerializerDB.ReadStringsSafe(stream),
				shield=SerializerDB.ReadStringSafe(stream),
				shieldBoosters=SerializerDB.ReadStringsSafe(stream),
				reactor=SerializerDB.ReadStringSafe(stream),
				reactorBoosters=SerializerDB.ReadStringsSafe(stream),
				hull=SerializerDB.ReadStringSafe(stream),
				hullBoosters=SerializerDB.ReadStringsSafe(stream),
				paint=SerializerDB.ReadStringsSafe(stream),
				decals=SerializerDB.ReadObjectsSafe<DecalPlacementModel>(stream)
			};
		}
		
		
		/// <summary>
		/// Round trip: serialize into a new stream, wrap the written bytes in a second stream,
		/// deserialize, then compare every field and the ToString text; decals is left unset, so
		/// only its default value is exercised.
		/// </summary>
		[Test]
		public static void DataTest()
		{
			BayModel model = new BayModel();
			model.weapons=new string[] {"Weapon1","Weapon2"};
			model.weaponBoosters=new string[,] {{"Weapon1Booster"},{"Weapon2Booster"}};
			model.engine="Engine";
			model.engineBoosters=new string[] {"EngineBooster1","EngineBooster2"};
			model.shield="Shield";
			model.shieldBoosters=new string[] {"ShieldBooster1","ShieldBooster2"};
			model.reactor="Reactor";
			model.reactorBoosters=new string[] {"ReactorBooster1","ReactorBooster2"};
			model.hull="Hull";
			model.hullBoosters=new string[] {"HullBooster1","HullBooster2"};
			model.paint=new string[] {"Paint1","Paint2"};
			
			BitStream streamSer = new BitStream(true);
			BitStreamSerializer(streamSer,model,null);
			// The bytes collected in streamSer._data become the input of a separate stream used
			// only for reading.
			BitStream streamDeSer = new BitStream(streamSer._data,true);
			BayModel modelResult = (BayModel)BitStreamDeserializer(streamDeSer,null);
			
			// NUnit's AreEqual compares arrays element by element, including the 2-D
			// weaponBoosters, so these checks test contents rather than references.
			Assert.AreEqual(modelResult.weapons,model.weapons);
			Assert.AreEqual(modelResult.weaponBoosters,model.weaponBoosters);
			Assert.AreEqual(modelResult.engine,model.engine);
			Assert.AreEqual(modelResult.engineBoosters,model.engineBoosters);
			Assert.AreEqual(modelResult.shield,model.shield);
			Assert.AreEqual(modelResult.shieldBoosters,model.shieldBoosters);
			Assert.AreEqual(modelResult.reactor,model.reactor);
			Assert.AreEqual(modelResult.reactorBoosters,model.reactorBoosters);
			Assert.AreEqual(modelResult.hull,model.hull);
			Assert.AreEqual(modelResult.hullBoosters,model.hullBoosters);
			Assert.AreEqual(modelResult.paint,model.paint);
			Assert.AreEqual(modelResult.decals,model.decals);
			
			Assert.AreEqual(modelResult.ToString(),model.ToString());
		}
	}
	/// <summary>
	/// Writes a BoxItemModel as its type string, the unlocked flag, then its StackItemModel entries
	/// as nested objects.
	/// </summary>
	[TestFixture]
	public class BoxItemModelSerializerDB
	{
		private const byte V=1;
		public BoxItemModelSerializerDB()
		{
		}
		public static void BitStreamSerializer(BitStream stream, object instance, params object[] args)
		{
			BoxItemModel model = (BoxItemModel)instance;			
			stream.WriteByte(V);//version
			SerializerDB.WriteStringSafe(stream,model.type);
			// unlocked is written with WriteBoolean and read back with Read<bool>() at the same
			// position in BitStreamDeserializer1; the two calls must stay paired.
			stream.WriteBoolean(model.unlocked);
			SerializerDB.WriteObjectsSafe(stream,model.items);
		}
		public static object BitStreamDeserializer(BitStream stream, params object[] args)
		{
			byte version = stream.ReadByte();//version
			switch (version)
			{
			case V:
				return BitStreamDeserializer1(stream);
			default:
				throw new UnityException("Unknown version "+version);
			}
		}
		private static BoxItemModel BitStreamDeserializer1(BitStream stream)
		{
			// Initializer order (type, unlocked, items) mirrors the write order in
			// BitStreamSerializer.
			return new BoxItemModel()
			{
				type=SerializerDB.ReadStringSafe(stream),
				unlocked=stream.Read<bool>(),
				items=SerializerDB.ReadObjectsSafe<StackItemModel>(stream)
			};
		}
		
		/// <summary>
		/// items stays unset, so this test covers only that default path for the nested
		/// StackItemModel list.
		/// </summary>
		[Test]
		public static void DataTest()
		{
			BoxItemModel model = new BoxItemModel();
			model.type="Type";
			model.unlocked=true;
			
			BitStream streamSer = new BitStream(true);
			BitStreamSerializer(streamSer,model,null);
			BitStream streamDeSer = new BitStream(streamSer._data,true);
			BoxItemModel modelResult = (BoxItemModel)BitStreamDeserializer(streamDeSer,null);
			
			Assert.AreEqual(modelResult.type,model.type);
			Assert.AreEqual(modelResult.unlocked,model.unlocked);
			Assert.AreEqual(modelResult.items,model.items);
			
			Assert.AreEqual(modelResult.ToString(),model.ToString());
		}
	}

	/// <summary>
	/// Writes a DecalPlacementModel as the decal name followed by position, rotation and scale,
	/// each as one Vector3.
	/// </summary>
	[TestFixture]
	public class DecalPlacementModelSerializerDB
	{
		private const byte V=1;
		public DecalPlacementModelSerializerDB()
		{
		}
		public static void BitStreamSerializer(BitStream stream, object instance, params object[] args)
		{
			DecalPlacementModel model = (DecalPlacementModel)instance;			
			stream.WriteByte(V);//version
			SerializerDB.WriteStringSafe(stream,model.decal);
			// Each Vector3 goes out through WriteVector3 and comes back through Read<Vector3>(),
			// and the position, rotation, scale order is fixed on both sides.
			stream.WriteVector3(model.position);
			stream.WriteVector3(model.rotation);
			stream.WriteVector3(model.scale);
		}
		public static object BitStreamDeserializer(BitStream stream, params object[] args)
		{
			byte version = stream.ReadByte();//version
			switch (version)
			{
			case V:
				return BitStreamDeserializer1(stream);
			default:
				throw new UnityException("Unknown version "+version);
			}
		}
		private static DecalPlacementModel BitStreamDeserializer1(BitStream stream)
		{
			return new DecalPlacementModel()
			{
				decal=SerializerDB.ReadStringSafe(stream),
				position=stream.Read<Vector3>(),
				rotation=stream.Read<Vector3>(),
				scale=stream.Read<Vector3>()
			};
		}
		
		/// <summary>
		/// Distinct non-integer components per vector (1.1f, 2.2f, 3.3f and so on) make a swapped
		/// or truncated vector show up in the per-field asserts.
		/// </summary>
		[Test]
		public static void DataTest()
		{
			DecalPlacementModel model = new DecalPlacementModel();
			model.decal="Secal";
			model.position=new Vector3(1.1f,1.2f,1.3f);
			model.rotation=new Vector3(2.1f,2.2f,2.3f);
			model.scale=new Vector3(3.1f,3.2f,3.3f);
			
			BitStream streamSer = new BitStream(true);
			BitStreamSerializer(streamSer,model,null);
			BitStream streamDeSer = new BitStream(streamSer._data,true);
			DecalPlacementModel modelResult = (DecalPlacementModel)BitStreamDeserializer(streamDeSer,null);
			
			Assert.AreEqual(modelResult.decal,model.decal);
			Assert.AreEqual(modelResult.position,model.position);
			Assert.AreEqual(modelResult.rotation,model.rotation);
			Assert.AreEqual(modelResult.scale,model.scale);
			
			Assert.AreEqual(modelResult.ToString(),model.ToString());
		}
	}

	/// <summary>
	/// Writes an ItemAccountConsumable as the inherited ItemModel part through
	/// ItemModelSerializerDB, then this class's own version byte and consumableType.
	/// </summary>
	[TestFixture]
	public class ItemAccountConsumableSerializerDB
	{
		private const byte V=1;
		public ItemAccountConsumableSerializerDB()
		{
		}
		public static void BitStreamSerializer(BitStream stream, object instance, params object[] args)
		{
			ItemAccountConsumable model = (ItemAccountConsumable)instance;
			// The base part is written before this class's version byte, so the stream holds the
			// base output, then V, then consumableType, and the reader must follow the same
			// sequence.
			ItemModelSerializerDB.BitStreamSerializer(stream,model);
			
			stream.WriteByte(V);//version
			SerializerDB.WriteStringSafe(stream,model.consumableType);
		}
		public static object BitStreamDeserializer(BitStream stream, params object[] args)
		{
			// The instance is created here and filled in place by the base deserializer, then
			// handed to BitStreamDeserializer1, which adds the subtype field to the same object.
			ItemAccountConsumable model = new ItemAccountConsumable();
			
			ItemModelSerializerDB.BitStreamDeserializer(model,stream);
			
			// This version byte covers only the subtype part and is read after the base part has
			// been consumed.
			byte version = stream.ReadByte();//version
			switch (version)
			{
			case V:
				return BitStreamDeserializer1(model,stream);
			default:
				throw new UnityException("Unknown version "+version);
			}
		}
		/// <summary>
		/// Reads the single field that follows the version-1 byte and returns the same instance it
		/// was given.
		/// </summary>
		private static ItemAccountConsumable BitStreamDeserializer1(ItemAccountConsumable model, BitStream stream)
		{
			model.consumableType=SerializerDB.ReadStringSafe(stream);
			
			return model;
		}
		
		/// <summary>
		/// Every inherited field is given a non-default value, so the base part of the stream is
		/// checked with real data, not defaults.
		/// </summary>
		[Test]
		public static void DataTest()
		{
			ItemAccountConsumable model = new ItemAccountConsumable();
			model.name = "Name";
			model.description = "Description";
			model.type = "Type";
			model.quality = "Quality";
			model.iconReferance = "IconReferance";
			model.value = 100;
			model.name="Name";
			model.maxStack = 1;
			
			model.consumableType="ConsumableType";
			
			BitStream streamSer = new BitStream(true);
			BitStreamSerializer(streamSer,model,null);
			BitStream streamDeSer = new BitStream(streamSer._data,true);
			ItemAccountConsumable modelResult = (ItemAccountConsumable)BitStreamDeserializer(streamDeSer,null);
			
			Assert.AreEqual(modelResult.name,model.name);
			Assert.AreEqual(modelResult.description,model.description);
			Assert.AreEqual(modelResult.type,model.type);
			Assert.AreEqual(modelResult.quality,model.quality);
			Assert.AreEqual(modelResult.iconReferance,model.iconReferance);
			Assert.AreEqual(modelResult.value,model.value);

			Assert.AreEqual(modelResult.name,model.name);
			Assert.AreEqual(modelResult.maxStack,model.maxStack);

			Assert.AreEqual(modelResult.consumableType,model.consumableType);
			
			Assert.AreEqual(modelResult.ToString(),model.ToString());
		}
	}

	/// <summary>
	/// Same two-stage layout as the consumable serializer: the ItemModel part, then version byte V,
	/// then boosterType as the only subtype field.
	/// </summary>
	[TestFixture]
	public class ItemBoosterModelSerializerDB
	{
		private const byte V=1;
		public ItemBoosterModelSerializerDB()
		{
		}
		public static void BitStreamSerializer(BitStream stream, object instance, params object[] args)
		{
			ItemBoosterModel model = (ItemBoosterModel)instance;
			ItemModelSerializerDB.BitStreamSerializer(stream,model);
			
			stream.WriteByte(V);//version
			SerializerDB.WriteStringSafe(stream,model.boosterType);
		}
		public static object BitStreamDeserializer(BitStream stream, params object[] args)
		{
			ItemBoosterModel model = new ItemBoosterModel();
			
			// Fills the inherited fields into the model created above before the subtype's version
			// byte is read.
			ItemModelSerializerDB.BitStreamDeserializer(model,stream);
			
			byte version = stream.ReadByte();//version
			switch (version)
			{
			case V:
				return BitStreamDeserializer1(model,stream);
			default:
				throw new UnityException("Unknown version "+version);
			}
		}
		private static ItemBoosterModel BitStreamDeserializer1(ItemBoosterModel model, BitStream stream)
		{
			model.boosterType=SerializerDB.ReadStringSafe(stream);
			
			return model;
		}
		
		/// <summary>
		/// Only boosterType is set, so the inherited fields round-trip at whatever defaults
		/// ItemModel gives them.
		/// </summary>
		[Test]
		public static void DataTest()
		{
			ItemBoosterModel model = new ItemBoosterModel();
			model.boosterType="BoosterType";
			
			BitStream streamSer = new BitStream(true);
			BitStreamSerializer(streamSer,model,null);
			BitStream streamDeSer = new BitStream(streamSer._data,true);
			ItemBoosterModel modelResult = (ItemBoosterModel)BitStreamDeserializer(streamDeSer,null);
			
			Assert.AreEqual(modelResult.name,model.name);
			Assert.AreEqual(modelResult.description,model.description);
			Assert.AreEqual(modelResult.type,model.type);
			Assert.AreEqual(modelResult.quality,model.quality);
			Assert.AreEqual(modelResult.iconReferance,model.iconReferance);
			Assert.AreEqual(modelResult.value,model.value);

			Assert.AreEqual(modelResult.name,model.name);
			Assert.AreEqual(modelResult.maxStack,model.maxStack);

			Assert.AreEqual(modelResult.boosterType,model.boosterType);
			
			Assert.AreEqual(modelResult.ToString(),model.ToString());
		}
	}

	/// <summary>
	/// Same two-stage layout as the other item serializers, with prefabName as the only subtype
	/// field.
	/// </summary>
	[TestFixture]
	public class ItemDecalModelSerializerDB
	{
		private const byte V=1;
		public ItemDecalModelSerializerDB()
		{
		}
		public static void BitStreamSerializer(BitStream stream, object instance, params object[] args)
		{
			ItemDecalModel model = (ItemDecalModel)instance;
			ItemModelSerializerDB.BitStreamSerializer(stream,model);
			
			stream.WriteByte(V);//version
			SerializerDB.WriteStringSafe(stream,model.prefabName);
		}
		public static object BitStreamDeserializer(BitStream stream, params object[] args)
		{
			ItemDecalModel model = new ItemDecalModel();
			
			// Fills the inherited fields into the new ItemDecalModel before the subtype's version
			// byte is read.
			ItemModelSerializerDB.BitStreamDeserializer(model,stream);
			
			byte version = stream.ReadByte();//version
			switch (version)
			{
			case V:
				return BitStreamDeserializer1(model,stream);
			default:
				throw new UnityException("Unknown version "+version);
			}
		}
		private static ItemDecalModel BitStreamDeserializer1(ItemDecalModel model, BitStream stream)
		{
			model.prefabName=SerializerDB.ReadStringSafe(stream);
			
			return model;
		}
		
		/// <summary>
		/// Only prefabName is set, so the inherited fields are checked at their default values.
		/// </summary>
		[Test]
		public static void DataTest()
		{
			ItemDecalModel model = new ItemDecalModel();
			model.prefabName="PrefabName";
			
			BitStream streamSer = new BitStream(true);
			BitStreamSerializer(streamSer,model,null);
			BitStream streamDeSer = new BitStream(streamSer._data,true);
			ItemDecalModel modelResult = (ItemDecalModel)BitStreamDeserializer(streamDeSer,null);
			
			Assert.AreEqual(modelResult.name,model.name);
			Assert.AreEqual(modelResult.description,model.description);
			Assert.AreEqual(modelResult.type,model.type);
			Assert.AreEqual(modelResult.quality,model.quality);
			Assert.AreEqual(modelResult.iconReferance,model.iconReferance);
			Assert.AreEqual(modelResult.value,model.value);

			Assert.AreEqual(modelResult.name,model.name);
			Assert.AreEqual(modelResult.maxStack,model.maxStack);

			Assert.AreEqual(modelResult.prefabName,model.prefabName);
			
			Assert.AreEqual(modelResult.ToString(),model.ToString());
		}
	}

	/// <summary>
	/// Writes an ItemEngineModel as the ItemModel part, version byte V, then the booster count,
	/// mass, two float arrays, the boost type string and three boost values.
	/// </summary>
	[TestFixture]
	public class ItemEngineModelSerializerDB
	{
		private const byte V=1;
		public ItemEngineModelSerializerDB()
		{
		}
		public static void BitStreamSerializer(BitStream stream, object instance, params object[] args)
		{
			ItemEngineModel model = (ItemEngineModel)instance;
			ItemModelSerializerDB.BitStreamSerializer(stream,model);
			
			stream.WriteByte(V);//version
			stream.WriteByte(model.maxBoosters);
			// Float fields are widened to double on write and narrowed back with a (float) cast on
			// read; float to double to float is exact, so boost 1.5f returns as 1.5f.
			stream.WriteDouble(model.mass);
			// impulsePower and thrust are float arrays and go through the Safe array helpers
			// rather than a per-element loop.
			SerializerDB.WriteFloatsSafe(stream,model.impulsePower);
			SerializerDB.WriteFloatsSafe(stream,model.thrust);
			// boostType goes through the stream's own WriteString, paired with ReadString on the
			// read side, not SerializerDB.WriteStringSafe like the other strings in this file.
			stream.WriteString(model.boostType);
			stream.WriteDouble(model.boost);
			stream.WriteDouble(model.boostPowerConsumption);
			stream.WriteDouble(model.boostTime);
		}
		public static object BitStreamDeserializer(BitStream stream, params object[] args)
		{
			ItemEngineModel model = new ItemEngineModel();
			
			ItemModelSerializerDB.BitStreamDeserializer(model,stream);
			
			byte version = stream.ReadByte();//version
			switch (version)
			{
			case V:
				return BitStreamDeserializer1(model,stream);
			default:
				throw new UnityException("Unknown version "+version);
			}
		}
		private static ItemEngineModel BitStreamDeserializer1(ItemEngineModel model, BitStream stream)
		{
			// Read sequence mirrors BitStreamSerializer: one byte, one double, two float arrays,
			// one string, then three doubles, each double cast to float.
			model.maxBoosters=stream.Read<byte>();
			model.mass=(float)stream.Read<double>();
			model.impulsePower=SerializerDB.ReadFloatsSafe(stream);
			model.thrust=SerializerDB.ReadFloatsSafe(stream);
			model.boostType=stream.ReadString();
			model.boost=(float)stream.Read<double>();
			model.boostPowerConsumption=(float)stream.Read<double>();
			model.boostTime=(float)stream.Read<double>();
			
			return model;
		}
		
		/// <summary>
		/// Array values such as 1.1f and 2.3f pass the exact equality asserts because every float
		/// survives the round trip through double unchanged.
		/// </summary>
		[Test]
		public static void DataTest()
		{
			ItemEngineModel model = new ItemEngineModel();
			model.name = "Name";
			model.description = "Description";
			model.type = "Type";
			model.quality = "Quality";
			model.iconReferance = "IconReferance";
			model.value = 100;
			model.name="Name";
			model.maxStack = 1;
			model.maxBoosters=3;
			model.mass=10f;
			model.impulsePower=new float[]{1.1f,1.2f,1.3f};
			model.thrust=new float[]{2.1f,2.2f,2.3f};
			
			model.boostType = "AfterBurner";
			model.boost = 1.5f;
			model.boostPowerConsumption = 2.5f;
			model.boostTime = 3f;
			
			BitStream streamSer = new BitStream(true);
			BitStreamSerializer(streamSer,model,null);
			BitStream streamDeSer = new BitStream(streamSer._data,true);
			ItemEngineModel modelResult = (ItemEngineModel)BitStreamDeserializer(streamDeSer,null);
			
			Assert.AreEqual(modelResult.name,model.name);
			Assert.AreEqual(modelResult.description,model.description);
			Assert.AreEqual(modelResult.type,model.type);
			Assert.AreEqual(modelResult.quality,model.quality);
			Assert.AreEqual(modelResult.iconReferance,model.iconReferance);
			Assert.AreEqual(modelResult.value,model.value);

			Assert.AreEqual(modelResult.name,model.name);
			Assert.AreEqual(modelResult.maxStack,model.maxStack);

			Assert.AreEqual(modelResult.maxBoosters,model.maxBoosters);
			Assert.AreEqual(modelResult.mass,model.mass);
			Assert.AreEqual(modelResult.impulsePower,model.impulsePower);
			Assert.AreEqual(modelResult.thrust,model.thrust);
			Assert.AreEqual(modelResult.boostType,model.boostType);
			Assert.AreEqual(modelResult.boost,model.boost);
			Assert.AreEqual(modelResult.boostPowerConsumption,model.boostPowerConsumption);
			Assert.AreEqual(modelResult.boostTime,model.boostTime);
			
			Assert.AreEqual(modelResult.ToString(),model.ToString());
		}
	}
}
