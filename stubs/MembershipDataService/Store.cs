/*
 * Stand-in for the membership data service's database: an in-memory store of the entities, with
 * the key rules, the related-entity lookups and the query-token evaluation the service performs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GarreLix.RDB.Data.MembershipPlus;

namespace MembershipDataServiceStub
{
	public class Store
	{
		readonly Dictionary<Type, List<object>> tables = new Dictionary<Type, List<object>>();
		public readonly object Sync = new object();

		static readonly Dictionary<string, string[]> keys = new Dictionary<string, string[]> {
			{ "UserAppMember", new[] { "ApplicationID", "UserID" } },
			{ "UserDetail", new[] { "ApplicationID", "UserID" } },
			{ "UsersInRole", new[] { "RoleID", "UserID" } } };
		// the foreign key that points from a related entity at an entity of the named type
		static readonly Dictionary<string, string> foreignKeys = new Dictionary<string, string> {
			{ "User", "UserID" }, { "Role", "RoleID" }, { "Application_", "ApplicationID" },
			{ "UserProfileType", "TypeID" }, { "CommunicationType", "TypeID" } };
		// the foreign key behind each reference property
		static readonly Dictionary<string, string> refKeys = new Dictionary<string, string> {
			{ "UserRef", "UserID" }, { "RoleRef", "RoleID" }, { "Application_Ref", "ApplicationID" }, { "UpperRef", "ParentID" },
			{ "UserProfileTypeRef", "TypeID" }, { "CommunicationTypeRef", "TypeID" }, { "User_UserID", "UserID" },
			{ "User_AdminID", "AdminID" }, { "User_OperatorID", "OperatorID" } };

		public static string[] KeyNames(Type t)
		{
			string[] k;
			return keys.TryGetValue(t.Name, out k) ? k : new[] { "ID" };
		}

		public static object Get(object e, string prop)
		{
			return e.GetType().GetProperty(prop).GetValue(e, null);
		}

		static string KeyOf(object e)
		{
			return string.Join("\u0001", KeyNames(e.GetType()).Select(k => Convert.ToString(Get(e, k), CultureInfo.InvariantCulture)));
		}

		public List<object> Table(Type t)
		{
			List<object> l;
			if (!tables.TryGetValue(t, out l))
				tables[t] = l = new List<object>();
			return l;
		}

		public List<T> All<T>() { return Table(typeof(T)).Cast<T>().ToList(); }

		public T Find<T>(params object[] key) where T : class
		{
			var k = string.Join("\u0001", key.Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)));
			return Table(typeof(T)).FirstOrDefault(e => KeyOf(e) == k) as T;
		}

		/// <summary>
		/// Inserts an entity whose key is new (giving an empty key the next number or a new GUID) or
		/// replaces the stored one; a value loaded apart (IsXLoaded false) keeps its stored value.
		/// Returns 1 for an insert, 2 for an update.
		/// </summary>
		public int Save(object e)
		{
			var t = e.GetType();
			var table = Table(t);
			var names = KeyNames(t);
			if (names.Length == 1)
			{
				var p = t.GetProperty(names[0]);
				var v = p.GetValue(e, null);
				if (p.PropertyType == typeof(string) && string.IsNullOrEmpty((string)v))
					p.SetValue(e, Guid.NewGuid().ToString(), null);
				else if (p.PropertyType != typeof(string) && Convert.ToInt64(v) == 0)
					p.SetValue(e, Convert.ChangeType(table.Select(x => Convert.ToInt64(p.GetValue(x, null))).DefaultIfEmpty(0).Max() + 1, p.PropertyType), null);
			}
			var old = table.FirstOrDefault(x => KeyOf(x) == KeyOf(e));
			foreach (var lp in t.GetProperties().Where(q => q.Name.StartsWith("Is") && q.Name.EndsWith("Loaded")))
			{
				var vp = t.GetProperty(lp.Name.Substring(2, lp.Name.Length - 8));
				if (old != null && !(bool)lp.GetValue(e, null))
					vp.SetValue(e, vp.GetValue(old, null), null);
				lp.SetValue(e, true, null);
			}
			t.GetProperty("IsPersisted").SetValue(e, true, null);
			t.GetProperty("IsEntityChanged").SetValue(e, false, null);
			if (old != null)
			{
				table[table.IndexOf(old)] = e;
				return 2;
			}
			table.Add(e);
			return 1;
		}

		public bool Delete(object e)
		{
			var table = Table(e.GetType());
			return table.RemoveAll(x => KeyOf(x) == KeyOf(e)) > 0;
		}

		/// <summary>
		/// The entity a reference property points at (UserRef, UpperRef, ...), or null.
		/// </summary>
		public object Upper(object e, string refName)
		{
			var rt = e.GetType().GetProperty(refName).PropertyType;
			var fk = Get(e, refKeys[refName]);
			return fk == null ? null : Table(rt).FirstOrDefault(x => KeyOf(x) == Convert.ToString(fk, CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// The entities of the named type whose foreign key points at e.
		/// </summary>
		public IEnumerable<object> Related(object e, string typeName)
		{
			var rt = typeof(User).Assembly.GetType(typeof(User).Namespace + "." + typeName);
			var fk = foreignKeys[e.GetType().Name];
			var key = KeyOf(e);
			return Table(rt).Where(x => Convert.ToString(Get(x, fk), CultureInfo.InvariantCulture) == key);
		}

		public List<T> Query<T>(QueryExpresion qexpr)
		{
			IEnumerable<object> items = Table(typeof(T));
			if (qexpr != null && qexpr.FilterTks != null && qexpr.FilterTks.Count > 0)
			{
				var f = new Filter(this, string.Join(" ", qexpr.FilterTks.Select(q => q.TkName)));
				items = items.Where(f.Matches).ToList();
			}
			var list = items.Cast<T>().ToList();
			if (qexpr != null && qexpr.OrderTks != null)
			{
				var order = new List<KeyValuePair<string, bool>>();
				foreach (var tk in qexpr.OrderTks.Select(q => q.TkName.Trim()))
				{
					if (tk.Equals("desc", StringComparison.OrdinalIgnoreCase) && order.Count > 0)
						order[order.Count - 1] = new KeyValuePair<string, bool>(order[order.Count - 1].Key, true);
					else if (!tk.Equals("asc", StringComparison.OrdinalIgnoreCase))
						order.Add(new KeyValuePair<string, bool>(tk, false));
				}
				list.Sort((a, b) =>
				{
					foreach (var o in order)
					{
						int c = Compare(Get(a, o.Key), Get(b, o.Key));
						if (c != 0)
							return o.Value ? -c : c;
					}
					return 0;
				});
			}
			return list;
		}

		public static int Compare(object a, object b)
		{
			if (a == null || b == null)
				return a == null ? (b == null ? 0 : -1) : 1;
			if (a is string)
				return string.CompareOrdinal((string)a, (string)b);
			return Comparer.Default.Compare(a, b);
		}
	}

	/// <summary>
	/// Evaluates a filter written in query tokens: Field op value, joined by &amp;&amp; and || (and
	/// binding tighter), with parentheses; a token such as "UserAppMember." or "UserRef." before a
	/// comparison applies it to the related entities or to the referenced one. A quoted value escapes a
	/// quote or backslash in it with a backslash.
	/// </summary>
	public class Filter
	{
		readonly Store store;
		readonly List<string> tks = new List<string>();
		int pos;
		object current;

		public Filter(Store store, string text)
		{
			this.store = store;
			int i = 0;
			while (i < text.Length)
			{
				char c = text[i];
				if (char.IsWhiteSpace(c)) { i++; continue; }
				if (c == '"')
				{
					int j = i + 1;
					while (text[j] != '"')
						j += text[j] == '\\' ? 2 : 1;
					tks.Add(text.Substring(i, j - i + 1));
					i = j + 1;
				}
				else if ("=!<>&|".IndexOf(c) >= 0)
				{
					int j = i;
					while (j < text.Length && "=!<>&|".IndexOf(text[j]) >= 0) j++;
					tks.Add(text.Substring(i, j - i));
					i = j;
				}
				else if (c == '(' || c == ')')
				{
					tks.Add(c.ToString());
					i++;
				}
				else
				{
					int j = i;
					while (j < text.Length && !char.IsWhiteSpace(text[j]) && "=!<>&|()\"".IndexOf(text[j]) < 0) j++;
					tks.Add(text.Substring(i, j - i));
					i = j;
				}
			}
		}

		public bool Matches(object e)
		{
			current = e;
			pos = 0;
			bool r = Or();
			if (pos != tks.Count)
				throw new ArgumentException("Unexpected query token '" + tks[pos] + "'.");
			return r;
		}

		string Peek() { return pos < tks.Count ? tks[pos] : null; }
		string Next()
		{
			if (pos >= tks.Count)
				throw new ArgumentException("The query ends too early.");
			return tks[pos++];
		}

		bool Or()
		{
			bool r = And();
			while (Peek() == "||") { pos++; r = And() | r; }
			return r;
		}

		bool And()
		{
			bool r = Term(current);
			while (Peek() == "&&") { pos++; r = Term(current) & r; }
			return r;
		}

		bool Term(object e)
		{
			var tk = Next();
			if (tk == "(")
			{
				var saved = current;
				current = e;
				bool r = Or();
				current = saved;
				if (Next() != ")")
					throw new ArgumentException("A ')' is missing in the query.");
				return r;
			}
			if (tk.EndsWith("."))
			{
				var name = tk.TrimEnd('.');
				int start = pos;
				if (e.GetType().GetProperty(name) != null)
				{
					var up = store.Upper(e, name);
					if (up != null)
						return Term(up);
					Skip();
					return false;
				}
				bool any = false;
				foreach (var rel in store.Related(e, name).ToList())
				{
					pos = start;
					any |= Term(rel);
				}
				if (!any) { pos = start; Skip(); }
				return any;
			}
			var prop = e.GetType().GetProperty(tk);
			if (prop == null)
				throw new ArgumentException("Unknown field '" + tk + "' in the query.");
			var value = prop.GetValue(e, null);
			var op = Next();
			if (op == "is")
			{
				bool not = Peek() == "not";
				if (not) pos++;
				if (Next() != "null")
					throw new ArgumentException("'is' is followed by 'null' or 'not null'.");
				return (value == null) != not;
			}
			var lit = Literal(Next(), prop.PropertyType);
			switch (op)
			{
				case "==": return Equals(value, lit) || (value != null && lit != null && Store.Compare(value, lit) == 0);
				case "!=": return !(Equals(value, lit) || (value != null && lit != null && Store.Compare(value, lit) == 0));
				case "<": return value != null && Store.Compare(value, lit) < 0;
				case "<=": return value != null && Store.Compare(value, lit) <= 0;
				case ">": return value != null && Store.Compare(value, lit) > 0;
				case ">=": return value != null && Store.Compare(value, lit) >= 0;
				case "contains": return value != null && value.ToString().IndexOf(lit.ToString(), StringComparison.OrdinalIgnoreCase) >= 0;
				default: throw new ArgumentException("Unknown operator '" + op + "' in the query.");
			}
		}

		// passes over one comparison without evaluating it
		void Skip()
		{
			var tk = Next();
			if (tk.EndsWith(".")) { Skip(); return; }
			var op = Next();
			if (op == "is") { if (Peek() == "not") pos++; Next(); }
			else Next();
		}

		static object Literal(string tk, Type t)
		{
			if (tk == "null")
				return null;
			var s = tk.StartsWith("\"") ? Regex.Replace(tk.Substring(1, tk.Length - 2), @"\\(.)", "$1") : tk;
			var u = Nullable.GetUnderlyingType(t) ?? t;
			if (u == typeof(DateTime))
				return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
			if (u == typeof(string))
				return s;
			return Convert.ChangeType(s, u, CultureInfo.InvariantCulture);
		}
	}
}
