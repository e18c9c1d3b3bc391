/*
 * The CLR type and serialization of a profile property, found by ClrType,
 * SerializationProvider and SerializeType.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace GarreLix.RDB.Data.MembershipPlus
{
	/// <summary>
	/// Keyed by int ID. Unlike the other entities shown, it has no tracked properties, no modified
	/// flags and no references.
	/// </summary>
	[DataContract]
	public class UserProfileType : IDbEntity
	{
		private bool _isInitializing;
		private string _distinctString;

		public string CacheKey
		{
			// The ID as text: 3 gives "3".
			get { return this.ID.ToString(); }
		}

		[DataMember]
		public bool IsPersisted { get; set; }

		public bool IsInitializing
		{
			get { return _isInitializing; }
			set { _isInitializing = value; }
		}

		[DataMember]
		public int UpdateIndex { get; set; } = -1;

		[DataMember]
		public string DistinctString
		{
			get
			{
				if (_distinctString == null)
					_distinctString = GetDistinctString();
				return _distinctString;
			}
			set { _distinctString = value; }
		}

		private string GetDistinctString()
		{
			// Built from ClrType alone, so two types with the same ClrType but a different
			// SerializationProvider or SerializeType share this value.
			return string.Format("{0}", this.ClrType);
		}

		[DataMember]
		public bool IsEntityChanged { get; set; } = true;

		[DataMember]
		public bool IsDeleted { get; set; }

		[DataMember]
		[Key]
		[Editable(false)]
		public int ID { get; set; }

		[DataMember]
		public string ClrType { get; set; }

		[DataMember]
		public string SerializationProvider { get; set; }

		[DataMember]
		public string SerializeType { get; set; }

		/// <summary>
		/// A copy of the stored values, marked persisted and unchanged; flags, references and
		/// delegates are not copied.
		/// </summary>
		public UserProfileType ShallowCopy(bool allData = false)
		{
			// Copies all four stored values. The copy is marked persisted and unchanged even when
			// the source is new.
			var result = new UserProfileType();
			result.IsInitializing = true;
			result.ID = this.ID;
			result.ClrType = this.ClrType;
			result.SerializationProvider = this.SerializationProvider;
			result.SerializeType = this.SerializeType;
			// Taken from the source's current ClrType, not from its cached DistinctString.
			result.DistinctString = GetDistinctString();
			result.IsPersisted = true;
			result.IsEntityChanged = false;
			result.IsInitializing = false;
			return result;
		}

		public override string ToString()
		{
			// For example, ID 3 and ClrType "System.String" give "[[UserProfileType]] 3
			// System.String".
			return "[[UserProfileType]] " + this.CacheKey + " " + this.DistinctString;
		}
	}
}
