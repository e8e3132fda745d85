// Stand-in for the Siaqodb object database (namespace Sqo): a small working object store.
// One file per stored type in the database folder, named <Type.FullName>.<assembly name>.esqo,
// holding a JSON array of the objects' public fields and properties (OID among them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using LitJson;
using Sqo.Transactions;

namespace Sqo
{
	public static class SiaqodbConfigurator
	{
		// The key the game hands over; the stand-in has no licence of its own.
		public static string LicenseKey { get; private set; }
		public static void SetLicense(string licenseKey) { LicenseKey = licenseKey; }
	}

	public class Siaqodb
	{
		static readonly object gate = new object();
		readonly string folder;
		readonly Dictionary<Type, int> lastOid = new Dictionary<Type, int>();

		public Siaqodb(string path) { folder = path; }

		public string FilePath(Type t)
		{
			return Path.Combine(folder, t.FullName + "." + t.Assembly.GetName().Name + ".esqo");
		}

		public IEnumerable<T> Cast<T>()
		{
			List<T> result = new List<T>();
			lock (gate)
			{
				foreach (JsonData rec in Load(typeof(T)))
				{
					T obj = (T)Activator.CreateInstance(typeof(T));
					foreach (MemberInfo m in Members(typeof(T)))
						if (((IDictionary)rec).Contains(m.Name)) SetValue(obj, m, FromJson(rec[m.Name], MemberType(m)));
					result.Add(obj);
				}
			}
			return result;
		}

		public Transaction BeginTransaction() { return new Transaction(); }

		public void StoreObject(object obj) { StoreObject(obj, null); }

		// A new object (OID 0) gets the next OID; a stored one is replaced by its OID.
		public void StoreObject(object obj, Transaction transaction)
		{
			Type t = obj.GetType();
			JsonData rec;
			lock (gate)
			{
				if (GetOid(obj) == 0)
				{
					int last;
					lastOid.TryGetValue(t, out last);
					foreach (JsonData r in Load(t)) last = Math.Max(last, (int)r["OID"]);
					lastOid[t] = last + 1;
					SetValue(obj, OidMember(t), last + 1);
				}
				rec = ToRecord(obj);
			}
			Run(transaction, () => Write(t, GetOid(rec), rec, null));
		}

		// Writes only the named fields of the stored copy (the whole object if none is stored).
		public void StoreObjectPartially(object obj, params string[] properties)
		{
			Type t = obj.GetType();
			lock (gate)
			{
				int oid = GetOid(obj);
				bool stored = false;
				foreach (JsonData r in Load(t)) stored |= (int)r["OID"] == oid;
				if (!stored || oid == 0) { StoreObject(obj); return; }
				Write(t, oid, ToRecord(obj), properties);
			}
		}

		public void Delete(object obj)
		{
			Type t = obj.GetType();
			lock (gate) Write(t, GetOid(obj), null, null);
		}

		/// <summary>
		/// This stub's Close has an empty body, because every store and delete has already written
		/// its file. Siaqodb's own Close closes the open database.
		/// </summary>
		public void Close() { }

		internal static void Run(Transaction transaction, Action write)
		{
			if (transaction != null) transaction.Add(write);
			else lock (gate) write();
		}

		// Replaces (rec, or only its fields named in only) or removes (rec null) the record with oid.
		void Write(Type t, int oid, JsonData rec, string[] only)
		{
			List<JsonData> table = Load(t);
			int i = table.FindIndex(r => (int)r["OID"] == oid);
			if (rec == null) { if (i >= 0) table.RemoveAt(i); }
			else if (only != null && i >= 0) { foreach (string f in only) table[i][f] = rec[f]; }
			else if (i >= 0) table[i] = rec;
			else table.Add(rec);
			JsonData all = new JsonData();
			all.SetJsonType(JsonType.Array);
			foreach (JsonData r in table) all.Add(r);
			File.WriteAllText(FilePath(t), all.ToJson());
		}

