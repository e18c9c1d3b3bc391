/*
 * An application that users are members of, found by its unique Name.
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace GarreLix.RDB.Data.MembershipPlus
{
	/// <summary>
	/// Only members marked DataMember are serialized; CacheKey and IsInitializing are not, and a
	/// deserialized instance skips field initializers, so UpdateIndex and IsEntityChanged take the
	/// sent values, or 0 and false when absent.
	/// </summary>
	[DataContract]
	public class Application_ : IDbEntity
	{
		private bool _isInitializing;
		private string _distinctString;

		public string CacheKey
		{
			get { return this.ID; }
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
				// Computed once from Name and then kept: with Name "a" a read gives "a", and after
				// Name becomes "b" it still gives "a" until DistinctString is set.
				if (_distinctString == null)
					_distinctString = GetDistinctString();
				return _distinctString;
			}
			set { _distinctString = value; }
		}

		private string GetDistinctString()
		{
			return string.Format("{0}", this.Name);
		}

		[DataMember]
		public bool IsEntityChanged { get; set; } = true;

		[DataMember]
		public bool IsDeleted { get; set; }

		[DataMember]
		[Key]
		[Editable(false)]
		public string ID { get; set; }

		[DataMember]
		public string Name { get; set; }

		private string _DisplayName;

		[DataMember]
		[Editable(true)]
		public string DisplayName
		{
			get { return _DisplayName; }
			set
			{
				if (_DisplayName != value)
				{
					_DisplayName = value;
					if (!IsInitializing)
						IsDisplayNameModified = true;
				}
			}
		}

		[DataMember]
		public bool IsDisplayNameModified { get; set; }

		/// <summary>
		/// A copy of the stored values, marked persisted and unchanged; flags, references and
		/// delegates are not copied.
		/// </summary>
		public Application_ ShallowCopy(bool allData = false)
		{
			var result = new Application_();
			// IsInitializing stays true during the copy so that assigning DisplayName leaves
			// IsDisplayNameModified false; IsDeleted and UpdateIndex are not copied, so the copy
			// has false and -1.
			result.IsInitializing = true;
			result.ID = this.ID;
			result.Name = this.Name;
			result.DisplayName = this.DisplayName;
			result.DistinctString = GetDistinctString();
			result.IsPersisted = true;
			result.IsEntityChanged = false;
			result.IsInitializing = false;
			return result;
		}

		public override string ToString()
		{
			return "[[Application_]] " + this.CacheKey + " " + this.DistinctString;
		}
	}
}
