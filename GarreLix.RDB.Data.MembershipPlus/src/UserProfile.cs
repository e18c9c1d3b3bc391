/*
 * One profile property value of a user (or of the anonymous user when UserID is null) in an
 * application. StringValue and BinaryValue are loaded apart (IsStringValueLoaded, IsBinaryValueLoaded).
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace GarreLix.RDB.Data.MembershipPlus
{
	/// <summary>
	/// Keyed by ID alone. StringValue, BinaryValue, LastAccessTime and LastUpdateTime raise their
	/// own IsXModified flags on a real change unless IsInitializing is set, while PropName,
	/// ApplicationID, UserID and TypeID are plain and raise none. The three references load lazily
	/// through their Auto delegates, or explicitly through the Load methods.
	/// </summary>
	[DataContract]
	public class UserProfile : IDbEntity
	{
		private bool _isInitializing;
		private string _distinctString;

		/// <summary>
		/// The ID as text: 42 gives "42".
		/// </summary>
		public string CacheKey
		{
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
			// Built from PropName only, so profiles of different users with the same PropName
			// share this value. A null PropName gives an empty string.
			return string.Format("{0}", this.PropName);
		}

		[DataMember]
		public bool IsEntityChanged { get; set; } = true;

		[DataMember]
		public bool IsDeleted { get; set; }

		[DataMember]
		[Key]
		[Editable(false)]
		public long ID { get; set; }

		[DataMember]
		public string PropName { get; set; }

		[DataMember]
		public string ApplicationID { get; set; }

		[DataMember]
		public string UserID { get; set; }

		[DataMember]
		public int TypeID { get; set; }

		private string _StringValue;

		[DataMember]
		[Editable(true)]
		public string StringValue
		{
			get { return _StringValue; }
			set
			{
				if (_StringValue != value)
				{
					_StringValue = value;
					if (!IsInitializing)
						IsStringValueModified = true;
				}
			}
		}

		[DataMember]
		public bool IsStringValueModified { get; set; }

		/// <summary>
		/// True once StringValue holds the stored value; the service sends it with the entity.
		/// </summary>
		[DataMember]
		public bool IsStringValueLoaded { get; set; }

		private byte[] _BinaryValue;

		[DataMember]
		[Editable(true)]
		public byte[] BinaryValue
		{
			get { return _BinaryValue; }
			set
			{
				// For an array, != compares references. Assigning a different array with the same
				// bytes still raises IsBinaryValueModified, while writing into the held array
				// raises nothing.
				if (_BinaryValue != value)
				{
					_BinaryValue = value;
					if (!IsInitializing)
						IsBinaryValueModified = true;
				}
			}
		}

		[DataMember]
		public bool IsBinaryValueModified { get; set; }

		/// <summary>
		/// True once BinaryValue holds the stored value; the service sends it with the entity.
		/// </summary>
		[DataMember]
		public bool IsBinaryValueLoaded { get; set; }

		private DateTime? _LastAccessTime;

		[DataMember]
		[Editable(true)]
		public DateTime? LastAccessTime
		{
			get { return _LastAccessTime; }
			set
			{
				// Both time properties compare as nullable values: null to a time counts as a
				// change, while null to null does not.
				if (_LastAccessTime != value)
				{
					_LastAccessTime = value;
					if (!IsInitializing)
						IsLastAccessTimeModified = true;
				}
			}
		}

		[DataMember]
		public bool IsLastAccessTimeModified { get; set; }

		private DateTime? _LastUpdateTime;

		[DataMember]
		[Editable(true)]
		public DateTime? LastUpdateTime
		{
			get { return _LastUpdateTime; }
			set
			{
				if (_LastUpdateTime != value)
				{
					_LastUpdateTime = value;
					if (!IsInitializing)
						IsLastUpdateTimeModified = true;
				}
			}
		}

		[DataMember]
		public bool IsLastUpdateTimeModified { get; set; }

		private Application_ _Application_Ref;
		[DataMember]
		public Application_ Application_Ref
		{
			get
			{
				if (_Application_Ref == null && AutoApplication_Ref != null)
					_Application_Ref = AutoApplication_Ref();
				return _Application_Ref;
			}
			set { _Application_Ref = value; }
		}

		public Func<Application_> DelLoadApplication_Ref;
		public Func<Application_> AutoApplication_Ref;
		public void LoadApplication_Ref()
		{
			if (_Application_Ref != null)
				return;
			if (DelLoadApplication_Ref != null)
				_Application_Ref = DelLoadApplication_Ref();
		}

		private UserProfileType _UserProfileTypeRef;
		[DataMember]
		public UserProfileType UserProfileTypeRef
		{
			// AutoUserProfileTypeRef runs on a read while nothing is cached. A null result leaves
			// the field empty, so the delegate runs again on the next read.
			get
			{
				if (_UserProfileTypeRef == null && AutoUserProfileTypeRef != null)
					_UserProfileTypeRef = AutoUserProfileTypeRef();
				return _UserProfileTypeRef;
			}
			set { _UserProfileTypeRef = value; }
		}

		public Func<UserProfileType> DelLoadUserProfileTypeRef;
		public Func<UserProfileType> AutoUserProfileTypeRef;
		/// <summary>
		/// Uses only DelLoadUserProfileTypeRef and returns at once when a type is already held.
		/// </summary>
		public void LoadUserProfileTypeRef()
		{
			if (_UserProfileTypeRef != null)
				return;
			if (DelLoadUserProfileTypeRef != null)
				_UserProfileTypeRef = DelLoadUserProfileTypeRef();
		}

		private User _UserRef;
		[DataMember]
		public User UserRef
		{
			get
			{
				if (_UserRef == null && AutoUserRef != null)
					_UserRef = AutoUserRef();
				return _UserRef;
			}
			set { _UserRef = value; }
		}

		public Func<User> DelLoadUserRef;
		public Func<User> AutoUserRef;
		public void LoadUserRef()
		{
			if (_UserRef != null)
				return;
			if (DelLoadUserRef != null)
				_UserRef = DelLoadUserRef();
		}

		/// <summary>
		/// A copy of the stored values, marked persisted and unchanged; flags, references and
		/// delegates are not copied.
		/// </summary>
		public UserProfile ShallowCopy(bool allData = false)
		{
			var result = new UserProfile();
			// Keeps the copy's setters from raising modified flags while the stored values are
			// copied. It is cleared again before returning.
			result.IsInitializing = true;
			result.ID = this.ID;
			result.PropName = this.PropName;
			result.ApplicationID = this.ApplicationID;
			result.UserID = this.UserID;
			result.TypeID = this.TypeID;
			result.StringValue = this.StringValue;
			// Copies the array reference, so source and copy share one byte array and a write into
			// it shows in both.
			result.BinaryValue = this.BinaryValue;
			result.LastAccessTime = this.LastAccessTime;
			result.LastUpdateTime = this.LastUpdateTime;
			// Unlike the modified flags, the loaded flags carry over. The copy keeps the source's
			// record of whether StringValue and BinaryValue have been loaded.
			result.IsStringValueLoaded = this.IsStringValueLoaded;
			result.IsBinaryValueLoaded = this.IsBinaryValueLoaded;
			// Computed from this object's current PropName rather than taken from its cached
			// DistinctString, so the copy gets a fresh value.
			result.DistinctString = GetDistinctString();
			result.IsPersisted = true;
			result.IsEntityChanged = false;
			result.IsInitializing = false;
			return result;
		}

		/// <summary>
		/// For example, ID 42 and PropName "Theme" give "[[UserProfile]] 42 Theme".
		/// </summary>
		public override string ToString()
		{
			return "[[UserProfile]] " + this.CacheKey + " " + this.DistinctString;
		}
	}
}
