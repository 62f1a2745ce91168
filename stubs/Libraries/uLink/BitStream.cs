// Stand-in for uLink's BitStream and BitStreamCodec: a real byte stream. In type-safe mode every value carries
// its type's code and a read of another type throws. Built-in codecs cover primitives, string, byte[], arrays,
// DateTime, Vector3, Quaternion, Color, enums, NetworkPlayer and NetworkViewID; the game adds its own types.
// BitStreamBase is shared with the uGameDB stand-in, which keeps its own codecs.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace uLink
{
	public abstract class BitStreamBase<TStream> where TStream : BitStreamBase<TStream>
	{
		internal static readonly Dictionary<Type, Func<TStream, object>> readers = new Dictionary<Type, Func<TStream, object>>();
		internal static readonly Dictionary<Type, Action<TStream, object>> writers = new Dictionary<Type, Action<TStream, object>>();

		readonly List<byte> buffer = new List<byte>();
		int position;
		public readonly bool isTypeSafe;
		public readonly bool isWriting;

		protected BitStreamBase(bool isTypeSafe) { this.isTypeSafe = isTypeSafe; isWriting = true; }
		protected BitStreamBase(byte[] data, bool isTypeSafe) { this.isTypeSafe = isTypeSafe; buffer.AddRange(data); }

		public byte[] _data { get { return buffer.ToArray(); } }

		internal static void AddCodec(Type type, Func<TStream, object> read, Action<TStream, object> write)
		{
			readers[type] = read;
			writers[type] = write;
		}

		public void WriteByte(byte value) { Write(value); }
		public void WriteBoolean(bool value) { Write(value); }
		public void WriteInt32(int value) { Write(value); }
		public void WriteInt64(long value) { Write(value); }
		public void WriteDouble(double value) { Write(value); }
		public void WriteString(string value) { Write(value); }
		public void WriteDateTime(DateTime value) { Write(value); }
		public void WriteVector3(Vector3 value) { Write(value); }
		public byte ReadByte() { return Read<byte>(); }
		public bool ReadBoolean() { return Read<bool>(); }
		public int ReadInt32() { return Read<int>(); }
		public long ReadInt64() { return Read<long>(); }
		public double ReadDouble() { return Read<double>(); }
		public string ReadString() { return Read<string>(); }
		public DateTime ReadDateTime() { return Read<DateTime>(); }
		public Vector3 ReadVector3() { return Read<Vector3>(); }

		public void Write<T>(T value) { WriteObject(typeof(T).TypeHandle, value); }
		public T Read<T>() { return (T)ReadObject(typeof(T).TypeHandle); }
		public void WriteObject(object value) { WriteObject(value.GetType().TypeHandle, value); }

		public void WriteObject(RuntimeTypeHandle typeHandle, object value)
		{
			Type type = Type.GetTypeFromHandle(typeHandle);
			if (isTypeSafe) Raw(BitConverter.GetBytes(Code(type)));
			Body(type, value);
		}

		public object ReadObject(RuntimeTypeHandle typeHandle)
		{
			Type type = Type.GetTypeFromHandle(typeHandle);
			if (isTypeSafe)
			{
				int code = BitConverter.ToInt32(Raw(4), 0);
				if (code != Code(type)) throw new InvalidCastException("BitStream holds another type where " + type.FullName + " was read");
			}
			return ReadBody(type);
		}

		public void Serialize<T>(ref T value)
		{
			if (isWriting) Write(value); else value = Read<T>();
		}

		// FNV-1a of the type's name: the same on every peer.
		static int Code(Type type)
		{
			uint h = 2166136261;
			foreach (char c in type.FullName) h = (h ^ c) * 16777619;
			return (int)h;
		}

		void Raw(byte[] bytes) { buffer.AddRange(bytes); }

		byte[] Raw(int count)
		{
			if (position + count > buffer.Count) throw new InvalidOperationException("Read past the end of the BitStream");
			byte[] bytes = buffer.GetRange(position, count).ToArray();
			position += count;
			return bytes;
		}

		void Body(Type type, object value)
		{
			Action<TStream, object> write;
			if (writers.TryGetValue(type, out write)) { write((TStream)this, value); return; }
			if (type.IsEnum) { Body(typeof(int), Convert.ToInt32(value)); return; }
			if (type.IsArray)
			{
				Array array = (Array)value;
				Raw(BitConverter.GetBytes(array == null ? -1 : array.Length));
				if (array != null) foreach (object item in array) Body(type.GetElementType(), item);
				return;
			}
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Byte: buffer.Add((byte)value); return;
				case TypeCode.Boolean: buffer.Add((bool)value ? (byte)1 : (byte)0); return;
				case TypeCode.Int16: Raw(BitConverter.GetBytes((short)value)); return;
				case TypeCode.Int32: Raw(BitConverter.GetBytes((int)value)); return;
				case TypeCode.UInt32: Raw(BitConverter.GetBytes((uint)value)); return;
				case TypeCode.Int64: Raw(BitConverter.GetBytes((long)value)); return;
				case TypeCode.Single: Raw(BitConverter.GetBytes((float)value)); return;
				case TypeCode.Double: Raw(BitConverter.GetBytes((double)value)); return;
				case TypeCode.DateTime: Raw(BitConverter.GetBytes(((DateTime)value).ToBinary())); return;
				case TypeCode.String:
					byte[] text = value == null ? null : Encoding.UTF8.GetBytes((string)value);
					Raw(BitConverter.GetBytes(text == null ? -1 : text.Length));
					if (text != null) Raw(text);
					return;
			}
			if (value is Vector3) { Vector3 v = (Vector3)value; Floats(v.x, v.y, v.z); return; }
			if (value is Quaternion) { Quaternion q = (Quaternion)value; Floats(q.x, q.y, q.z, q.w); return; }
			if (value is Color) { Color c = (Color)value; Floats(c.r, c.g, c.b, c.a); return; }
			if (value is NetworkPlayer) { Body(typeof(int), ((NetworkPlayer)value).id); return; }
			if (value is NetworkViewID) { NetworkViewID id = (NetworkViewID)value; Body(typeof(int), id.id); Body(typeof(int), id.owner.id); return; }
			throw new NotSupportedException("No BitStream codec for " + type.FullName);
		}

		void Floats(params float[] values) { foreach (float f in values) Raw(BitConverter.GetBytes(f)); }
		float Float() { return BitConverter.ToSingle(Raw(4), 0); }
		int Int() { return BitConverter.ToInt32(Raw(4), 0); }

		object ReadBody(Type type)
		{
			Func<TStream, object> read;
			if (readers.TryGetValue(type, out read)) return read((TStream)this);
			if (type.IsEnum) return Enum.ToObject(type, Int());
			if (type.IsArray)
			{
				int length = Int();
				if (length < 0) return null;
				Array array = Array.CreateInstance(type.GetElementType(), length);
				for (int i = 0; i < length; i++) array.SetValue(ReadBody(type.GetElementType()), i);
				return array;
			}
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Byte: return Raw(1)[0];
				case TypeCode.Boolean: return Raw(1)[0] != 0;
				case TypeCode.Int16: return BitConverter.ToInt16(Raw(2), 0);
				case TypeCode.Int32: return Int();
				case TypeCode.UInt32: return BitConverter.ToUInt32(Raw(4), 0);
				case TypeCode.Int64: return BitConverter.ToInt64(Raw(8), 0);
				case TypeCode.Single: return Float();
				case TypeCode.Double: return BitConverter.ToDouble(Raw(8), 0);
				case TypeCode.DateTime: return DateTime.FromBinary(BitConverter.ToInt64(Raw(8), 0));
				case TypeCode.String:
					int length = Int();
					return length < 0 ? null : Encoding.UTF8.GetString(Raw(length));
			}
			if (type == typeof(Vector3)) return new Vector3(Float(), Float(), Float());
			if (type == typeof(Quaternion)) return new Quaternion(Float(), Float(), Float(), Float());
			if (type == typeof(Color)) return new Color(Float(), Float(), Float(), Float());
			if (type == typeof(NetworkPlayer)) return new NetworkPlayer(Int());
			if (type == typeof(NetworkViewID)) { int id = Int(); return new NetworkViewID(id, new NetworkPlayer(Int())); }
			throw new NotSupportedException("No BitStream codec for " + type.FullName);
		}
	}

	public class BitStream : BitStreamBase<BitStream>
	{
		public BitStream(bool isTypeSafe) : base(isTypeSafe) { }
		public BitStream(byte[] data, bool isTypeSafe) : base(data, isTypeSafe) { }
	}

	// The codec registry of one kind of stream (uLink's, uGameDB's).
	public abstract class BitStreamCodecBase<TStream> where TStream : BitStreamBase<TStream>
	{
		public delegate object Deserializer(TStream stream, params object[] codecOptions);
		public delegate void Serializer(TStream stream, object value, params object[] codecOptions);

		public static void Add<T>(Deserializer deserializer, Serializer serializer)
		{
			// Codecs added here always get an empty codecOptions array: the lambdas call them with
			// no options, and this stub's Read and Write have no options to pass on. A codec that
			// reads codecOptions[0] throws IndexOutOfRangeException here.
			BitStreamBase<TStream>.AddCodec(typeof(T), s => deserializer(s), (s, v) => serializer(s, v));
		}

		// Arrays of every type go through the element's codec, so this registers the type alone.
		public static void AddAndMakeArray<T>(Deserializer deserializer, Serializer serializer) { Add<T>(deserializer, serializer); }
	}

	public sealed class BitStreamCodec : BitStreamCodecBase<BitStream> { }
}
