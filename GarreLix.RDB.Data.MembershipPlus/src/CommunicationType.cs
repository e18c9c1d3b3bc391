/*
 * A kind of communication channel (e-mail, phone, ...).
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace GarreLix.RDB.Data.MembershipPlus
{
	/// <summary>
	/// The int ID is the key and TypeName the distinct string. No property here has a modified
	/// flag, so IsInitializing changes nothing in this class's setters.
	/// </summary>
	[DataContract]
	public class CommunicationType : IDbEntity
	{
		private bool _isInitializing;
		private string _distinctString;

		public string CacheKey
		{
			// The int key as text: ID 3 gives "3".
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
				// Built from TypeName on the first read and then kept, so a rename does not
				// refresh it until DistinctString is set to null.
				if (_distinctString == null)
					_distinctString = GetDistinctString();
				return _distinctString;
			}
			set { _distinctString = value; }
		}

		private string GetDistinctString()
		{
			return string.Format("{0}", this.TypeName);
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
		public string TypeName { get; set; }

		/// <summary>
		/// A copy of the stored values, marked persisted and unchanged; flags, references and
		/// delegates are not copied.
		/// </summary>
		public CommunicationType ShallowCopy(bool allData = false)
		{
			var result = new CommunicationType();
			result.IsInitializing = true;
			result.ID = this.ID;
			result.TypeName = this.TypeName;
			// Taken from this entity's current TypeName, not its cached value.
			result.DistinctString = GetDistinctString();
			result.IsPersisted = true;
			result.IsEntityChanged = false;
			result.IsInitializing = false;
			return result;
		}

		public override string ToString()
		{
			// ID 3 with TypeName "Email" prints "[[CommunicationType]] 3 Email".
			return "[[CommunicationType]] " + this.CacheKey + " " + this.DistinctString;
		}
	}
}