		List<JsonData> Load(Type t)
		{
			List<JsonData> table = new List<JsonData>();
			string path = FilePath(t);
			if (!File.Exists(path)) return table;
			JsonData all = JsonMapper.ToObject(File.ReadAllText(path));
			for (int i = 0; i < all.Count; i++) table.Add(all[i]);
			return table;
		}

		static List<MemberInfo> Members(Type t)
		{
			List<MemberInfo> list = new List<MemberInfo>();
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (!f.IsInitOnly) list.Add(f);
			foreach (PropertyInfo p in t.GetProperties(BindingFlags.Public | BindingFlags.Instance))
				if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0) list.Add(p);
			return list;
		}

		static MemberInfo OidMember(Type t)
		{
			return (MemberInfo)t.GetProperty("OID") ?? t.GetField("OID");
		}

		static int GetOid(object obj)
		{
			JsonData rec = obj as JsonData;
			if (rec != null) return (int)rec["OID"];
			MemberInfo m = OidMember(obj.GetType());
			return m is PropertyInfo ? (int)((PropertyInfo)m).GetValue(obj) : (int)((FieldInfo)m).GetValue(obj);
		}

		static Type MemberType(MemberInfo m)
		{
			return m is PropertyInfo ? ((PropertyInfo)m).PropertyType : ((FieldInfo)m).FieldType;
		}

		static void SetValue(object obj, MemberInfo m, object v)
		{
			if (m is PropertyInfo) ((PropertyInfo)m).SetValue(obj, v);
			else ((FieldInfo)m).SetValue(obj, v);
		}

		static JsonData ToRecord(object obj)
		{
			JsonData rec = new JsonData();
			rec.SetJsonType(JsonType.Object);
			foreach (MemberInfo m in Members(obj.GetType()))
				rec[m.Name] = ToJson(m is PropertyInfo ? ((PropertyInfo)m).GetValue(obj) : ((FieldInfo)m).GetValue(obj));
			return rec;
		}

		static JsonData ToJson(object v)
		{
			if (v == null) return null;
			if (v is string) return new JsonData((string)v);
			if (v is bool) return new JsonData((bool)v);
			if (v is int) return new JsonData((int)v);
			if (v is long) return new JsonData((long)v);
			if (v is float) return new JsonData((double)(float)v);
			if (v is double) return new JsonData((double)v);
			if (v is DateTime) return new JsonData(((DateTime)v).ToString("o", CultureInfo.InvariantCulture));
			if (v is Enum) return new JsonData(Convert.ToInt64(v));
			if (v is Array)
			{
				JsonData a = new JsonData();
				a.SetJsonType(JsonType.Array);
				foreach (object e in (Array)v) a.Add(ToJson(e));
				return a;
			}
			return new JsonData(Convert.ToString(v, CultureInfo.InvariantCulture));
		}

		static object FromJson(JsonData d, Type t)
		{
			if (d == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			if (t == typeof(string)) return (string)d;
			if (t == typeof(bool)) return (bool)d;
			if (t == typeof(DateTime)) return DateTime.Parse((string)d, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
			if (t.IsArray)
			{
				Array a = Array.CreateInstance(t.GetElementType(), d.Count);
				for (int i = 0; i < d.Count; i++) a.SetValue(FromJson(d[i], t.GetElementType()), i);
				return a;
			}
			object n = d.IsInt ? (object)(int)d : d.IsLong ? (object)(long)d : (double)d;
			if (t.IsEnum) return Enum.ToObject(t, Convert.ToInt64(n));
			return Convert.ChangeType(n, t, CultureInfo.InvariantCulture);
		}
	}
}

namespace Sqo.Transactions
{
	// The writes stored under a transaction are made at Commit.
	public class Transaction
	{
		readonly List<Action> writes = new List<Action>();

		internal void Add(Action write) { writes.Add(write); }

		public void Commit()
		{
			List<Action> todo = new List<Action>(writes);
			writes.Clear();
			foreach (Action w in todo) Siaqodb.Run(null, w);
		}
	}
}
