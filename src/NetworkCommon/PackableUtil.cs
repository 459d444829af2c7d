/*
 * Turns Packable bodies, and the values inside them, into bytes of a ProudNet Message and back by
 * reflection. Write and WriteValue walk a value by its declared type, and ReadValue mirrors each
 * branch in the same order. A reader therefore decodes exactly what a writer encoded only when
 * both sides see the same field list. GetFields supplies that list for every class and caches it
 * per type, and Read fills an existing object from it. GetDefaultKey looks into a message without
 * consuming it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Nettention.Proud;

namespace NetworkCommon
{
	/// <summary>
	/// Writes and reads objects as their public and protected instance fields in declaration order (base class first).
	/// Integers little-endian, bool one byte, strings UTF-8 after an int32 length (-1 = null), DateTime
	/// as ticks, enums as their integer, arrays/List/Dictionary after an int32 count (-1 = null),
	/// other classes inline.
	/// </summary>
	public static class PackableUtil
	{
		/// <summary>
		/// Field lists per type, shared by every thread that packs or unpacks. Access is guarded by
		/// locking on the dictionary itself.
		/// </summary>
		private static Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

		public static FieldInfo[] GetFields(Type type)
		{
			lock (s_fields)
			{
				FieldInfo[] fields;
				if (!s_fields.TryGetValue(type, out fields))
				{
					List<Type> chain = new List<Type>();
					// Collects the inheritance chain root-first, stopping before object, so
					// base-class fields are encoded ahead of derived ones.
					for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
						chain.Insert(0, t);
					// Within each class, fields are ordered by metadata token. Only public
					// (IsPublic) and protected (IsFamily) fields pass the filter, so private and
					// internal ones are never encoded.
					fields = chain.SelectMany(t => t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly)
						.Where(f => f.IsPublic || f.IsFamily).OrderBy(f => f.MetadataToken)).ToArray();
					s_fields.Add(type, fields);
				}
				return fields;
			}
		}

		public static void Write(Message msg, object value)
		{
			WriteValue(msg, value, value.GetType());
		}

		public static void Read(Message msg, object target)
		{
			// Every field is overwritten with what the message holds. Initializers such as a new
			// List are replaced, and a count of -1 leaves the field null.
			foreach (FieldInfo field in GetFields(target.GetType()))
				field.SetValue(target, ReadValue(msg, field.FieldType));
		}

		public static T Read<T>(Message msg)
		{
			return (T)ReadValue(msg, typeof(T));
		}

		/// <summary>
		/// The type's ID field as read from the message, leaving its read position where it was.
		/// </summary>
		public static object GetDefaultKey(Message msg, Type type)
		{
			int offset = msg.ReadOffset;
			try
			{
				foreach (FieldInfo field in GetFields(type))
				{
					// The encoding has no offsets, so every field before ID has to be decoded to
					// reach it. The result is null when the type has no field named ID.
					object value = ReadValue(msg, field.FieldType);
					if (field.Name == "ID")
						return value;
				}
				return null;
			}
			finally
			{
				// This runs even when a read throws, so the caller can still read the message from
				// its earlier position.
				msg.ReadOffset = offset;
			}
		}

		private static void WriteCount(Message msg, object value, Func<int> count)
		{
			// The count delegate is invoked only for a non-null value, so callers can dereference
			// inside it freely.
			msg.Write(value == null ? -1 : count());
		}

		public static void WriteValue(Message msg, object value, Type type)
		{
			if (type.IsEnum)
			{
				Type under = Enum.GetUnderlyingType(type);
				// Written as the underlying type, so a byte-backed enum takes one byte and an
				// int-backed one takes four.
				WriteValue(msg, Convert.ChangeType(value, under), under);
			}
			else if (type == typeof(bool)) msg.Write((bool)value);
			else if (type == typeof(byte)) msg.Write((byte)value);
			else if (type == typeof(sbyte)) msg.Write((sbyte)value);
			else if (type == typeof(short)) msg.Write((short)value);
			else if (type == typeof(ushort)) msg.Write((ushort)value);
			else if (type == typeof(int)) msg.Write((int)value);
			else if (type == typeof(uint)) msg.Write((uint)value);
			else if (type == typeof(long)) msg.Write((long)value);
			else if (type == typeof(ulong)) msg.Write((ulong)value);
			else if (type == typeof(float)) msg.Write((float)value);
			else if (type == typeof(double)) msg.Write((double)value);
			else if (type == typeof(DateTime)) msg.Write(((DateTime)value).Ticks);
			else if (type == typeof(string))
			{
				// Example: "ab" goes out as int32 2 followed by two bytes. An empty string goes
				// out as int32 0 with no bytes and reads back as empty, not null.
				byte[] bytes = value == null ? null : Encoding.UTF8.GetBytes((string)value);
				WriteCount(msg, bytes, () => bytes.Length);
				if (bytes != null)
					msg.Write(bytes);
			}
			else if (type.IsArray)
			{
				Array array = (Array)value;
				WriteCount(msg, array, () => array.Length);
				if (array != null)
					foreach (object item in array)
						WriteValue(msg, item, type.GetElementType());
			}
			else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				IDictionary dic = (IDictionary)value;
				WriteCount(msg, dic, () => dic.Count);
				if (dic != null)
				{
					Type[] args = type.GetGenericArguments();
					foreach (DictionaryEntry e in dic)
					{
						// Entries go out in the dictionary's enumeration order. On read, a
						// repeated key keeps its last value.
						WriteValue(msg, e.Key, args[0]);
						WriteValue(msg, e.Value, args[1]);
					}
				}
			}
			else if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)value;
				WriteCount(msg, list, () => list.Count);
				if (list != null)
					foreach (object item in list)
						WriteValue(msg, item, type.GetGenericArguments()[0]);
			}
			else
			{
				// A null nested class goes out as a new one, since the encoding has no null mark for it.
				if (value == null)
					value = Activator.CreateInstance(type, true);
				// Nested fields are also written by their declared FieldType.
				foreach (FieldInfo field in GetFields(type))
					WriteValue(msg, field.GetValue(value), field.FieldType);
			}
		}

		public static object ReadValue(Message msg, Type type)
		{
			// These branches follow WriteValue's order, so both sides pick the same encoding for a
			// type.
			if (type.IsEnum) return Enum.ToObject(type, ReadValue(msg, Enum.GetUnderlyingType(type)));
			if (type == typeof(bool)) return msg.ReadBool();
			if (type == typeof(byte)) return msg.ReadByte();
			if (type == typeof(sbyte)) return msg.ReadSByte();
			if (type == typeof(short)) return msg.ReadInt16();
			if (type == typeof(ushort)) return msg.ReadUInt16();
			if (type == typeof(int)) return msg.ReadInt32();
			if (type == typeof(uint)) return msg.ReadUInt32();
			if (type == typeof(long)) return msg.ReadInt64();
			if (type == typeof(ulong)) return msg.ReadUInt64();
			if (type == typeof(float)) return msg.ReadSingle();
			if (type == typeof(double)) return msg.ReadDouble();
			// Only ticks travel, so the DateTime comes back with Unspecified kind.
			if (type == typeof(DateTime)) return new DateTime(msg.ReadInt64());
			if (type == typeof(string))
			{
				int length = msg.ReadInt32();
				return length < 0 ? null : Encoding.UTF8.GetString(msg.ReadBytes(length));
			}
			if (type.IsArray)
			{
				int count = msg.ReadInt32();
				if (count < 0)
					return null;
				Array array = Array.CreateInstance(type.GetElementType(), count);
				for (int i = 0; i < count; ++i)
					array.SetValue(ReadValue(msg, type.GetElementType()), i);
				return array;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				int count = msg.ReadInt32();
				if (count < 0)
					return null;
				Type[] args = type.GetGenericArguments();
				IDictionary dic = (IDictionary)Activator.CreateInstance(type);
				for (int i = 0; i < count; ++i)
				{
					object key = ReadValue(msg, args[0]);
					dic[key] = ReadValue(msg, args[1]);
				}
				return dic;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				int count = msg.ReadInt32();
				if (count < 0)
					return null;
				IList list = (IList)Activator.CreateInstance(type);
				for (int i = 0; i < count; ++i)
					list.Add(ReadValue(msg, type.GetGenericArguments()[0]));
				return list;
			}
			// Any other type is a class written inline. The true argument allows a non-public
			// parameterless constructor, and Read recurses through its fields.
			object target = Activator.CreateInstance(type, true);
			Read(msg, target);
			return target;
		}
	}
}
