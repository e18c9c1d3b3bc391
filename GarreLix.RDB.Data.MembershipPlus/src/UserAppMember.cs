/*
 * A user's membership of one application, keyed by ApplicationID and UserID. MemberStatus
 * takes one of UserAppMemberSet.MemberStatusValues; Comment is loaded apart (IsCommentLoaded).
 */
using System;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;

namespace GarreLix.RDB.Data.MembershipPlus
{
	/// <summary>
	/// The key is the pair of ApplicationID and UserID. Five editable fields track their changes,
	/// and IsCommentLoaded sits outside that tracking.
	/// </summary>
	[DataContract]
	public class UserAppMember : IDbEntity
	{
		private bool _isInitializing;
		private string _distinctString;

		public string CacheKey
		{
			// Joins both keys with a colon: ApplicationID "a1" and UserID "u7" give "a1:u7". A
			// null part adds nothing, so a missing UserID gives "a1:".
			get { return this.ApplicationID+":"+this.UserID; }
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
			// Uses UserID alone. The same user in two applications therefore has the same distinct
			// string, while the cache keys differ.
			return string.Format("{0}", this.UserID);
		}

		[DataMember]
		public bool IsEntityChanged { get; set; } = true;

		[DataMember]
		public bool IsDeleted { get; set; }

		[DataMember]
		[Key]
		[Editable(false)]
		public string ApplicationID { get; set; }

		[DataMember]
		[Key]
		[Editable(false)]
		public string UserID { get; set; }

		private string _Email;

		[DataMember]
		[Editable(true)]
		public string Email
		{
			get { return _Email; }
			set
			{
				// Assigning an equal string does nothing, and the flag rises only outside
				// initialization.
				if (_Email != value)
				{
					_Email = value;
					if (!IsInitializing)
						IsEmailModified = true;
				}
			}
		}

		[DataMember]
		public bool IsEmailModified { get; set; }

		private string _MemberStatus;

		[DataMember]
		[Editable(true)]
		public string MemberStatus
		{
			get { return _MemberStatus; }
			set
			{
				if (_MemberStatus != value)
				{
					_MemberStatus = value;
					if (!IsInitializing)
						IsMemberStatusModified = true;
				}
			}
		}

		[DataMember]
		public bool IsMemberStatusModified { get; set; }

		/// <summary>
		/// Non-nullable, so a new instance holds DateTime.MinValue, and assigning that same value
		/// raises no flag.
		/// </summary>
		private DateTime _LastStatusChange;

		[DataMember]
		[Editable(true)]
		public DateTime LastStatusChange
		{
			get { return _LastStatusChange; }
			set
			{
				if (_LastStatusChange != value)
				{
					_LastStatusChange = value;
					if (!IsInitializing)
						IsLastStatusChangeModified = true;
				}
			}
		}

		[DataMember]
		public bool IsLastStatusChangeModified { get; set; }

		private DateTime? _LastActivityDate;

		[DataMember]
		[Editable(true)]
		public DateTime? LastActivityDate
		{
			get { return _LastActivityDate; }
			set
			{
				// The nullable comparison treats null to null as no change and null to a date as a
				// change.
				if (_LastActivityDate != value)
				{
					_LastActivityDate = value;
					if (!IsInitializing)
						IsLastActivityDateModified = true;
				}
			}
		}

		[DataMember]
		public bool IsLastActivityDateModified { get; set; }

		private string _Comment;

		[DataMember]
		[Editable(true)]
		public string Comment
		{
			get { return _Comment; }
			set
			{
				// Setting Comment does not touch IsCommentLoaded; the two flags move
				// independently.
				if (_Comment != value)
				{
					_Comment = value;
					if (!IsInitializing)
						IsCommentModified = true;
				}
			}
		}

		[DataMember]
		public bool IsCommentModified { get; set; }

		/// <summary>
		/// True once Comment holds the stored value; the service sends it with the entity.
		/// </summary>
		[DataMember]
		public bool IsCommentLoaded { get; set; }

		private Application_ _Application_Ref;
		[DataMember]
		public Application_ Application_Ref
		{
			get
			{
				// Loaded on the first read through AutoApplication_Ref. A null result is not
				// cached, so the next read tries again.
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
			// A reference already held wins over DelLoadApplication_Ref.
			if (_Application_Ref != null)
				return;
			if (DelLoadApplication_Ref != null)
				_Application_Ref = DelLoadApplication_Ref();
		}

		private User _UserRef;
		[DataMember]
		public User UserRef
		{
			get
			{
				// Same lazy pattern: AutoUserRef runs only while nothing is cached.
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
			// A reference already held wins over DelLoadUserRef.
			if (_UserRef != null)
				return;
			if (DelLoadUserRef != null)
				_UserRef = DelLoadUserRef();
		}

		/// <summary>
		/// A copy of the stored values, marked persisted and unchanged; flags, references and
		/// delegates are not copied.
		/// </summary>
		public UserAppMember ShallowCopy(bool allData = false)
		{
			var result = new UserAppMember();
			// Set before copying, so none of the five tracked setters raise their flags on the
			// copy.
			result.IsInitializing = true;
			result.ApplicationID = this.ApplicationID;
			result.UserID = this.UserID;
			result.Email = this.Email;
			result.MemberStatus = this.MemberStatus;
			result.LastStatusChange = this.LastStatusChange;
			result.LastActivityDate = this.LastActivityDate;
			result.Comment = this.Comment;
			// Copied along with Comment, so the copy reports the same loaded state as the source.
			result.IsCommentLoaded = this.IsCommentLoaded;
			// Built from the current UserID, not the cached value.
			result.DistinctString = GetDistinctString();
			result.IsPersisted = true;
			result.IsEntityChanged = false;
			result.IsInitializing = false;
			return result;
		}

		public override string ToString()
		{
			// With keys "a1" and "u7", this prints "[[UserAppMember]] a1:u7 u7".
			return "[[UserAppMember]] " + this.CacheKey + " " + this.DistinctString;
		}
	}
}
